/*
 * Spawns enemy fish from four fixed-size pools into zones taken from ZoneManager, with timers
 * driving the spawn rate, the mix of fish and special rounds. Awake builds the pools, and Reset,
 * which also runs on enable, restarts playtime and the mode, big-fish and rocket-swarm schedules.
 * After the first second of playtime, Update shortens the gap between spawns and changes the spawn
 * mode on a timer. On each spawnTimer expiry it spawns a big fish, a rocket fish in an idle
 * player's zone, or one fish picked by the current mode. SpawnFishAtZones places the fish at
 * ZoneManager's x, picks y from its zones, activates it and has it claim those zones.
 */
using System.Collections.Generic;
using UnityEngine;

using MelbeTiaTools;

public class EnemyManager : Singleton<EnemyManager>
{
	// Individual enemy prefabs
	public GameObject yellowFishPrefab;
	public GameObject sinFishPrefab;
	public GameObject bigFishPrefab;
	public GameObject rocketFishPrefab;
	
	// Pooles of enemies
	private List<GameObject> yellowFishPool;
	private List<GameObject> sinFishPool;
	private List<GameObject> rocketFishPool;
	private List<GameObject> bigFishPool;
	
	private GameObject fishContainer; // Group all the fish together in the scene hiearcharchy
	
	// Timer to track time between spawns
	private float timeBetweenSpawns;
	public RBCountDownTimer spawnTimer;
	
	// Spawn mode
	public RBCountDownTimer timeTillNextSpawnModeChange;
	public enum SpawnMode
	{
		RandomFish,
		AllRocket,
		AllSin,
		AllYellow,
		YellowAndSin,
	}
	
	// This is basically totalPlaytime
	private RBCountUpTimer playtime = new RBCountUpTimer();
	private SpawnMode currentSpawnMode;
	
	// Rocket Fish
	private float timeUntilAllRocketFish;
	/// <summary>
	/// Becomes true when the first rocket swarm starts. After that, a swarm recurs only on a 20%
	/// chance per mode change, and leaving a swarm unlocks the swarm achievement.
	/// </summary>
	private bool hasPlayerSurvivedAllRocketFish;
	
	// Big Fish
	public RBCountDownTimer spawnBigFishTimer;

	/// <summary>
	/// The pools are built here because OnEnable, which calls Reset, runs right after Awake.
	/// </summary>
	private void Awake()
	{
		// Validate inspector wiring
		if (spawnTimer == null)
		{
			Debug.LogError("spawnTimer not wired up on gameobject: " + gameObject.name);
		}
		
		if (timeTillNextSpawnModeChange == null)
		{
			Debug.LogError("timeTillNextSpawnModeChange not wired up on gameobject: " + gameObject.name);
		}
		
		if (spawnBigFishTimer == null)
		{
			Debug.LogError("spawnBigFishTimer not wired up on gameobject: " + gameObject.name);
		}
	
		fishContainer = new GameObject("EnemyFish");
		
		InitializeYellowFishPool();
		InitializeSinFishPool();
		InitializeRocketFishPool();
		InitializeBigFishPool();
	}
	
	private void InitializeYellowFishPool()
	{
		// Caps how many yellow fish can be active at once. Once all 14 are active, the getter logs
		// an error and nothing spawns.
		int numFish = 14;
		
		yellowFishPool = new List<GameObject>();
		
		for (int i = 0; i < numFish; i++)
		{
			GameObject fish = Instantiate(yellowFishPrefab);
						
			fish.SetActive(false);
			fish.transform.parent = fishContainer.transform;
			
			yellowFishPool.Add(fish);
		}
	}
	
	private void InitializeSinFishPool()
	{
		int numFish = 9;
		
		sinFishPool = new List<GameObject>();
		
		for (int i = 0; i < numFish; i++)
		{
			GameObject fish = Instantiate(sinFishPrefab);
						
			fish.SetActive(false);
			fish.transform.parent = fishContainer.transform;
			
			sinFishPool.Add(fish);
		}
	}
	
	private void InitializeRocketFishPool()
	{
		int numFish = 12;
		
		rocketFishPool = new List<GameObject>();
		
		for (int i = 0; i < numFish; i++)
		{
			GameObject fish = Instantiate(rocketFishPrefab);
						
			fish.SetActive(false);
			fish.transform.parent = fishContainer.transform;
			
			rocketFishPool.Add(fish);
		}
	}
	
