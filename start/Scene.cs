// The start's part of the engine: builds in code the scene that the game's Unity scene would hold, with
// every object, component, reference and button handler, and plain tuning numbers. No art is drawn.
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the game's scene from code. Build hands BuildObjects to Engine.LoadScene rather than
/// running it directly, and BuildObjects fills Menus when it is done.
/// </summary>
public static class Scene
{
	/// <summary>
	/// Orthographic size for both cameras. It is half the view height, so the view is 80 world
	/// units tall; the joystick band is worked out from the same number.
	/// </summary>
	public const float CameraSize = 40;
	/// <summary>World units below the camera's top edge where touches don't steer; the joystick takes that band.</summary>
	public const float TouchDeadSpotHeight = 10;

	/// <summary>The canvas's UI objects, top first: clicks and the printed screen go through them in this order.</summary>
	public static GameMenu[] Menus;

	public static void Build ()
	{
		Engine.LoadScene (BuildObjects);
	}

	/// <summary>
	/// Creates the object with all the given component types. A null parent leaves it at the root.
	/// </summary>
	static GameObject Make (string name, Transform parent = null, params Type[] components)
	{
		GameObject gameObject = new GameObject (name, components);
		gameObject.transform.SetParent (parent);
		return gameObject;
	}

	static T Add<T> (string name, Transform parent = null) where T : Component
	{
		return Make (name, parent).AddComponent<T> ();
	}

	/// <summary>
	/// Makes a template for an ObjectPool: tagged, set inactive, and given a trigger circle only
	/// when radius is above 0. Missile and Player react to trigger contacts by tag, so the tag and
	/// isTrigger both matter. Indicators and clouds pass 0 and get no collider.
	/// </summary>
	static GameObject Prefab (string name, string tag, float radius)
	{
		GameObject prefab = Make (name);
		prefab.tag = tag;
		prefab.SetActive (false);
		if (radius > 0) {
			CircleCollider2D collider = prefab.AddComponent<CircleCollider2D> ();
			collider.radius = radius;
			collider.isTrigger = true;
		}
		return prefab;
	}

	/// <summary>
	/// The pool sits at the root and is named after its prefab, for example "missile pool".
	/// </summary>
	static ObjectPool Pool (GameObject prefab)
	{
		ObjectPool pool = Add<ObjectPool> (prefab.name + " pool");
		pool.prefab = prefab;
		return pool;
	}

	/// <summary>
	/// Packs the coefficients of a·x² + b·x + c. For example, Quadratic (0, 0.5f, 4) gives 0.5·x +
	/// 4, which is 9 at x = 10.
	/// </summary>
	static Function.Parameters Quadratic (float a, float b, float c)
	{
		return new Function.Parameters { a = a, b = b, c = c };
	}

	/// <summary>
	/// The defaults put the rect at the middle of a 720 by 1280 layout. The rect is centred on the
	/// position: width 200 spans from -100 to 100.
	/// </summary>
	static RectTransform Ui (string name, Transform parent, float x = 360, float y = 640, float width = 100, float height = 100)
	{
		RectTransform rect = (RectTransform)Make (name, parent, typeof(RectTransform)).transform;
		rect.position = new Vector3 (x, y, 0);
		rect.rect = new Rect (-width / 2, -height / 2, width, height);
		return rect;
	}

	/// <summary>
	/// A full-layout panel. The CanvasGroup is added before T, so it already exists when the
	/// GameMenu component is added.
	/// </summary>
	static T Menu<T> (string name, Transform canvas) where T : GameMenu
	{
		GameObject menu = Ui (name, canvas, 360, 640, 720, 1280).gameObject;
		menu.AddComponent<CanvasGroup> ();
		return menu.AddComponent<T> ();
	}

	static Text Label (string name, Transform parent, string text = "")
	{
		Text label = Ui (name, parent).gameObject.AddComponent<Text> ();
		label.text = text;
		return label;
	}

	static Button Click (string name, Transform parent, Action handler)
	{
		GameObject button = Ui (name, parent).gameObject;
		button.AddComponent<Image> ();
		Button clickable = button.AddComponent<Button> ();
		// The lambda turns the plain Action into a click listener.
		clickable.onClick.AddListener (() => handler ());
		return clickable;
	}

