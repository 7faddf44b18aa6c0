/*
 * Creates the whole scene in code, in a fixed order: the camera, the hidden UI panels, the status
 * label and the fader, then the managers, then either the template's single MinigameManager or the
 * full game. The full game adds the sea's scrolling layers, floor and triggers, the player and
 * title fish, FishMinigameManager, the seabed's DoodadManager, and the zones and enemies. Small
 * helpers make positioned objects, collider boxes, bodies, child animators and blank named assets.
 * The objects used for spawning are passed to Engine.Prefab and reach the managers through their
 * public fields.
 */
using UnityEngine;
using MelbeTiaTools;

/// <summary>
/// Builds in code the scene that the engine would load from its scene file: the camera, the UI
/// panels, the managers, the sea with its triggers, and the prefabs. Art is blank placeholders.
/// The world is 16 by 10 units around the origin; the water's surface is at y 3.6 and the sea
/// floor at y -4.5.
/// </summary>
public static class Scene {
	/// <summary>
	/// The full game, or with template the UI-only scene that MinigameManager runs.
	/// </summary>
	public static void Build(bool template, bool debug) {
		// The z -10 position is set before CameraShake is added. CameraShake's Awake takes the
		// current position as the rest point it returns to every frame.
		GameObject camera = Make("Main Camera", 0, 0);
		camera.transform.position = new Vector3(0, 0, -10);
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.AddComponent<CameraShake>();

		BuildUI();
		BuildManagers();
		// UI and managers are built in both modes. The template scene then gets only a
		// MinigameManager, which skips the splash, and its ScreenManager, with no sea, fish,
		// enemies or InputHandler.
		if (template) {
			GameObject manager = new GameObject("MinigameManager");
			manager.AddComponent<ScreenManager>();
			manager.AddComponent<MinigameManager>().skipSplash = true;
			return;
		}
		BuildGame(debug);
	}

	/// <summary>
	/// Every object starts on the z 0 plane at the given x and y. The parent, if any, is set after
	/// the position.
	/// </summary>
	static GameObject Make(string name, float x, float y, GameObject parent = null) {
		GameObject go = new GameObject(name);
		go.transform.position = new Vector3(x, y, 0);
		if (parent != null) {
			go.transform.parent = parent.transform;
		}
		return go;
	}

	static BoxCollider2D Box(GameObject go, float width, float height, bool isTrigger) {
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(width, height);
		box.isTrigger = isTrigger;
		return box;
	}

	static Rigidbody2D Body(GameObject go, float gravityScale) {
		Rigidbody2D body = go.AddComponent<Rigidbody2D>();
		body.gravityScale = gravityScale;
		return body;
	}

	static Animator Animator(GameObject parent, string name) {
		return Make(name, 0, 0, parent).AddComponent<Animator>();
	}

	static T Named<T>(string name) where T : Object, new() {
		T made = new T();
		made.name = name;
		return made;
	}

	/// <summary>
	/// Each screen starts hidden. The dfPanel is added before T so that it is already on the object
	/// when T's Awake looks it up, as RBdfPanel.Awake does.
	/// </summary>
	static T Panel<T>(string name) where T : Component {
		GameObject go = new GameObject(name);
		go.AddComponent<dfPanel>().IsVisible = false;
		return go.AddComponent<T>();
	}

	static void BuildUI() {
		SplashScreenPanel splash = Panel<SplashScreenPanel>(Names.GUINames.SPLASH_SCREEN);
		splash.fireworksRed = Make("Fireworks Red", 0, 0, splash.gameObject);
		splash.fireworksBlue = Make("Fireworks Blue", 0, 0, splash.gameObject);
		splash.fireworksRed.SetActive(false);
		splash.fireworksBlue.SetActive(false);
		splash.flagRaiseTween = Make("Flag Raise", 0, 0, splash.gameObject).AddComponent<dfTweenPlayableBase>();
		splash.showMiniTween = Make("Show Mini", 0, 0, splash.gameObject).AddComponent<dfTweenPlayableBase>();
		Panel<RBdfPanel>(Names.GUINames.CREDITS_SCREEN);
		Panel<RBdfPanel>(Names.GUINames.TITLE_SCREEN);
		Panel<RBdfPanel>(Names.GUINames.READY_SCREEN);
		Panel<RBdfPanel>(Names.GUINames.PLAYING_SCREEN);
		Panel<RBdfPanel>(Names.GUINames.GAMEOVER_SCREEN);
		Panel<PausePanel>(Names.GUINames.PAUSE_SCREEN);

		// The label starts hidden, so the state line shows no status until the game makes it
		// visible.
		new GameObject(Names.GUINames.STATUS_TEXT).AddComponent<dfLabel>().IsVisible = false;

		GameObject fader = new GameObject(Names.GUINames.SCREEN_FADER);
		dfSprite overlay = fader.AddComponent<dfSprite>();
		// Opacity starts at 0, so the state line reports no fade until ScreenFade starts one.
		overlay.Opacity = 0;
		fader.AddComponent<ScreenFade>().overlay = overlay;
	}