	private void InitializeBigFishPool()
	{
		int numFish = 2;
		
		bigFishPool = new List<GameObject>();
		
		for (int i = 0; i < numFish; i++)
		{
			GameObject fish = Instantiate(bigFishPrefab);
						
			fish.SetActive(false);
			fish.transform.parent = fishContainer.transform;
			
			bigFishPool.Add(fish);
		}
	}
	
	void OnEnable()
	{
		Reset();
	}

	/// <summary>
	/// Schedules a run from now: the first mode change after 15 s, the first big fish after 35–40
	/// s, and the first rocket swarm possible after 50–60 s of playtime.
	/// </summary>
	public void Reset()
	{
		currentSpawnMode = SpawnMode.AllYellow;
		
		float timeBeforeModeChange = 15;
		timeTillNextSpawnModeChange.StartTimer(timeBeforeModeChange);
		
		float spawnDelay = Random.Range(35f, 40f);
		spawnBigFishTimer.StartTimer(spawnDelay);
				
		hasPlayerSurvivedAllRocketFish = false;
		timeUntilAllRocketFish = Random.Range(50f, 60f);
		
		playtime.StartTimer();
	}
	
	public void RemoveLingeringEnemies()
	{
		// FindGameObjectsWithTag returns only active objects. Deactivating them hands pooled fish
		// back, since the pools pick inactive instances.
		GameObject[] enemyGameObjects = GameObject.FindGameObjectsWithTag(Tags.OBSTACLE);
		
		for (int i = enemyGameObjects.Length - 1; i >= 0; i--)
		{
			// They gotta go!
			enemyGameObjects[i].SetActive(false);
		}
	}
	
	private void Update()
	{
		float offsetFirstSpawn = 1f; // Prevents fish from spawning ontop of player when playtime is reset
		if (playtime.GetTimeSinceStarted() < offsetFirstSpawn)
		{
			return;
		}
		
		// The gap is recomputed every frame and takes effect when spawnTimer is next restarted
		// below.
		DecreaseTimeBetweenSpawns();
		
		// The first change comes 15 s after Reset, and later ones every 10 s.
		if (!timeTillNextSpawnModeChange.IsRunning)
		{
			RandomizeCurrentSpawnMode();
			
			// Wait to change spawn mode
			timeTillNextSpawnModeChange.StartTimer(10);
		}
		
		if (!spawnTimer.IsRunning)
		{
			// Next spawn!
			if (!spawnBigFishTimer.IsRunning)
			{
				// When the big-fish timer has run out, a big-fish round replaces the regular spawn
				// for this slot.
				SpawnBigFishRound();
			}
			else 
			{
				bool willSpawnRocketInsteadOfFish = false;
				
				// Rocket ambushes on an idle player happen only in RandomFish and AllRocket modes,
				// and only when the idle zone is not already claimed.
				var isNotUsingSlowFish = currentSpawnMode != SpawnMode.AllSin &&
										currentSpawnMode != SpawnMode.AllYellow &&
										currentSpawnMode != SpawnMode.YellowAndSin;
				
				if (IsPlayerIdle() && isNotUsingSlowFish)
				{
					// Player is idle! Spawn Rocket fish in their idle zone!
					Zone idleZone = GetIdleZone();
					if (!idleZone.IsClaimed())
					{
						willSpawnRocketInsteadOfFish = true;
					}
				}
				
				if (willSpawnRocketInsteadOfFish)
				{
					SpawnRocketFishInIdleZone();
				}
				else
				{
					// Do individual spawns
					switch (currentSpawnMode)
					{
						case SpawnMode.RandomFish:
							SpawnFishInRandomZone(GetRandomUnusedFish());
							break;
						
						case SpawnMode.AllRocket:
							SpawnFishInRandomZone(GetUnusedRocketFish());
							break;
						
						case SpawnMode.AllSin:
							SpawnFishInRandomZone(GetUnusedSinFish());
							break;
						
						case SpawnMode.AllYellow:
							SpawnFishInRandomZone(GetUnusedYellowFish());
							break;
						
						case SpawnMode.YellowAndSin:
							SpawnFishInRandomZone(GetRandomUnusedYellowOrSinFish());
							break;
					}
				}
			}
			
			// The timer restarts after every slot, even when no fish could spawn.
			spawnTimer.StartTimer(timeBetweenSpawns);
		}
	}
	