	/// <summary>
	/// ButtonsInput-style two-look button: the "on" and "off" children are the objects that
	/// ToggleButton.Toggled switches between.
	/// </summary>
	static ToggleButton Toggle (Button button)
	{
		ToggleButton toggle = button.gameObject.AddComponent<ToggleButton> ();
		toggle.onState = Make ("on", button.transform);
		toggle.offState = Make ("off", button.transform);
		return toggle;
	}

	/// <summary>
	/// Runs in order: cameras, managers, pools and spawners, HUD, the canvas with its UI, then the
	/// planes. Later parts take references to objects made earlier.
	/// </summary>
	static void BuildObjects ()
	{
		// Cameras: the game camera follows the plane, the HUD camera shows the edge indicators.
		Camera gameCamera = Add<Camera> ("Game camera");
		gameCamera.orthographicSize = CameraSize;
		// CameraController keeps this z while it follows its target in x and y.
		gameCamera.transform.position = new Vector3 (0, 0, -10);
		CameraController cameraController = gameCamera.gameObject.AddComponent<CameraController> ();
		Camera hudCamera = Add<Camera> ("HUD camera");
		hudCamera.orthographicSize = CameraSize;
		hudCamera.transform.position = new Vector3 (1000, 0, -10);

		GameObject managers = Make ("Managers");
		Settings settings = Add<Settings> ("Settings", managers.transform);
		Add<Dictionary> ("Dictionary", managers.transform);
		SocialController social = Add<SocialController> ("Social", managers.transform);
		AdsManager ads = Add<AdsManager> ("Ads", managers.transform);
		ads.androidUnityAdUnitId = "android-ads";
		SoundController sound = Add<SoundController> ("Sound", managers.transform);
		sound.effectsSource = sound.gameObject.AddComponent<AudioSource> ();
		sound.shieldClip = new AudioClip ("shield");
		GameState gameState = Add<GameState> ("Game state", managers.transform);
		// Its player field is set near the end, once the planes exist.
		GameController gameController = Add<GameController> ("Game controller", managers.transform);
		Add<ReportManager> ("Report", managers.transform);

		// Pools and their prefabs.
		GameObject missile = Prefab ("missile", "Missile", 1);
		Missile slow = missile.AddComponent<Missile> ();
		slow.missileName = "missile";
		slow.speed = 14;
		GameObject fastMissile = Prefab ("fast missile", "Missile", 1);
		Missile fast = fastMissile.AddComponent<Missile> ();
		fast.missileName = "fast missile";
		fast.speed = 18;
		// Both pools are shared by several spawners below.
		ObjectPool missilePool = Pool (missile), fastMissilePool = Pool (fastMissile);
		GameObject star = Prefab ("star", "Star", 2);
		star.AddComponent<Rotate> ().rotationSpeed = 90;
		GameObject shield = Prefab ("shield", "Shield", 2);

		MissilesManager missiles = Add<MissilesManager> ("Missiles", managers.transform);
		// 0.5·x + 4; the other spawners use their own functions.
		missiles.spawnFunction = Quadratic (0, 0.5f, 4);
		missiles.spawnTimeRange = new FloatRange (4, 8);
		SingleSpawner single = Add<SingleSpawner> ("Single spawner", missiles.transform);
		single.missilePools = new[] { missilePool, fastMissilePool };
		MissileMultiSpawner multi = Add<MissileMultiSpawner> ("Multi spawner", missiles.transform);
		multi.missilesPool = missilePool;
		multi.numMissiles = 3;
		multi.activeAtMissiles = new IntRange (2, -1);
		MissileSingleSpawner several = Add<MissileSingleSpawner> ("Several spawner", missiles.transform);
		several.missilePool = missilePool;
		several.spawnFunction = Quadratic (0, 0.25f, 2);
		several.activeAtMissiles = new IntRange (3, -1);
		MissileLineSpawner line = Add<MissileLineSpawner> ("Line spawner", missiles.transform);
		line.missilesPool = missilePool;
		line.numMissiles = 4;
		line.activeAtMissiles = new IntRange (4, -1);
		line.repeatable = false;
		line.probability = 0.5f;
		MissileRoundSpawner round = Add<MissileRoundSpawner> ("Round spawner", missiles.transform);
		round.missilesPool = fastMissilePool;
		round.numMissiles = 5;
		round.activeAtMissiles = new IntRange (6, -1);
		round.repeatable = false;
		round.probability = 0.5f;
		MissileSwarmSpawner swarm = Add<MissileSwarmSpawner> ("Swarm spawner", missiles.transform);
		swarm.missilePool = missilePool;
		swarm.spawnFunction = Quadratic (0, 0, 1);
		swarm.swarmSpawnFunction = Quadratic (0, 0, 3);
		swarm.activeAtMissiles = new IntRange (8, -1);
		swarm.repeatable = false;
		swarm.probability = 0.3f;
		// Every spawner made above is listed here, in the order it was created.
		missiles.spawners = new MissileSpawner[] { single, multi, several, line, round, swarm };

		StarsManager stars = Add<StarsManager> ("Stars", managers.transform);
		stars.starsPool = Pool (star);
		// Stars spawn 15 to 35 units away, closer than the class default of 30 to 60. They are
		// still recycled only beyond the default maxDistance of 100.
		stars.distanceRange = new FloatRange (15, 35);
		PowerUpManager powerUps = Add<PowerUpManager> ("Power-ups", managers.transform);
		powerUps.firstSpawnDelay = 5;
		powerUps.distanceRange = new FloatRange (40, 60);
		powerUps.spawnFunction = Quadratic (0, 0, 10);
		powerUps.powerUpPools = new[] { Pool (shield) };
		powerUps.angleRanges = new[] { new FloatRange (30, 150) };

		HUDManager hud = Add<HUDManager> ("HUD", managers.transform);
		hud.gameCamera = gameCamera;
		hud.hudCamera = hudCamera;
		hud.starIndicatorsPool = Pool (Prefab ("star indicator", "Untagged", 0));
		hud.powerUpIndicatorsPool = Pool (Prefab ("power-up indicator", "Untagged", 0));
		hud.missileIndicatorsPool = Pool (Prefab ("missile indicator", "Untagged", 0));
		hud.detectorMargin = 2;
		hud.indicatorMargin = 3;
		CloudsManager clouds = Add<CloudsManager> ("Clouds", managers.transform);
		clouds.gameCamera = gameCamera;
		clouds.cloudPools = new[] { Pool (Prefab ("cloud", "Untagged", 0)), Pool (Prefab ("big cloud", "Untagged", 0)) };

		// The canvas and its UI, bottom first; Menus lists them top first.
		Canvas canvas = Ui ("Canvas", null, 0, 0, 1440, 2560).gameObject.AddComponent<Canvas> ();
		canvas.worldCamera = hudCamera;
		Transform ui = canvas.transform;

		// Turns the dead spot from world units into pixels. The view is 2 · CameraSize = 80 units
		// tall, so the band is Screen.height · 10 / 80. At a height of 1280 that is 160 pixels.
		float band = Screen.height * TouchDeadSpotHeight / (2 * CameraSize);
		// Full width, centred half a band below the top edge, so the joystick covers exactly the
		// top band.
		CNJoystick joystick = Ui ("Joystick", ui, Screen.width / 2, Screen.height - band / 2, Screen.width, band).gameObject.AddComponent<CNJoystick> ();
		ButtonsInput buttons = Ui ("Turn buttons", ui).gameObject.AddComponent<ButtonsInput> ();
		// Two 200 by 200 squares at y 150, spanning y 50 to 250. Left spans x 20 to 220, right
		// spans 500 to 700.
		buttons.leftButton = Ui ("left", buttons.transform, 120, 150, 200, 200);
		buttons.rightButton = Ui ("right", buttons.transform, 600, 150, 200, 200);

		PopUp loginPopUp = Menu<PopUp> ("Sign-in impossible", ui);
		Label ("message", loginPopUp.transform, "Signing in to the games service is impossible on this device.");
		Click ("ok", loginPopUp.transform, loginPopUp.OnClose);
		PopUp pointsPopUp = Menu<PopUp> ("Not enough points", ui);
		Label ("message", pointsPopUp.transform, "You have not got enough points for this plane.");
		Click ("ok", pointsPopUp.transform, pointsPopUp.OnClose);

		Tutorial tutorial = Menu<Tutorial> ("Tutorial", ui);
		tutorial.contentMask = Ui ("mask", tutorial.transform, 360, 640, 600, 800);
		tutorial.content = Ui ("boards", tutorial.contentMask);
		tutorial.content.localPosition = Vector3.zero;
		// Boards sit 600 apart, the mask's width, so each page fills the mask. The third board is
		// at x 1200.
		string[] boards = { "Steer the plane away from the missiles.", "Missiles that meet destroy each other.", "Collect stars for points and shields for one free hit." };
		tutorial.tutorialBoards = new GameObject[boards.Length];
		for (int i = 0; i < boards.Length; i++) {
			tutorial.tutorialBoards [i] = Label ("board " + (i + 1), tutorial.content, boards [i]).gameObject;
			tutorial.tutorialBoards [i].transform.localPosition = new Vector3 (i * 600, 0, 0);
		}
		tutorial.numberText = Label ("page", tutorial.transform);
		tutorial.previousButton = Click ("previous", tutorial.transform, tutorial.OnPrevious).gameObject;
		tutorial.nextButton = Toggle (Click ("next", tutorial.transform, tutorial.OnNext));

		OptionsMenu options = Menu<OptionsMenu> ("Options", ui);
		options.tutorial = tutorial;
		options.soundButton = Toggle (Click ("sound", options.transform, options.OnSound));
		Button input = Click ("input", options.transform, options.OnInput);
		options.inputButton = input.gameObject.AddComponent<StateButton> ();
		// One child per InputTypes name, in enum order. A StateId equal to the setting's integer
		// value therefore shows the child named after that input type.
		options.inputButton.states = Array.ConvertAll (Enum.GetNames (typeof(Settings.InputTypes)), n => Make (n, input.transform));
		options.loginGroup = Make ("login group", options.transform);
		options.loginButton = Toggle (Click ("login", options.loginGroup.transform, options.OnLogin));
		options.loginText = Label ("login text", options.loginGroup.transform);
		Click ("tutorial", options.transform, options.OnTutorial);
		Click ("close", options.transform, options.OnClose);

		PauseMenu pause = Menu<PauseMenu> ("Pause", ui);
		pause.optionsMenu = options;
		Click ("resume", pause.transform, pause.OnResume);
		Click ("restart", pause.transform, pause.OnRestart);
		Click ("home", pause.transform, pause.OnHome);
		Click ("options", pause.transform, pause.OnOptions);

		EndGameMenu end = Menu<EndGameMenu> ("Game over", ui);
		end.scoreText = Label ("score", end.transform);
		end.bestScoreText = Label ("best", end.transform);
		Click ("restart", end.transform, end.OnRestart);
		Click ("home", end.transform, end.OnHome);
		// Only the game-over menu and the tutorial are given to GameController here.
		gameController.endGameMenu = end;
		gameController.tutorial = tutorial;

		GameUI gameUI = Menu<GameUI> ("Game", ui);
		gameUI.timeText = Label ("time", gameUI.transform);
		gameUI.starsText = Label ("stars", gameUI.transform);
		gameUI.pauseButton = Click ("pause", gameUI.transform, gameUI.OnPause);

		MainMenu main = Menu<MainMenu> ("Main menu", ui);
		main.optionsMenu = options;
		main.loginImposiblePopUp = loginPopUp;
		main.bestScoreText = Label ("best", main.transform);
		main.pointsText = Label ("points", main.transform);
		// The chooser is nested in the main menu, so it is hidden and shown with it.
		PlaneChooser chooser = Ui ("Plane chooser", main.transform, 360, 640, 720, 600).gameObject.AddComponent<PlaneChooser> ();
		chooser.canvas = canvas;
		chooser.notEnoughtMoneyPopUp = pointsPopUp;
		chooser.previousButton = Click ("previous", chooser.transform, chooser.OnPrevious).gameObject;
		chooser.nextButton = Click ("next", chooser.transform, chooser.OnNext).gameObject;
		// Play sits in the chooser but calls the main menu's handler.
		chooser.playButton = Click ("play", chooser.transform, main.OnPlay).gameObject;
		chooser.buyButton = Click ("buy", chooser.transform, chooser.OnBuy).gameObject;
		chooser.priceText = Label ("price", chooser.buyButton.transform);
		main.soundButton = Toggle (Click ("sound", main.transform, main.OnSound));
		Click ("facebook", main.transform, main.OnFacebook);
		Click ("leaderboard", main.transform, main.OnLeaderboard);
		Click ("options", main.transform, main.OnOptions);

		SplashScreen splash = Menu<SplashScreen> ("Splash", ui);
		Label ("title", splash.transform, "Plane among missiles");
		// Order matters: clicks and the printed screen go through this array from the first
		// element to the last.
		Menus = new GameMenu[] { loginPopUp, pointsPopUp, tutorial, options, pause, end, gameUI, main, splash };

		// The shop planes: id is the index; the first one is free.
		Planes planes = Add<Planes> ("Planes");
		// Names and prices line up by index, and the index is the plane id.
		string[] names = { "Biplane", "Jet", "Rocket" };
		int[] prices = { 0, 500, 1500 };
		planes.planes = new PlaneShopItem[names.Length];
		for (int i = 0; i < names.Length; i++) {
			GameObject plane = Make (names [i]);
			plane.tag = "Player";
			plane.AddComponent<Rigidbody2D> ();
			plane.AddComponent<CircleCollider2D> ().radius = 1.5f;
			AudioSource engine = plane.AddComponent<AudioSource> ();
			engine.clip = new AudioClip ("engine of the " + names [i]);
			Player player = plane.AddComponent<Player> ();
			// Each later plane is faster: 15, 19 and 23.
			player.speed = 15 + 4 * i;
			player.shield = Make ("shield", plane.transform);
			// Player treats the shield child being active as the shield being up, so every plane
			// starts unshielded.
			player.shield.SetActive (false);
			PlayerTrail trail = plane.AddComponent<PlayerTrail> ();
			trail.trailLeft = Add<ParticleSystem> ("left trail", plane.transform);
			trail.trailRight = Add<ParticleSystem> ("right trail", plane.transform);
			trail.trailLeft.transform.localPosition = new Vector3 (-1, -2, 0);
			trail.trailRight.transform.localPosition = new Vector3 (1, -2, 0);
			trail.additionalParticleSystems = new ParticleSystem[0];
			trail.adjustment1Up = trail.adjustment1Down = -1.8f;
			trail.adjustment2Up = trail.adjustment2Down = -1.6f;
			trail.adjustment3Up = trail.adjustment3Down = -1.4f;
			trail.adjustment4Up = trail.adjustment4Down = -1.2f;
			// Every plane is wired to the same camera, joystick and turn buttons.
			PlayerInput playerInput = plane.AddComponent<PlayerInput> ();
			playerInput.gameCamera = gameCamera;
			playerInput.touchDeadSpotHeight = TouchDeadSpotHeight;
			playerInput.joystick = joystick;
			playerInput.buttonsInput = buttons;
			PlaneShopItem item = plane.AddComponent<PlaneShopItem> ();
			// Only the first plane starts bought; Refresh shows the lock icon on the others.
			item.available = i == 0;
			item.price = prices [i];
			item.lockIcon = Make ("lock", plane.transform);
			planes.planes [i] = item;
		}
		chooser.planes = planes;
		PlayerProfile profile = Add<PlayerProfile> ("Profile", managers.transform);
		profile.planes = planes;
		// The first plane is the player until ScreenManager.StartNewGame replaces it with the
		// chosen one.
		gameController.player = planes.planes [0].Player;
		// Made last, once the main menu and plane chooser it needs already exist.
		ScreenManager screens = Add<ScreenManager> ("Screens", managers.transform);
		screens.mainMenu = main;
		screens.planeChooser = chooser;
	}
}
