/*
 * Scrolls decorative seaweed and rock sprites leftward along the bottom of the scene, reusing two
 * fixed pools of seven objects each that Start builds. Seaweed is spawned by polling its countdown
 * in Update, and rocks by the rockTimer's OnComplete callback, which restarts the timer every
 * time. Each frame moves every child of both containers left and hides those past destroyPoint,
 * which makes them available to the spawners again. Pausing stops scrolling and seaweed spawning,
 * and unpausing restarts the seaweed countdown.
 */
using UnityEngine;
using System.Collections.Generic;

using MelbeTiaTools;

public class DoodadManager : Singleton<DoodadManager>
{
	public Transform bottomSpawnPoint;
	public Transform destroyPoint;
	
	private bool isScrollingPaused;
	public bool IsScrollingPaused
	{
		get
		{
			return isScrollingPaused;
		}
		
		set
		{
			isScrollingPaused = value;
			// Resuming restarts the countdown, so the next seaweed waits a fresh 0.4–3.5 s delay
			// instead of appearing on the first unpaused frame.
			if (!isScrollingPaused)
			{
				ResetSpawnCountdown();
			}
		}
	}
	
	// Seaweed
	public Sprite[] seaweedSprites;
	public RBCountDownTimer timeUntilNextSeaweedSpawn;
	
	protected GameObject seaweedContainer;
	private List<GameObject> seaweedPool;
	
	private float scrollSpeed = -1f;
	private int maxNumSeaweed = 7;
	
	// Rocks
	public Sprite[] rockSprites;
	
	private GameObject rockContainer;
	private List<GameObject> rockPool;
	private int maxNumRocks = 7;
	
	public GameObject rockPrefab;
	
	public float minSpawnTime;
	public float maxSpawnTime;
	public RBCountDownTimer rockTimer;
	
	/// <summary>
	/// Rocks sit 0.197 units above bottomSpawnPoint, both when the pool is built and on every
	/// reactivation.
	/// </summary>
	private Vector3 rockOffset = new Vector3(0, 0.197f, 0);
	
	private void Start()
	{
		seaweedContainer = new GameObject("Seaweed");
		rockContainer = new GameObject("Rocks");
		
		if (timeUntilNextSeaweedSpawn == null)
		{
			Debug.LogError("timeUntilNextSpawn not wired up on gameobject: " + gameObject.name);
		}
		
		InstantiateSeaweedPool();
		InstantiateRockPool();
		
		SetupRockTimer();
	}
	
	private void InstantiateRockPool()
	{
		rockPool = new List<GameObject>();
		
		for (int i = 0; i < maxNumRocks; i++)
		{
			GameObject rock = Instantiate(rockPrefab, bottomSpawnPoint.position + rockOffset, Quaternion.identity);
			rock.name = "Rock" + i;
			rock.transform.parent = rockContainer.transform;
			rock.SetActive(false);
			
			rockPool.Add(rock);
		}
	}
	
	private void InstantiateSeaweedPool()
	{
		seaweedPool = new List<GameObject>();
		
		for (int i = 0; i < maxNumSeaweed; i++)
		{
			GameObject seaweed = new GameObject("Seaweed" + i);
			seaweed.AddComponent<SpriteRenderer>();
			seaweed.transform.parent = seaweedContainer.transform;
			seaweed.SetActive(false);
			
			seaweedPool.Add(seaweed);
		}
	}
	
	private void SetupRockTimer()
	{
		// SpawnRock restarts this timer itself, so subscribing once here keeps rocks coming.
		rockTimer.OnComplete += SpawnRock;  
		rockTimer.StartTimer(Random.Range(minSpawnTime, maxSpawnTime));
	}
	
	private void Update()
	{
		if (isScrollingPaused)
		{
			return;
		}
	
		// Seaweed is driven by polling this timer, unlike rocks, which use an event. A paused
		// frame has already returned above, so nothing spawns or scrolls while paused.
		if (!timeUntilNextSeaweedSpawn.IsRunning)
		{
			SpawnRandomSeaweed();
			
			ResetSpawnCountdown();
		}
		
		ScrollSeaweed();
		ScrollRocks();
		
		DeactivateOffscreenSeaweed();
		DeactivateOffscreenRocks();
	}
	
	private void ResetSpawnCountdown()
	{
		float minSpawnDelay = .4f;
		float maxSpawnDelay = 3.5f;
		timeUntilNextSeaweedSpawn.StartTimer(Random.Range(minSpawnDelay, maxSpawnDelay));
	}
	
	private void ScrollSeaweed()
	{
		// Every child moves, active or not; activation resets the position anyway. Space.World
		// keeps the motion leftward even for doodads flipped 180° about Y.
		foreach (Transform doodad in seaweedContainer.transform)
		{
			doodad.transform.Translate(new Vector3(scrollSpeed * Time.deltaTime, 0, 0), Space.World);
		}
	}
	