	private bool IsPlayerIdle()
	{
		CustomPlatformerCharacter2D player = FishMinigameManager.Instance.Player.GetComponent<CustomPlatformerCharacter2D>();
	
		return player.IsFloatingOnTop || player.IsSittingOnBottom;
	}
	
	private Zone GetIdleZone()
	{
		CustomPlatformerCharacter2D player = FishMinigameManager.Instance.Player.GetComponent<CustomPlatformerCharacter2D>();
		
		Zone idleZone = null;
		
		// The last zone counts as the top and zone 0 as the bottom. A player who is neither gets
		// zone 0, but every caller first checks IsPlayerIdle.
		if (player.IsFloatingOnTop)
		{
			// Player is at the top zone
			idleZone = ZoneManager.Instance.zones[ZoneManager.Instance.zones.Length - 1];
		}
		else 
		{
			// Player is sitting at the bottom zone
			idleZone = ZoneManager.Instance.zones[0];
		}
		
		return idleZone;
	}
	
	private void DecreaseTimeBetweenSpawns()
	{
		float minTimeBetweenSpawns = .4f;
		float maxTimeBetweenSpawns = 1.8f;
		
		float decreaseTimeSpan = 20f; // seconds between min and max time
		
		// t falls from 1 to 0 over the first 20 s of playtime, so the gap shrinks linearly from
		// 1.8 s to 0.4 s. At 10 s, t = 0.5 and the gap is 1.1 s; from 20 s on it stays at 0.4 s.
		float t = 1 - Mathf.Clamp01(playtime.GetTimeSinceStarted() / decreaseTimeSpan);
		timeBetweenSpawns = Mathf.Lerp(minTimeBetweenSpawns, maxTimeBetweenSpawns, t);
	}
	
	private void RandomizeCurrentSpawnMode()
	{
		if (currentSpawnMode == SpawnMode.AllRocket && hasPlayerSurvivedAllRocketFish)
		{
			// We're now stopping the rocket fish onslaught. Player must have survived it! Reward them woot woot.
			SocialManager.Instance.UnlockAchievement(GameServiceIDs.ActiveSwarmAchievement, 100);
		}
	
		// A swarm starts at the first mode change past timeUntilAllRocketFish, and later ones only
		// at 20% odds. Otherwise AllYellow moves to YellowAndSin, and every other mode, including
		// the end of a swarm, moves to RandomFish. For example, Reset gives AllYellow, 15 s gives
		// YellowAndSin and 25 s gives RandomFish.
		if (currentSpawnMode != SpawnMode.AllRocket && 
			playtime.GetTimeSinceStarted() > timeUntilAllRocketFish &&
			(!hasPlayerSurvivedAllRocketFish || RBRandom.PercentageChance(20)))
		{
			currentSpawnMode = SpawnMode.AllRocket;
			hasPlayerSurvivedAllRocketFish = true;
		}
		else if (currentSpawnMode == SpawnMode.AllYellow)
		{
			currentSpawnMode = SpawnMode.YellowAndSin;
		}
		else
		{
			currentSpawnMode = SpawnMode.RandomFish;
		}
	}
	
	private void SpawnBigFishRound()
	{
		SpawnBigFish();
			
		// After the first, a big fish follows every 10–20 s.
		float spawnDelay = Random.Range(10f, 20f);
		spawnBigFishTimer.StartTimer(spawnDelay);
	}
	
	private void SpawnBigFish()
	{
		// Randomly start after top zone or middle zone
		int[] possibleZoneStartIndexes = new int[] { 0, 5 };
		int startingZoneIndex = possibleZoneStartIndexes[Random.Range(0, possibleZoneStartIndexes.Length)];
		
		
		// Collect zones the fish is going to claim
		List<Zone> zones = new List<Zone>();
		
		int numZonesNeeded = bigFishPrefab.GetComponent<BigFish>().numZonesToUse;
		// Takes numZonesToUse consecutive zones from the start index; for example, 3 zones from
		// index 5 gives zones 5, 6 and 7. The start plus the count must not exceed the zone array
		// length.
		for (int i = startingZoneIndex; i <= startingZoneIndex + numZonesNeeded - 1; i++)
		{
			zones.Add(ZoneManager.Instance.zones[i]);
		}
		
		SpawnFishAtZones(GetUnusedBigFish(), zones);
		
		SocialManager.Instance.UnlockAchievement(GameServiceIDs.ActiveWhaleAchievement, 100);
		AudioManager.Instance.PlayWhaleSound();
	}
	