	static void BuildManagers() {
		new GameObject("GameDataManager").AddComponent<GameDataManager>();
		new GameObject("ScoreManager").AddComponent<ScoreManager>();
		new GameObject("SocialManager").AddComponent<SocialManager>();
		new GameObject("TimeManager").AddComponent<TimeManager>();
		new GameObject("AdManager").AddComponent<AdManager>();

		GameObject audio = new GameObject("AudioManager");
		AudioManager sounds = audio.AddComponent<AudioManager>();
		// Sounds and music get separate sources, so ducking changes the music's volume without
		// touching one-shot sounds.
		sounds.soundSource = audio.AddComponent<AudioSource>();
		sounds.musicSource = audio.AddComponent<AudioSource>();
		sounds.music = Named<AudioClip>("music");
		sounds.bubbleSounds = new AudioClip[] { Named<AudioClip>("bubble1"), Named<AudioClip>("bubble2"), Named<AudioClip>("bubble3") };
		sounds.rocketSound = Named<AudioClip>("rocket");
		sounds.whaleSound = Named<AudioClip>("whale");
		sounds.deathSound = Named<AudioClip>("death");
		sounds.waveSound = Named<AudioClip>("wave");
		sounds.flagSound = Named<AudioClip>("flag");
		sounds.miniSound = Named<AudioClip>("mini");
		sounds.firework1Sound = Named<AudioClip>("firework1");
		sounds.firework2Sound = Named<AudioClip>("firework2");
		sounds.splashInSound = Named<AudioClip>("splashIn");
		sounds.splashOutSound = Named<AudioClip>("splashOut");
	}

