// The Logo, Main and Game scenes, built in code in place of the engine's scene files: each builder
// makes the objects that the scripts expect, with blank placeholder sprites and sounds, and sets the
// public fields that the scripts read. Objects are made in the order in which the scripts' Start
// calls rely on each other.
using UnityEngine;

/// <summary>
/// Builders for the three scenes, registered with the engine by name. Each builder fills in the
/// public fields its scripts read, so a field left unset here stays unset for them.
/// </summary>
public static class Scenes
{
	public static void Register()
	{
		// These are the names SceneManager.LoadScene must use; Program loads "Logo" first.
		Engine.RegisterScene("Logo", LogoScene);
		Engine.RegisterScene("Main", MainScene);
		Engine.RegisterScene("Game", GameScene);
	}

	// ---- helpers ----

	static GameObject Obj(string name, GameObject parent = null, string tag = null, bool active = true)
	{
		// Parent, tag and active state are set in one call, so each builder line makes a finished
		// object. Passing active false keeps the object and all its children out of the hierarchy
		// until something enables it.
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		if (tag != null) go.tag = tag;
		go.SetActive(active);
		return go;
	}

	static GameObject Prefab(string name, string tag = null)
	{
		GameObject go = Engine.CreatePrefab(name);
		if (tag != null) go.tag = tag;
		return go;
	}

	static T Widget<T>(string name, GameObject parent = null, bool active = true) where T : Component, new()
	{
		// Returns the added component rather than the object, so callers can set the script's
		// fields straight away.
		return Obj(name, parent, null, active).AddComponent<T>();
	}

	static UI2DSprite Button(string name, GameObject parent, bool active = true, float y = 0f)
	{
		// A button is a UI2DSprite with a UIButton on the same object. y sets only its local
		// height under the parent.
		UI2DSprite sprite = Widget<UI2DSprite>(name, parent, active);
		sprite.gameObject.AddComponent<UIButton>();
		sprite.transform.localPosition = new Vector3(0, y, 0);
		return sprite;
	}

	static Sprite[] Blanks(int count)
	{
		Sprite[] sprites = new Sprite[count];
		// Each placeholder sprite is cut from its own 4 by 4 texture.
		for (int i = 0; i < count; i++) sprites[i] = Sprite.Create(new Texture2D(4, 4));
		return sprites;
	}

	static AudioClip Clip(string name) { return AudioClip.Create(name); }

	static Camera MainCamera()
	{
		// The MainCamera tag lets Camera.main find this camera, which GroundContact does every
		// frame.
		GameObject go = Obj("Main Camera", null, "MainCamera");
		go.transform.position = new Vector3(0, 0, -10);
		Camera cam = go.AddComponent<Camera>();
		// With orthographic size 4 and the camera at y 0, the view spans world y from -4 to 4. The
		// ground at -4 lies on its bottom edge, the pit at -6 is below it, and the ceiling at 4.5
		// is above it.
		cam.orthographicSize = 4f;
		return cam;
	}

	static Rigidbody2D Body(GameObject go, float gravityScale)
	{
		Rigidbody2D body = go.AddComponent<Rigidbody2D>();
		body.gravityScale = gravityScale;
		return body;
	}

	// ---- Logo ----

	static void LogoScene()
	{
		MainCamera();

		GameObject logo = Obj("LogoScript");
		logo.AddComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
		logo.AddComponent<LogoScript>();

		// The three managers made in Logo keep themselves across scene loads from their Start, so
		// Main and Game never build them again. A second copy destroys itself.
		SuperManagerAudio audio = Widget<SuperManagerAudio>("SuperManagerAudio");
		// Every clip must be set here, because Start reads mainMusic to begin playing.
		audio.buttonOrbClick = Clip("buttonOrbClick");
		audio.buttonStoneClick = Clip("buttonStoneClick");
		audio.mainMusic = Clip("mainMusic");
		audio.gameOverMusic = Clip("gameOverMusic");
		audio.rainSFX = Clip("rain");
		audio.blizzSFX = Clip("blizzard");

		Widget<SuperManagerAds>("SuperManagerAds");
		Widget<SuperManagerGPGS>("SuperManagerGPGS");
	}

	// ---- Main ----