	private void SpawnRocketFishInIdleZone()
	{
		List<Zone> zones = new List<Zone>();
		zones.Add(GetIdleZone());
		
		SpawnFishAtZones(GetUnusedRocketFish(), zones);
	}
	
	/// <summary>
	/// Stopping the timer makes the next spawnTimer expiry in Update take the big-fish branch.
	/// </summary>
	public void ForceBigFishSpawn()
	{
		Debug.Log("Forcing a big fish to spawn.");
		spawnBigFishTimer.StopTimer();
	}

	private void SpawnFishInRandomZone(GameObject fish)
	{
		if (fish == null)
		{
			return;
		}
	
		int numZones = fish.GetComponent<EnemyFish>().numZonesToUse;
		List<Zone> zones = ZoneManager.Instance.GetOpenZones(numZones, isRandom:true, requireOpen:true);

		// When GetOpenZones returns null, the fish stays inactive and therefore remains in its
		// pool.
		if (zones != null)
		{
			SpawnFishAtZones(fish, zones);
		}
	}
	
	/// <summary>
	/// Only the chosen type's pool is tried, so an exhausted pool yields null rather than another
	/// type.
	/// </summary>
	private GameObject GetRandomUnusedFish()
	{
		GameObject fish;
		
		float fishNum = Random.Range(0f, 1f);
		
		// 30%
		if (fishNum > 0.7f)
		{
			fish = GetUnusedYellowFish();
		}
		// 25%
		else if (fishNum > 0.45f)
		{
			fish = GetUnusedSinFish();
		}
		// 45%
		else
		{
			fish = GetUnusedRocketFish();
		}
		
		return fish;
	}
	
	private GameObject GetRandomUnusedYellowOrSinFish()
	{
		GameObject fish;
		
		// The fish is yellow 60% of the time and sin 40%.
		bool isYellowFish = RBRandom.PercentageChance(60);
		if (isYellowFish)
		{
			fish = GetUnusedYellowFish();
		}
		else 
		{
			fish = GetUnusedSinFish();
		}
		
		return fish;
	}
	
	private GameObject GetUnusedYellowFish()
	{
		GameObject fish = GetUnusedFishFromPool(yellowFishPool);
		
		if (fish == null)
		{
			Debug.LogError("Ran out of free instances in pool. Increase Yellow Fish pool size");
		}

		return fish;
	}
	
	private GameObject GetUnusedSinFish()
	{
		GameObject fish = GetUnusedFishFromPool(sinFishPool);
		
		if (fish == null)
		{
			Debug.LogError("Ran out of free instances in pool. Increase Sin Fish pool size");
		}
		
		return fish;
	}
	
	private GameObject GetUnusedRocketFish()
	{
		GameObject fish = GetUnusedFishFromPool(rocketFishPool);
		
		if (fish == null)
		{
			Debug.LogError("Ran out of free instances in pool. Increase Rocket Fish pool size");
		}
		
		return fish;
	}
	
	private GameObject GetUnusedBigFish()
	{
		GameObject fish = GetUnusedFishFromPool(bigFishPool);
		
		if (fish == null)
		{
			Debug.LogError("Ran out of free instances in pool. Increase Big Fish pool size");
		}
		
		return fish;
	}
	
	/// <summary>
	/// Returns the first inactive instance in list order, or null when every instance is active.
	/// </summary>
	private GameObject GetUnusedFishFromPool(List<GameObject> fishPool)
	{
		foreach (GameObject fish in fishPool)
		{
			if (fish.activeInHierarchy == false)
			{
				return fish;
			}
		}
		
		return null;
	}
	