	private void ScrollRocks()
	{
		foreach (Transform doodad in rockContainer.transform)
		{
			doodad.transform.Translate(new Vector3(scrollSpeed * Time.deltaTime, 0, 0), Space.World);
		}
	}

	private void DeactivateOffscreenSeaweed()
	{
		foreach (Transform seaweed in seaweedContainer.transform)
		{
			// A positive difference means the doodad is left of destroyPoint. For example,
			// destroyPoint x −10 and seaweed x −10.5 give 0.5, so the seaweed is hidden and can be
			// reused.
			if (destroyPoint.position.x - seaweed.position.x > 0)
			{
				seaweed.gameObject.SetActive(false);
			}
		}
	}
	
	private void DeactivateOffscreenRocks()
	{
		foreach (Transform rock in rockContainer.transform)
		{
			if (destroyPoint.position.x - rock.position.x > 0)
			{
				rock.gameObject.SetActive(false);
			}
		}
	}
	
	public void DeactivateAllRocks()
	{
		foreach (GameObject rock in rockPool)
		{
			rock.SetActive(false);
		}
	}
	
	private void SpawnRandomSeaweed()
	{
		// Takes the first inactive object, and when all are active, no seaweed appears this time.
		foreach (GameObject seaweed in seaweedPool)
		{
			if (seaweed.activeInHierarchy == false)
			{
				ActivateSeaweed(seaweed);
				break;
			}
		}
	}
	
	private void SpawnRandomRock()
	{
		foreach (GameObject rock in rockPool)
		{
			if (rock.activeInHierarchy == false)
			{
				ActivateRock(rock);
				break;
			}
		}
	}
	
	private void ActivateSeaweed(GameObject seaweed)
	{
		InitializeSeaweedPosition(seaweed);
		RandomizeDoodadSprite(seaweed, seaweedSprites);
		RandomizeDoodadRotation(seaweed);
		RandomizeSeaweedSceneZ(seaweed);
		
		seaweed.SetActive(true);
	}
	
	private void ActivateRock(GameObject rock)
	{
		InitializeRockPosition(rock);
		RandomizeDoodadSprite(rock, rockSprites);
		RandomizeDoodadRotation(rock);
		
		rock.SetActive(true);
	}
	
	// Just swaps between right-side up and left-side up
	private void RandomizeDoodadRotation(GameObject doodad)
	{
		// A 180° turn about Y mirrors the sprite horizontally, and each outcome is equally likely.
		bool shouldBeLeftSideUp = RBRandom.PercentageChance(50);
		
		Quaternion quaternion = new Quaternion();
		
		if (shouldBeLeftSideUp)
		{
			quaternion.eulerAngles = new Vector3(0f, 180f, 0f);
		}
		else 
		{
			quaternion.eulerAngles = new Vector3(0f, 0f, 0f);
		}
		
		doodad.transform.rotation = quaternion;
	}
	
	private void InitializeSeaweedPosition(GameObject seaweed)
	{	
		seaweed.transform.position = bottomSpawnPoint.position;
	}
	
	private void InitializeRockPosition(GameObject rock)
	{
		rock.transform.position = bottomSpawnPoint.position + rockOffset;
	}
	
	private void RandomizeDoodadSprite(GameObject doodad, Sprite[] sprites)
	{
		// With no sprites assigned, the object keeps its current sprite. The int Random.Range
		// excludes its upper bound, so the index stays in 0..Length−1. Rocks need a SpriteRenderer
		// on the prefab.
		if (sprites.Length <= 0)
		{
			return;
		}
		
		int randomIndex = Random.Range(0, sprites.Length);
		doodad.GetComponent<SpriteRenderer>().sprite = sprites[randomIndex];
	}
	
	private void RandomizeSeaweedSceneZ(GameObject seaweed)
	{
		Color greenish = new Color(94f/255f, 187f/255f, 0/255f, 1f);
		Color darkGreen = new Color(16f/255f, 120f/255f, 0/255f, 1f);
	
		string sceneLayer;
		Color color;
		
		// Half of the seaweed goes to the foreground with the lighter tint, and half to the
		// background with the darker one.
		if (RBRandom.PercentageChance(50))
		{
			// Foreground
			color = greenish;
			sceneLayer = SortingLayers.FOREGROUND;
		}
		else
		{
			// Background
			color = darkGreen;
			sceneLayer = SortingLayers.BACKGROUND;
		}
		
		SpriteRenderer seaweedSprite = seaweed.GetComponent<SpriteRenderer>();
		seaweedSprite.color = color;
		seaweedSprite.sortingLayerName = sceneLayer;
	}
	
	private void SpawnRock()
	{
		// While paused, no rock is spawned, but the timer still restarts, so rocks resume without
		// further setup.
		if (!IsScrollingPaused)
		{
			SpawnRandomRock();
		}
		rockTimer.StartTimer(Random.Range(minSpawnTime, maxSpawnTime));
	}
}