	static void MainScene()
	{
		MainCamera().gameObject.AddComponent<WeatherScript>();

		GameObject background = Obj("BackgroundParent");
		background.AddComponent<SpriteRenderer>();
		BackgroundParent bgParent = background.AddComponent<BackgroundParent>();
		bgParent.sprites = Blanks(5);
		GameObject bgChild = Obj("BackgroundChild", background);
		bgChild.AddComponent<SpriteRenderer>();
		// The child background is reached through the parent's bgChild field, and each gets its
		// own five blank sprites.
		bgParent.bgChild = bgChild.AddComponent<BackgroundChild>();
		bgParent.bgChild.sprites = Blanks(5);

		ManagerUI_Main ui = Widget<ManagerUI_Main>("ManagerUI_Main");
		ui.scorpion = Obj("scorpion");
		ui.scorpion.AddComponent<Animator>();
		// The spear and rope start hidden. The rope child carries the Rope tag.
		ui.spear_n_rope = Obj("spear_n_rope", null, null, false);
		Obj("spear", ui.spear_n_rope).AddComponent<SpriteRenderer>();
		Obj("rope", ui.spear_n_rope, "Rope").AddComponent<SpriteRenderer>();
		ui.flashScreen = Widget<UI2DSprite>("flashScreen");
		ui.flashScreen.color = new Color(1, 1, 1, 0);
		ui.flashEyes = Widget<UI2DSprite>("flashEyes");
		ui.flashEyes.color = new Color(1, 1, 1, 0);
		ui.getOverHere = Clip("getOverHere");

		GameObject panelMain = Obj("panelMain");
		ui.panelMain = panelMain.AddComponent<UIPanel>();
		MainUI_PanelMain main = panelMain.AddComponent<MainUI_PanelMain>();
		main.myPanel = ui.panelMain;
		// The menu buttons and instructions start inactive. MainIntro, added to the scorpion
		// below, calls showUIs 1.5 seconds (MainIntro.LENGTH) after it starts.
		main.buttonMenu = Button("buttonMenu", panelMain, false);
		main.buttonMore = Button("buttonMore", panelMain, false);
		main.buttonExit = Button("buttonExit", panelMain, false);
		main.instructionLabel1 = Widget<UILabel>("instructionLabel1", panelMain, false);
		main.instructionLabel2 = Widget<UILabel>("instructionLabel2", panelMain, false);
		main.instructionArrow = Widget<UI2DSprite>("instructionArrow", panelMain, false);
		main.popup = Obj("popup", panelMain, null, false);
		main.labelPopupRate = Widget<UILabel>("labelPopupRate", main.popup);
		main.labelPopupRate.text = "Do you like the game? Please rate it!";
		// MainIntro needs panelMain, so it is added only after the panel script exists.
		ui.scorpion.AddComponent<MainIntro>().panelMain = main;

		GameObject panelMenu = Obj("panelMenu", null, null, false);
		// The menu panel starts inactive at world y 8, twice the camera's half-height of 4, so it
		// lies outside the view.
		panelMenu.transform.position = new Vector3(0, 8, 0);
		ui.panelMenu = panelMenu.AddComponent<UIPanel>();
		MainUI_PanelMenu menu = panelMenu.AddComponent<MainUI_PanelMenu>();
		menu.myPanel = ui.panelMenu;
		menu.panelIAP = Obj("panelIAP", panelMenu, null, false);
		menu.popupIAP = Obj("popupIAP", panelMenu, null, false);
		menu.labelIAP = Widget<UILabel>("labelIAP", menu.popupIAP);
		menu.buttonSound = Button("buttonSound", panelMenu, true, 900);
		menu.buttonMusic = Button("buttonMusic", panelMenu, true, 900);
		menu.buttonAchieve = Button("buttonAchieve", panelMenu, true, 900);
		menu.buttonLeaderboard = Button("buttonLeaderboard", panelMenu, true, 900);
		menu.buttonLogout = Button("buttonLogout", panelMenu, true, 900);
		menu.stat = Widget<UI2DSprite>("stat", panelMenu, false);
		menu.statContents = Widget<UILabel>("statContents", menu.stat.gameObject);
		menu.buttonGoogleIn = Button("buttonGoogleIn", panelMenu);
		menu.buttonGoogleOut = Button("buttonGoogleOut", panelMenu);
		menu.buttonSync = Button("buttonSync", panelMenu);
		// labelSync is a child of buttonSync, so it hides and shows with the button.
		menu.labelSync = Widget<UILabel>("labelSync", menu.buttonSync.gameObject);

		// ManagerIAP is made last, so the menu script it points at is already complete.
		Widget<ManagerIAP>("ManagerIAP").mainUI_panelMenu = menu;
	}

