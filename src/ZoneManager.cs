using UnityEngine;
using System.Collections.Generic;
using MelbeTiaTools;
/*---------------------------------------------- 
 * Class: ZoneManager
 * Type: Singleton
 *----------------------------------------------*/

public class ZoneManager : Singleton<ZoneManager> {
	public GameObject zonePrefab;
	public Transform topBoundary;
	public Transform bottomBoundary;
	public int numZones;
	public Zone[] zones;
	public bool ShowZones;
	void Start()
	{
		transform.position = bottomBoundary.position;
		SplitIntoZones();

	}

	void SplitIntoZones()
	{
		zones = new Zone[numZones];

		float boundaries_distance = topBoundary.position.y - bottomBoundary.position.y;

		// Zones are equal slices of the span between the boundaries; numZones must be above zero.
		float zoneHeight = boundaries_distance/numZones;

		for(int i = 0; i < numZones; ++i)
		{

			// This is the centre of slice i, (i + 0.5) * zoneHeight: span 10 with 5 zones gives
			// height 2 and centres 1, 3, 5, 7, 9.
			float height = (1 + i - .5f)*zoneHeight;
			Vector3 pos = new Vector3(bottomBoundary.position.x, 
			       bottomBoundary.position.y + height,
			       0);

			GameObject zone = Instantiate(zonePrefab, pos, zonePrefab.transform.rotation);
			zone.transform.parent = transform;
			Zone zone_s = zone.GetComponent<Zone>();
			zone_s.SetSize(zoneHeight);
			zones[i] = zone_s;
		
		}
	}

	/// <summary>
	/// Gets the open zones. in a list of Zones
	/// </summary>
	/// <returns>The open zones.</returns>
	/// <param name="numZonesToGet">Number zones to get.</param>
	/// <param name="isRandom">If set to <c>true</c> is random.</param>
	/// <param name="requireOpen">If set to <c>true</c> require open.</param>
	public List<Zone> GetOpenZones(int numZonesToGet, bool isRandom, bool requireOpen){
		// Returns a run of adjacent zones, or null when none is found within numZones steps.
		int i = 0;

		if (isRandom) {
			// Integer Range excludes its max: 8 zones, 3 wanted gives starts 0 to 5.
			i = Random.Range(0, numZones-numZonesToGet+1);
		}

		List<Zone> list = new List<Zone>();
		for( int j = 0; j < numZones; j++ ) {
			bool openZone = ! zones[i].IsClaimed();
			if( openZone || requireOpen == false ) {
				list.Add(zones[i]);
				if (list.Count == numZonesToGet) {
					return list;
				}
			} else {
				// A claimed zone breaks the run, so the count starts again after it.
				list.Clear();
			}

			i++;
			if( i >= numZones ) {
				i = 0;
				// Runs never wrap from the top zone back to zone 0.
				list.Clear();
			}
		}
		return null;
	}

}