	static void BuildGame(bool debug) {
		// InputHandler and UIEventHandler share one object that is found by the INPUT_HANDLER
		// name. The host's back click and its score fields both depend on it.
		new GameObject(Names.GUINames.INPUT_HANDLER).AddComponent<InputHandler>().gameObject.AddComponent<UIEventHandler>();

		// The sea: scrolling backgrounds, the floor and the triggers.
		string[] backgrounds = { "DirtBottom", "WavesBack", "WavesFront", "BG_Layer1", "BG_Layer2" };
		for (int i = 0; i < backgrounds.Length; i++) {
			GameObject background = Make(backgrounds[i], 0, 0);
			background.AddComponent<Renderer>();
			// Each layer scrolls faster than the one before along x: 0.05 a second for DirtBottom,
			// up to 0.25 for BG_Layer2.
			background.AddComponent<TweenScrollTexture>().speed = new Vector2(0.05f * (i + 1), 0);
		}
		// The floor is the only solid collider among these. It is 1 high and centred at -5, so its
		// top is the sea floor at -4.5.
		Box(Make("Sea Floor", 0, -5), 40, 1, false);
		// Top Area spans y 1.8 to 8. Bottom Area spans -4.5 to -3.9, the strip just above the
		// floor.
		Box(Make("Top Area", 0, 4.9f), 40, 6.2f, true).gameObject.AddComponent<TriggerTopArea>();
		Box(Make("Bottom Area", 0, -4.2f), 40, 0.6f, true).gameObject.AddComponent<TriggerBottomArea>();
		GameObject emerge = Make("Emerge", 0, 5.8f);
		// Emerge spans y 3.6 to 8 and Underwater spans -4.5 to 3.6, so the two meet exactly at the
		// surface, where both splash effects sit.
		Box(emerge, 40, 4.4f, true);
		emerge.AddComponent<TriggerEmerge>().splashFX = Make("Splash Out", 0, 3.6f).AddComponent<ParticleSystem>();
		GameObject underwater = Make("Underwater", 0, -0.45f);
		Box(underwater, 40, 8.1f, true);
		underwater.AddComponent<TriggerUnderwater>().splashFX = Make("Splash In", 0, 3.6f).AddComponent<ParticleSystem>();
		// Underwater hands TriggerSetGravity a value of 0.3, which is half the fish's own gravity
		// scale of 0.6.
		underwater.AddComponent<TriggerSetGravity>().gravity = 0.3f;
		// A thin wall at x 2 that spans y -6 to 6, taller than the 10-high world.
		Box(Make("Unclaim Zones", 2, 0), 0.2f, 12, true).gameObject.AddComponent<TriggerUnclaimZones>();
		GameObject forceSwim = Make("Force Swim", -4, -1.75f);
		Box(forceSwim, 2, 1.5f, true);
		forceSwim.AddComponent<TriggerForceSwim>().fingerSprites = Make("Finger", -3, -1, forceSwim).AddComponent<dfSprite>();
		// Force Swim covers x -5 to -3 and y -2.5 to -1. It starts inactive and is handed to the
		// manager as forceSwimTrigger.
		forceSwim.SetActive(false);

		// The player, the title fish and their bubbles.
		GameObject fish = Make("Fish", 0, 0);
		fish.tag = Tags.PLAYER;
		Body(fish, 0.6f);
		Box(fish, 0.6f, 0.4f, false);
		CustomPlatformerCharacter2D character = fish.AddComponent<CustomPlatformerCharacter2D>();
		fish.AddComponent<CustomPlatformer2DUserControl>();
		character.finAnimator = Animator(fish, "Fin");
		character.eyesAnimator = Animator(fish, "Eyes");
		character.bodyAnimator = Animator(fish, "Body");
		character.bodyAnimator.enabled = false;
		character.bubbleNode = Make("Bubble Node", 0.3f, 0, fish);
		character.jumpFXPrefab = Engine.Prefab(Make("Jump Bubbles", 0, 0));
		character.jumpFXPrefab.AddComponent<ParticleSystem>();
		character.hoverFXPrefab = Engine.Prefab(Make("Hover Bubbles", 0, 0));
		character.hoverFXPrefab.AddComponent<ParticleSystem>();

		GameObject titleFish = Make("TitleFish", 0, 0);
		titleFish.AddComponent<TitleScreenFish>().finAnimator = Animator(titleFish, "Fin");

		GameObject managerObject = new GameObject("FishMinigameManager");
		managerObject.AddComponent<ScreenManager>();
		FishMinigameManager manager = managerObject.AddComponent<FishMinigameManager>();
		manager.DEBUG = debug;
		// DEBUG comes from --debug. The fish and title fish built above are passed to
		// Engine.Prefab and given to the manager together with spawn points at (-4, -1) and (0,
		// -1).
		manager.fishPrefab = Engine.Prefab(fish);
		manager.fishSpawn = Make("Fish Spawn", -4, -1).transform;
		manager.titleScreenFishPrefab = Engine.Prefab(titleFish);
		manager.titleFishSpawn = Make("Title Fish Spawn", 0, -1).transform;
		manager.forceSwimTrigger = forceSwim;

		BuildSeabed();
		BuildEnemies();
	}

	static void BuildSeabed() {
		GameObject rock = Make("Rock", 0, 0);
		rock.AddComponent<SpriteRenderer>();
		Box(rock, 0.6f, 0.4f, true);
		rock.AddComponent<Rock>();

		GameObject doodads = new GameObject("DoodadManager");
		DoodadManager manager = doodads.AddComponent<DoodadManager>();
		manager.timeUntilNextSeaweedSpawn = doodads.AddComponent<RBCountDownTimer>();
		manager.rockTimer = doodads.AddComponent<RBCountDownTimer>();
		// The spawn and destroy points are 20 apart, at x 10 and -10, past the world's edges at
		// ±8. Both sit at y -4.3, just above the floor.
		manager.bottomSpawnPoint = Make("Bottom Spawn Point", 10, -4.3f).transform;
		manager.destroyPoint = Make("Destroy Point", -10, -4.3f).transform;
		manager.seaweedSprites = new Sprite[] { Named<Sprite>("seaweed1"), Named<Sprite>("seaweed2"), Named<Sprite>("seaweed3") };
		manager.rockSprites = new Sprite[] { Named<Sprite>("rock1"), Named<Sprite>("rock2") };
		manager.rockPrefab = Engine.Prefab(rock);
		manager.minSpawnTime = 4;
		manager.maxSpawnTime = 9;
	}