	// ---- Game ----

	static void GameScene()
	{
		Camera cam = MainCamera();
		// CameraScript is added here, but its spearScript field is filled only once the spear
		// exists further down.
		CameraScript cameraScript = cam.gameObject.AddComponent<CameraScript>();
		cam.gameObject.AddComponent<WeatherScript>();

		// NGUI's camera and root: the pause button sits in the screen's top-right corner.
		GameObject uiRoot = Obj("UI Root");
		// The NGUI root sits at world x 100, away from the game camera's view. Its own camera has
		// half-height 1.
		uiRoot.transform.position = new Vector3(100, 0, 0);
		Camera uiCam = Obj("uiCam", uiRoot).AddComponent<Camera>();
		uiCam.orthographicSize = 1f;
		uiCam.transform.localPosition = new Vector3(0, 0, -10);

		GameObject[] layers = new GameObject[2];
		for (int i = 0; i < 2; i++)
		{
			string name = "BackgroundLayer" + (i + 1);
			layers[i] = Obj("backgroundLayer" + (i + 1));
			// Each layer object is named backgroundLayer1 or backgroundLayer2. It holds an
			// Animation clip named BackgroundLayer1Roll or BackgroundLayer2Roll. It also has three
			// child sprites, named BackgroundLayer1_0 to BackgroundLayer1_2 for the first layer,
			// each tagged BackgroundLayer1.
			layers[i].AddComponent<Animation>().AddClip(new AnimationClip(), name + "Roll");
			for (int j = 0; j < 3; j++) Obj(name + "_" + j, layers[i], name).AddComponent<SpriteRenderer>();
		}

		GameObject background = Obj("BackgroundGame");
		background.AddComponent<SpriteRenderer>();
		background.AddComponent<BackgroundGame>().sprites = Blanks(5);

		ManagerTree trees = Widget<ManagerTree>("ManagerTree");
		for (int i = 0; i < 2; i++)
		{
			GameObject tree = Prefab("tree" + (i + 1));
			tree.AddComponent<SpriteRenderer>();
			// Trees, saws and wind get a body with gravity 0. Saw pieces and blood particles fall
			// with gravity 1.
			Body(tree, 0f);
			tree.AddComponent<TreeScript>().sprites = Blanks(5);
			trees.treeTypes[i] = tree;
		}

		ManagerSaw saws = Widget<ManagerSaw>("ManagerSaw");
		saws.warning = Prefab("warning");
		saws.warning.AddComponent<SpriteRenderer>();
		// Only the saw is tagged Saw and given a collider here, which the trigger and collide
		// commands need before they send a contact.
		saws.saw = Prefab("saw", "Saw");
		saws.saw.AddComponent<SpriteRenderer>();
		Body(saws.saw, 0f);
		saws.saw.AddComponent<BoxCollider2D>();
		SawScript sawScript = saws.saw.AddComponent<SawScript>();
		sawScript.sawPiece = Prefab("sawPiece");
		sawScript.sawPiece.AddComponent<SpriteRenderer>();
		Body(sawScript.sawPiece, 1f);

		ManagerWind winds = Widget<ManagerWind>("ManagerWind");
		winds.wind = Prefab("wind");
		winds.wind.AddComponent<SpriteRenderer>();
		Body(winds.wind, 0f);
		winds.wind.AddComponent<WindScript>();

		ManagerBlood blood = Widget<ManagerBlood>("ManagerBlood");
		blood.sawGrind = Clip("sawGrind");
		blood.bloodParticle = Prefab("bloodParticle");
		blood.bloodParticle.AddComponent<SpriteRenderer>();
		Body(blood.bloodParticle, 1f);
		blood.bloodParticle.AddComponent<Fade>();
		// The particle and spurt templates start inactive. The Fade script on each copy
		// deactivates it again 0.5 seconds after it is enabled.
		blood.bloodParticle.SetActive(false);
		blood.bloodSpurt = Prefab("bloodSpurt");
		blood.bloodSpurt.AddComponent<SpriteRenderer>();
		blood.bloodSpurt.AddComponent<Fade>();
		blood.bloodSpurt.SetActive(false);
		blood.bloodTrail = Prefab("bloodTrail");
		blood.bloodTrail.AddComponent<TrailRenderer>();
		blood.bloodTrail.AddComponent<BloodTrailScript>();

		ManagerDude dudes = Widget<ManagerDude>("ManagerDude");
		string[] dudeNames = { "dude", "jdude", "kanodude", "liudude", "raydude" };
		dudes.dudeTypes = new GameObject[5];
		dudes.ragdollDudeTypes = new GameObject[5];
		for (int i = 0; i < 5; i++)
		{
			dudes.dudeTypes[i] = Dude(dudeNames[i]);
			// Ragdoll names come from replacing "dude" with "ragdoll": dude gives ragdoll, jdude
			// gives jragdoll and kanodude gives kanoragdoll.
			dudes.ragdollDudeTypes[i] = Ragdoll(dudeNames[i].Replace("dude", "ragdoll"));
		}
		dudes.subdudeType = Dude("subdude");
		dudes.ragdollSubdudeType = Ragdoll("subragdoll");
		for (int i = 0; i < 9; i++) dudes.dudeScreams[i] = Clip("scream" + (i + 1));

		GameObject spear = Obj("Spear");
		spear.transform.position = new Vector3(-12, 0, 0);
		spear.AddComponent<SpriteRenderer>();
		Body(spear, 0f);
		spear.AddComponent<BoxCollider2D>();
		SpearScript spearScript = spear.AddComponent<SpearScript>();
		spearScript.impaleNormal = Clip("impaleNormal");
		spearScript.impaleHard = Clip("impaleHard");
		spearScript.sawDestroyed = Clip("sawDestroyed");
		spearScript.spearDead = Clip("spearDead");
		spearScript.uiCam = uiCam;
		cameraScript.spearScript = spearScript;

		spearScript.rope = Obj("RopeScript");
		spearScript.rope.AddComponent<SpriteRenderer>();
		RopeScript rope = spearScript.rope.AddComponent<RopeScript>();
		rope.spearHead = spear.transform;
		for (int i = 0; i < 10; i++)
		{
			rope.anchors[i] = Obj("anchor" + i, spearScript.rope);
			// Ten anchors sit 0.6 apart, leftwards from the rope object: anchor0 at local x 0 and
			// anchor9 at -5.4. Each has its own spring joint.
			rope.anchors[i].transform.localPosition = new Vector3(-0.6f * i, 0, 0);
			rope.anchors[i].AddComponent<SpringJoint2D>();
			rope.anchors[i].AddComponent<RopeAnchorScript>();
		}

		ManagerGame game = Widget<ManagerGame>("ManagerGame");
		game.backgroundLayer1 = layers[0];
		game.backgroundLayer2 = layers[1];
		game.spear = spear;
		game.sawDestroyed = Clip("sawDestroyed");
		game.engageFatalDrive = Clip("engageFatalDrive");

		ManagerUI_Game ui = Widget<ManagerUI_Game>("ManagerUI_Game");
		ui.stoneDrop = Clip("stoneDrop");
		ui.newBest = Clip("newBest");
		ui.mortalKlap = Clip("mortalKlap");
		ui.labelScore = Widget<UILabel>("labelScore", uiRoot);
		ui.labelScore.text = "0";
		ui.labelScoreTitle = Widget<UILabel>("labelScoreTitle", uiRoot, false);
		ui.labelRankScore = Widget<UILabel>("labelRankScore", uiRoot, false);
		ui.labelRankName = Widget<UILabel>("labelRankName", ui.labelRankScore.gameObject);
		ui.labelRankContext = Widget<UILabel>("labelRankContext", uiRoot);
		ui.labelInstruction = Widget<UILabel>("labelInstruction", uiRoot, false);
		ui.labelFatalDrive = Widget<UILabel>("labelFatalDrive", uiRoot);
		ui.labelFatalDrive.text = "Fatal Drive";
		// Fatal Drive starts at scale 0.0001, too small to see, although its object is active.
		ui.labelFatalDrive.transform.localScale = new Vector3(0.0001f, 0.0001f, 1);
		ui.toastyDude = Widget<UI2DSprite>("toastyDude", uiRoot);
		ui.toastyDude.gameObject.AddComponent<AudioSource>().clip = Clip("toasty");
		ui.resultPanel = Widget<UI2DSprite>("resultPanel", uiRoot, false);
		// resultPanel starts inactive. Enabling it starts ResultPanelDrop, which calls
		// ManagerUI_Game.instance.showResult 0.5 seconds later.
		ui.resultPanel.gameObject.AddComponent<ResultPanelDrop>();
		ui.labelGameOver = Widget<UILabel>("labelGameOver", ui.resultPanel.gameObject);
		ui.labelGameOver.text = "Game Over";
		ui.labelResultContents = Widget<UILabel>("labelResultContents", ui.resultPanel.gameObject);
		ui.buttonShare = Button("buttonShare", ui.resultPanel.gameObject);
		ui.buttonPause = Button("buttonPause", uiRoot);
		// With the UI camera's half-height of 1, local y 0.85 puts the pause button near the top
		// of that camera's view.
		ui.buttonPause.transform.localPosition = new Vector3(1.6f, 0.85f, 0);
		ui.buttonResume = Button("buttonResume", uiRoot, false);
		ui.buttonMusic = Button("buttonMusic", uiRoot, true, 1169.059f);
		ui.buttonSound = Button("buttonSound", uiRoot, true, 1169.059f);
		ui.gaugeBar = Widget<UI2DSprite>("gaugeBar", uiRoot);
		ui.gaugeBar.fillAmount = 0f;
		// The spear script's pause button can only be set here, after the UI buttons exist.
		spearScript.buttonPause = ui.buttonPause;

		GameObject flash = Obj("FlashScreen");
		flash.AddComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
		flash.AddComponent<FlashScript>();
		Widget<UI2DSprite>("GaugeBorder", uiRoot);
		// GaugeAbsorber is a plain transform at world (-7, -3), not under the UI root.
		ui.gaugeAbsorber = Obj("GaugeAbsorber").transform;
		ui.gaugeAbsorber.position = new Vector3(-7, -3, 0);

		// The pit is built before the ground because GroundContact takes the pit's BoxCollider2D,
		// which Bound adds.
		GameObject pit = Bound("PitfallScript", -6f);
		pit.AddComponent<PitfallScript>();
		// GroundContact lifts dudes whose bottom is below -3.05 (GroundContact.TOP) back up to it.
		// It sends dudes left of the view's edge, and below the pit's top, into the pit.
		Bound("Ground", -4f).AddComponent<GroundContact>().pit = pit.GetComponent<BoxCollider2D>();
		Bound("Ceiling", 4.5f);
	}

	static GameObject Bound(string name, float y)
	{
		GameObject go = Obj(name);
		go.transform.position = new Vector3(0, y, 0);
		go.AddComponent<BoxCollider2D>();
		return go;
	}

	static GameObject Dude(string name)
	{
		// GroundContact looks up the Dude tag, BoxCollider2D and Rigidbody2D on every dude each
		// frame.
		GameObject dude = Prefab(name, "Dude");
		dude.AddComponent<SpriteRenderer>();
		dude.AddComponent<Animator>();
		dude.AddComponent<BoxCollider2D>();
		Body(dude, 1f);
		dude.AddComponent<DudeScript>();
		return dude;
	}

	static GameObject Ragdoll(string name)
	{
		GameObject ragdoll = Prefab(name);
		ragdoll.AddComponent<RagdollScript>();
		foreach (string part in new[] { "body", "head" })
		{
			// Each ragdoll gets a body part and a head part, each with a gravity-0 body, a
			// collider and RagdollPartScript.
			GameObject go = Obj(part, ragdoll);
			go.AddComponent<SpriteRenderer>();
			Body(go, 0f);
			go.AddComponent<BoxCollider2D>();
			go.AddComponent<RagdollPartScript>();
		}
		return ragdoll;
	}
}