	private void SpawnFishAtZones(GameObject fish, List<Zone> zones)
	{
		if (fish == null)
		{
			return;
		}
	
		SinFish sinfish = fish.GetComponent<SinFish>();
		
		bool isSinFish = sinfish != null;
		// Unity's bool test on the component is false when the fish has no SinFish.
		bool shouldApplyAdvancedPositioning = sinfish && zones.Count == sinfish.numZonesToUse;  // Validate number of avail zones is same as sin fish should be claiming
		
		float fishYPosition = 0;
		
		if (shouldApplyAdvancedPositioning)
		{
			int topRunStartIndex = ZoneManager.Instance.numZones - sinfish.numZonesToUse;
			
			// A run that reaches the top zone starts at numZones minus the fish's zone count.
			bool isTopZone = zones[0] == ZoneManager.Instance.zones[topRunStartIndex];
			bool isBottomZone = zones[0] == ZoneManager.Instance.zones[0];
			
			// For a sin fish, a run reaching the top zone is centred one amplitude below its
			// highest zone, and a run at zone 0 one amplitude above its lowest. Any other run
			// takes its zones' average, as do all other fish.
			float A = sinfish.amplitude;
			
			if (isTopZone)
			{
				// Get the highest Y position in our zones
				fishYPosition = GetHighestZonePositionY(zones) - A;
			}
			else if (isBottomZone)
			{
				// Get the lowest Y position in our zones
				fishYPosition = GetLowestZonePositionY(zones) + A;
			}
			else 
			{
				// Get the average Y position in our zones
				fishYPosition = GetAverageZonePositionY(zones);
			}
		}
		else 
		{
			fishYPosition = GetAverageZonePositionY(zones);
		}
		
		// Update position and rotation
		Vector3 fishPosition = new Vector3(ZoneManager.Instance.transform.position.x, fishYPosition, 0);
		fish.transform.position = fishPosition;
		// The 180° turn about Y makes the fish face left.
		fish.transform.rotation = Quaternion.Euler(0, 180, 0);
		
		fish.SetActive(true);
		
		// SetupSinFishToHitIdlePlayer reads claimedZones, so it runs after SetClaimedZones.
		if (fish.GetComponent<EnemyFish>().claimsZones)
		{
			fish.GetComponent<EnemyFish>().SetClaimedZones(zones);
		}
		
		if (isSinFish)
		{
			SetupSinFishToHitIdlePlayer(sinfish);
		}
	}
	
	// For when we have multiple zones, we need to grab the highest position
	private float GetHighestZonePositionY(List<Zone> zones)
	{
		// The value is seeded from zones[0], so the list must not be empty.
		float highestPositionY = zones[0].gameObject.transform.position.y;
		
		foreach (Zone zone in zones)
		{
			highestPositionY = Mathf.Max(zone.gameObject.transform.position.y, highestPositionY);
		}
		
		return highestPositionY;
	}
	
	private float GetLowestZonePositionY(List<Zone> zones)
	{
		float lowestZonePositionY = zones[0].gameObject.transform.position.y;
		
		foreach (Zone zone in zones)
		{
			lowestZonePositionY = Mathf.Min(zone.gameObject.transform.position.y, lowestZonePositionY);
		}
		
		return lowestZonePositionY;
	}
	
	private float GetAverageZonePositionY(List<Zone> zones)
	{
		float totalYPosition = 0;
		
		foreach (Zone zone in zones)
		{
			totalYPosition += zone.gameObject.transform.position.y;
		}
		
		// An empty list divides 0 by 0 and yields NaN.
		return totalYPosition / zones.Count;
	}
	
	private void SetupSinFishToHitIdlePlayer(SinFish fish)
	{
		CustomPlatformerCharacter2D player = FishMinigameManager.Instance.Player.GetComponent<CustomPlatformerCharacter2D>();
	
		// Only a fish that starts at the top run with a floating player, or at zone 0 with a
		// sitting player, gets its wave set. Otherwise it keeps its current setting.
		Zone zoneToBeginAt = fish.claimedZones[0];
		
		int topRunStartIndex = ZoneManager.Instance.numZones - fish.numZonesToUse;
		bool isTopZone = zoneToBeginAt == ZoneManager.Instance.zones[topRunStartIndex];
		bool isBottomZone = zoneToBeginAt == ZoneManager.Instance.zones[0];
		
		if (isTopZone && player.IsFloatingOnTop)
		{
			fish.InvertSinwave();
		}
		else if (isBottomZone && player.IsSittingOnBottom)
		{
			fish.UnInvertSinwave();
		}
	}
}