	/// <summary>
	/// Every enemy gets the OBSTACLE tag that StateLine counts, a body with no gravity, a trigger
	/// box, zone claiming and a death force of 3. The result is typed as the base class, so callers
	/// cast it back before setting subtype fields.
	/// </summary>
	static EnemyFish Enemy<T>(string name, float speed, int zones, float lifetime, float width, float height) where T : EnemyFish {
		GameObject go = Make(name, 0, 0);
		go.tag = Tags.OBSTACLE;
		Body(go, 0);
		Box(go, width, height, true);
		EnemyFish enemy = go.AddComponent<T>();
		enemy.desiredSpeedX = speed;
		enemy.claimsZones = true;
		enemy.numZonesToUse = zones;
		enemy.lifetime = lifetime;
		enemy.deathForceMagnitude = 3;
		enemy.eyesAnimator = Animator(go, "Eyes");
		return enemy;
	}

	static void BuildEnemies() {
		GameObject zone = Make("Zone", 0, 0);
		zone.AddComponent<SpriteRenderer>().enabled = false;
		Zone zoneScript = zone.AddComponent<Zone>();
		zoneScript.openColor = new Color(0, 1, 0, 0.3f);
		zoneScript.claimedColor = new Color(1, 1, 0, 0.3f);
		zoneScript.doubleClaimedColor = new Color(1, 0, 0, 0.3f);

		GameObject zones = new GameObject("ZoneManager");
		ZoneManager zoneManager = zones.AddComponent<ZoneManager>();
		zoneManager.zonePrefab = Engine.Prefab(zone);
		// Ten lanes 0.86 high: zone 0 is centred at y -4.17, by a fish resting on the floor at -4.3,
		// and the top zone at 3.57, by a fish floating at the surface.
		zoneManager.topBoundary = Make("Top Boundary", 10, 4).transform;
		zoneManager.bottomBoundary = Make("Bottom Boundary", 10, -4.6f).transform;
		zoneManager.numZones = 10;
		zoneManager.ShowZones = true;

		GameObject enemies = new GameObject("EnemyManager");
		EnemyManager manager = enemies.AddComponent<EnemyManager>();
		manager.spawnTimer = enemies.AddComponent<RBCountDownTimer>();
		manager.timeTillNextSpawnModeChange = enemies.AddComponent<RBCountDownTimer>();
		manager.spawnBigFishTimer = enemies.AddComponent<RBCountDownTimer>();
		manager.yellowFishPrefab = Enemy<EnemyFish>("YellowFish", -3, 1, 8, 0.6f, 0.4f).gameObject;
		SinFish sinFish = (SinFish)Enemy<SinFish>("SinFish", -2.5f, 2, 9, 0.6f, 0.4f);
		sinFish.amplitude = 0.4f;
		sinFish.maxLookPitch = 20;
		manager.sinFishPrefab = sinFish.gameObject;
		RocketFish rocketFish = (RocketFish)Enemy<RocketFish>("RocketFish", -1, 1, 6, 0.8f, 0.3f);
		rocketFish.chargeTimer = rocketFish.gameObject.AddComponent<RBCountDownTimer>();
		rocketFish.fxTrail_red = Make("Trail Red", 0.5f, 0, rocketFish.gameObject);
		rocketFish.fxTrail_white = Make("Trail White", 0.5f, 0, rocketFish.gameObject);
		manager.rocketFishPrefab = rocketFish.gameObject;
		manager.bigFishPrefab = Enemy<BigFish>("BigFish", -2, 5, 12, 3, 3.6f).gameObject;
		// Engine.Prefab is called on the four enemies only after the sine and rocket fields above
		// have been set.
		Engine.Prefab(manager.yellowFishPrefab);
		Engine.Prefab(manager.sinFishPrefab);
		Engine.Prefab(manager.rocketFishPrefab);
		Engine.Prefab(manager.bigFishPrefab);
	}
}
