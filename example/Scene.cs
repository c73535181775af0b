// The engine's part of the game: builds the scene in code, as the engine would load it from the
// scene file. Placeholders only (names, components, field wiring, positions that matter); the
// game logic is all in src/. Missing art is a blank renderer; symbols show their name as text.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the whole scene with fixed object names that game scripts look up: BonusWheel, for one,
/// finds "wheelSlice01" to "wheelSlice12" by name and loads "SlotObjects/ReelManager", so a rename
/// here must be made there too.
/// </summary>
public static class Scene
{
	/// <summary>
	/// Each name becomes the resource "SymbolsToonGoKarts/" + name (a SymbolPrefab whose text shows
	/// the name), so on screen a symbol reads as this word.
	/// </summary>
	public static readonly string[] Symbols = { "banane", "erdbeere", "joker", "kirsche", "mrGambles", "orange" };
	/// <summary>
	/// Each clip is registered as "Audio/" + name with a length of one second; the list order plays
	/// no part.
	/// </summary>
	static readonly string[] Clips = { "success_light_01", "69695__lukaso__coinsl3", "slot_machine_spin_stop_06",
		"soft_lose_01", "success_elegant_12", "short_flourish_09", "playful_navigation_09", "slot_machine_win_24",
		"slot_machine_jackpot_win", "slot_machine_win_20", "magic_flourish_05", "69683__lukaso__coinso2",
		"gamemachine18", "speedUp_full", "speedDown_full", "speedDown_short", "Skid" };

	/// <summary>Builds the whole scene with Awake held back and wakes it.</summary>
	public static void Load()
	{
		Host.BeginScene();
		// Build wires every reference field (cameras, texts, buttons) before WakeScene, so no
		// component wakes to an unset field.
		Build();
		Host.WakeScene();
	}

	/// <summary>
	/// Position is set after parenting, so x, y, z are world coordinates whatever the parent's
	/// transform; that is why children below repeat their parent's absolute coordinates.
	/// </summary>
	public static GameObject Obj(string name, Transform parent, float x, float y, float z = 0f)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		go.transform.position = new Vector3(x, y, z);
		return go;
	}

	/// <summary>
	/// The MeshRenderer matters to Program.Screen: it lists a TextMesh only if its object has an
	/// enabled renderer.
	/// </summary>
	public static GameObject Shape(string name, Transform parent, float x, float y, float z = 0f)
	{
		GameObject go = Obj(name, parent, x, y, z);
		go.AddComponent<MeshRenderer>();
		return go;
	}

	public static TextMesh Text(string name, Transform parent, string text, float x, float y, float z = 0f)
	{
		// Built on Shape, so every text gets the renderer that Program.Screen needs to show it.
		TextMesh t = Shape(name, parent, x, y, z).AddComponent<TextMesh>();
		t.text = text;
		return t;
	}

	public static MenuButton Button(string name, Transform parent, string label, float x, float y, bool mouseDown = false)
	{
		// z -5 puts buttons nearer the camera (z -10) than the reels and displays at z 0; the
		// label child repeats the button's x and y, as Obj takes world coordinates.
		GameObject go = Shape(name, parent, x, y, -5f);
		go.AddComponent<BoxCollider2D>().size = new Vector2(1f, 0.6f);
		Text("txt", go.transform, label, x, y, -5f);
		MenuButton button = go.AddComponent<MenuButton>();
		button.defaultColor = Color.white;
		// Only Start and Stop pass true here.
		button.enableMouseDown = mouseDown;
		return button;
	}

	static EnterExitStage Menu(string name, Transform container, string title)
	{
		// The menu's z of -6 is nearer the camera than the buttons' -5 and the dim background's
		// -5.5.
		GameObject go = Shape(name, container, 0f, 0f, -6f);
		Text("title", go.transform, title, 0f, 3f, -6f);
		go.AddComponent<EnterExitStage>();
		// Inactive, with all its children, so GameObject.Find and Program's click command see none
		// of its buttons until the menu is shown; GetComponent still works on the inactive object.
		go.SetActive(false);
		return go.GetComponent<EnterExitStage>();
	}

	static BonusDisplay Bonus(string name, string label, float x, bool left)
	{
		// All three bonus displays share the row y 3.4; the number sits 0.8 to the right of its
		// label.
		GameObject go = Shape(name, null, x, 3.4f);
		BonusDisplay display = go.AddComponent<BonusDisplay>();
		display.labelText = Text("label", go.transform, label, x, 3.4f);
		display.numberText = Text("number", go.transform, "0", x + 0.8f, 3.4f);
		go.AddComponent<HoldBonusDisplays>().leftElseRight = left;
		go.AddComponent<EnterExitStage>();
		return display;
	}

	static void Build()
	{
		GameObject slot = new GameObject("SlotMachine");
		SlotMachine slotMachine = slot.AddComponent<SlotMachine>();
		slot.AddComponent<Data>();
		BetManager betManager = slot.AddComponent<BetManager>();
		betManager.coinLightColorOn = Color.white;
		betManager.coinLightColorOff = Color.grey;
		betManager.gameState = 1; // WAIT: bet and start are locked until ReelManagerReady
		slot.AddComponent<BonusManager>();
		slot.AddComponent<ComboManager>();
		slot.AddComponent<Wild>();

		// Program.Screen joins texts less than 4.5% of the screen height apart into one row; with
		// orthographicSize 5 (10 units tall) that is 0.45 units, so displays meant for one row
		// share a y (4.6, 4.0).
		GameObject cam = Obj("Main Camera", null, 0f, 0f, -10f);
		cam.tag = "MainCamera";
		Camera camera = cam.AddComponent<Camera>();
		camera.orthographicSize = 5f;
		cam.AddComponent<ScreenManager>();

		// displays
		GameObject score = Shape("scoreDisplay", null, -2.5f, 4.6f);
		// The label is a separate root object one unit left of the value it names, as for bet and
		// laps below.
		Text("credits", null, "credits", -3.5f, 4.6f);
		ScoreDisplay scoreDisplay = score.AddComponent<ScoreDisplay>();
		scoreDisplay.camera = camera;
		scoreDisplay.scoreTxt = Text("scoreTxt", score.transform, "", -2.5f, 4.6f);
		score.AddComponent<EnterExitStage>();
		GameObject win = Obj("winDisplay", null, 1f, 4.6f);
		win.AddComponent<WinDisplay>().winScoreText = Text("winTxt", win.transform, "", 1f, 4.6f);
		GameObject bet = Obj("displayBet", null, -2.5f, 4f);
		Text("betLabel", null, "bet", -3.5f, 4f);
		bet.AddComponent<BetDisplay>().txt = Text("betTxt", bet.transform, "", -2.5f, 4f);
		GameObject laps = Obj("displayLaps", null, 1f, 4f);
		Text("lapsLabel", null, "laps", 0f, 4f);
		LapDisplay lapDisplay = laps.AddComponent<LapDisplay>();
		// Starts as "000000" until LapDisplay writes a value.
		lapDisplay.txt = Text("lapsTxt", laps.transform, "000000", 1f, 4f);
		lapDisplay.displayBackground = Shape("displayBackground", laps.transform, 1f, 4f).GetComponent<MeshRenderer>();
		lapDisplay.winColor = Color.green;
		// Two displays pass left and one right: x -3.5 and -1.2 to the left, 1.2 to the right.
		Bonus("freeSpinDisplay", "free spins", -3.5f, true);
		Bonus("wildBonusDisplay", "wild bonus", -1.2f, true);
		Bonus("doubleBoosterDisplay", "double booster", 1.2f, false);
		GameObject osd = Shape("OnScreenDisplay", null, 0f, 2f, -4f);
		// The display's own TextMesh shows the main text; infoTxt is a child half a unit lower.
		TextMesh osdTxt = osd.AddComponent<TextMesh>();
		OnScreenDisplay onScreenDisplay = osd.AddComponent<OnScreenDisplay>();
		onScreenDisplay.txt = osdTxt;
		onScreenDisplay.infoTxt = Text("infoTxt", osd.transform, "", 0f, 1.5f, -4f);
		onScreenDisplay.enterExitStage = osd.AddComponent<EnterExitStage>();
		GameObject coinLights = Obj("coinDisplayLightParent", null, -3f, -3.9f);
		// Three coin lights 0.3 apart (x -3.3, -3.0, -2.7); SpriteRenderers and no text, so
		// Program.Screen skips them.
		for (int i = 0; i < 3; i++) Obj("coinLight" + i, coinLights.transform, -3.3f + 0.3f * i, -3.9f).AddComponent<SpriteRenderer>();
		GameObject lineLights = Obj("lineDisplayLightParent", null, -1.5f, -3.9f);
		// Five line lights 0.25 apart, x -2 to -1.
		for (int i = 0; i < 5; i++) Obj("lineLight" + i, lineLights.transform, -2f + 0.25f * i, -3.9f).AddComponent<SpriteRenderer>();

		// buttons
		slotMachine.startButton = Button("StartButton", null, "Start", 2.8f, -4.3f, true);
		// SlotMachine remembers both x values at InitGame and mirrors them to -2.8 and -1.6 on
		// MirrorStartButton; it turns Stop on at AllReelsSpining and off at AllReelsStoping.
		slotMachine.stopButton = Button("StopButton", null, "Stop", 1.6f, -4.3f, true);
		slotMachine.stopButton.on = false;
		// Two rows of buttons: y -4.3 for the betting ones, y -4.8 for help, options and shop.
		Button("CoinButton", null, "Coin", -3.2f, -4.3f);
		Button("LineButton", null, "Line", -2f, -4.3f);
		Button("MaxButton", null, "Max", -0.8f, -4.3f);
		Button("HelpButton", null, "Help", -2.5f, -4.8f).gameObject.AddComponent<HelpButton>();
		Button("OptionsButton", null, "Options", 0f, -4.8f);
		Button("CoinShopButton", null, "Shop", 2.5f, -4.8f);

		// menus
		GameObject menus = new GameObject("Menus");
		Menus menusScript = menus.AddComponent<Menus>();
		menusScript.camera = camera;
		GameObject dim = Shape("dimBackground", menus.transform, 0f, 0f, -5.5f);
		EnterExitStage dimStage = dim.AddComponent<EnterExitStage>();
		dimStage.maxEnterTime = 0.45f;
		// The dim background gets its own times: 0.45 to enter, 0.35 to exit, and -1 as its show
		// time.
		dimStage.maxShowTime = -1f;
		dimStage.maxExitTime = 0.35f;
		dim.SetActive(false);
		menusScript.dimBackground = dimStage;
		GameObject container = Obj("menuContainer", menus.transform, 0f, 0f);
		menusScript.menuContainer = container;
		menusScript.helpMenu = Menu("helpMenu", container.transform, "Help");
		Button("MenuCloseButton", menusScript.helpMenu.transform, "Close", 0f, -3.5f);
		Transform options = Menu("optionsMenu", container.transform, "Options").transform;
		string[] boxes = { "SoundFxButton", "Sound FX", "MirrorStartButton", "Mirror start button", "BonusWheelButton", "Bonus wheel", "MotorSoundButton", "Motor sound" };
		for (int i = 0; i < boxes.Length; i += 2)
		{
			// i steps over name and label pairs, so i is 0, 2, 4, 6 and y is 2, 1.2, 0.4 and -0.4.
			float y = 2f - 0.8f * i / 2;
			MenuButton box = Button(boxes[i], options, boxes[i + 1], 0.5f, y);
			box.isCheckBox = true;
			// Both boxes sit at the same spot left of the label, as children of the button.
			Text("checkBoxOn", box.transform, "[x]", -2f, y, -5f);
			Text("checkBoxOff", box.transform, "[ ]", -2f, y, -5f);
		}
		Button("OkayButton", options, "Okay", -1.5f, -2f);
		Button("CancelButton", options, "Cancel", 1.5f, -2f);
		Transform shop = Menu("coinShopMenu", container.transform, "Coin Shop").transform;
		string[] products = { "1000 Gamble Coins", "2500 Gamble Coins", "5000 Gamble Coins", "25x Wild Bonus", "50x Wild Bonus", "10x Double Booster", "25x Double Booster" };
		for (int i = 0; i < products.Length; i++)
		{
			float y = 2.2f - 0.6f * i;
			MenuButton line = Button("shopLine" + (i + 1), shop, products[i], -1f, y);
			// The price text starts empty; its PriceInfo fills it.
			Text("price", line.transform, "", 2f, y, -5f).gameObject.AddComponent<PriceInfo>();
		}
		Obj("priceSizeMarker", shop, 0.5f, 0f);
		CoinShopMenu coinShop = shop.gameObject.AddComponent<CoinShopMenu>();
		coinShop.maybeButton = Button("MenuCloseButton", shop, "Maybe later", 0f, -2.5f).gameObject;
		// Maybe later and Close share the name MenuCloseButton and one spot; Close starts
		// inactive, so Find meets only one of them at a time.
		coinShop.closeButton = Button("MenuCloseButton", shop, "Close", 0f, -2.5f).gameObject;
		coinShop.closeButton.SetActive(false);
		menusScript.quitMenu = Menu("quitMenu", container.transform, "Quit the game?");
		Transform quit = menusScript.quitMenu.transform;
		Button("RateButton", quit, "Rate", 0f, 1.6f);
		Button("YesQuitButton", quit, "Yes, quit", 0f, 0.6f);
		// Several menus hold a MenuCloseButton; as the menus are inactive but for the one shown, a
		// lookup by name finds the open menu's button.
		Button("MenuCloseButton", quit, "No", 0f, -0.6f);
		Button("MoreGamesButton", quit, "More games", 0f, -1.6f);
		Transform bankrott = Menu("bankrottMenu", container.transform, "Not enough coins").transform;
		Text("txtInfo", bankrott, "", 0f, 1f, -6f);
		Button("MenuCloseButton", bankrott, "Close", 0f, -1.5f);

		// audio, coins, ads, shop, pay table, speedometer, FPS
		new GameObject("AudioManager").AddComponent<AudioManager>();
		foreach (string clip in Clips) Host.AddResource("Audio/" + clip, new AudioClip(clip, 1f));
		// The coin prefab is handed to CoinSpawn only, not registered as a resource.
		GameObject coin = Host.NewPrefab("coin");
		coin.AddComponent<MeshRenderer>();
		coin.AddComponent<Rigidbody2D>().isKinematic = true;
		coin.AddComponent<Coin>();
		GameObject coinSpawn = Shape("CoinSpawn", null, 0f, -4f);
		CoinSpawn spawn = coinSpawn.AddComponent<CoinSpawn>();
		spawn.coinPrefab = coin;
		spawn.camera = camera;
		new GameObject("Patte").AddComponent<Patte>();
		new GameObject("PatteIAP").AddComponent<PatteIAP>();
		GameObject payTable = Obj("PayTable", null, 0f, 2.5f, -3f);
		GameObject winLine = Obj("winLine", payTable.transform, 0f, 2.5f, -3f);
		// Three children named "0", "1", "2", 1.4 apart at x -2.4, -1.0 and 0.4, with the win text
		// after them at 2.2.
		for (int i = 0; i < 3; i++) Obj("" + i, winLine.transform, -2.4f + 1.4f * i, 2.5f, -3f);
		Text("winTxt", winLine.transform, "", 2.2f, 2.5f, -3f);
		Shape("gradient", winLine.transform, 0f, 2.5f, -3f);
		payTable.AddComponent<PayTable>().winLinePrefab = winLine;
		GameObject speedo = Obj("SpeedoMeter", null, 3f, 3f);
		SpeedoMeter speedoMeter = speedo.AddComponent<SpeedoMeter>();
		// Needle and marker sit at the dial's own position; SpeedoMeter only turns them about z.
		speedoMeter.needle = Shape("needle", speedo.transform, 3f, 3f).transform;
		speedoMeter.minSpeedMarker = Shape("minSpeedMarker", speedo.transform, 3f, 3f).transform;
		// A GUIText position is a fraction of the screen, and Program.Screen multiplies it by
		// width and height, so (0.02, 0.98) is near the top left.
		GameObject fps = Obj("FPS", null, 0.02f, 0.98f);
		fps.AddComponent<GUIText>();
		fps.AddComponent<FPS>();

		// angle helpers: the first slot at 105 degrees; the borders where the view ends at reel 1
		Obj("winkelHelper", null, 0f, -16f);
		Obj("winkelHelper_FirstSlot", null, 0f, -16f).transform.eulerAngles = new Vector3(0f, 0f, 105f);
		Obj("winkelHelper_LeftBorder", null, 0f, -16f).transform.eulerAngles = new Vector3(0f, 0f, 107.5f);
		Obj("winkelHelper_RightBorder", null, 0f, -16f).transform.eulerAngles = new Vector3(0f, 0f, 72.5f);

		// Resources are registered before the reel manager is instantiated, and the wheel prefab
		// is kept for a later load.
		foreach (string symbol in Symbols) Host.AddResource("SymbolsToonGoKarts/" + symbol, SymbolPrefab(symbol));
		Host.AddResource("SlotObjects/BonusWheel", BonusWheelPrefab());
		GameObject reelManager = ReelManagerPrefab();
		Host.AddResource("SlotObjects/ReelManager", reelManager);
		// Instantiate appends "(Clone)" to the name, so the name is set back, as BonusWheel.Finish
		// does for the reel manager it makes.
		Object.Instantiate(reelManager).name = reelManager.name;
	}

	static GameObject SymbolPrefab(string name)
	{
		GameObject root = Host.NewPrefab(name);
		root.AddComponent<Rigidbody>().isKinematic = true;
		root.AddComponent<BoxCollider>().enabled = false;
		// The chassis text is the symbol's name, so a symbol on the reels shows as that word on
		// screen.
		TextMesh chassis = Text("Chassis", root.transform, name, 0f, 0f, -1f);
		Material material = chassis.gameObject.GetComponent<MeshRenderer>().material;
		material.color = Color.white;
		material.SetFloat("_Shininess", 0.5f);
		material.SetFloat("_Glossiness", 0.5f);
		material.SetFloat("_Alpha", 1f);
		Shape("body", chassis.transform, 0f, 0f, -1f);
		return root;
	}

	/// <summary>The reel manager prefab: reels, force fields, win fields, bet lines.</summary>
	static GameObject ReelManagerPrefab()
	{
		GameObject root = Host.NewPrefab("ReelManager");
		ReelManager reelManager = root.AddComponent<ReelManager>();
		GameObject overlay = Shape("blackOverlay", root.transform, 0f, 0f, -2f);
		// Scaled to 8 by 10, about the whole view.
		overlay.transform.localScale = new Vector3(8f, 10f, 1f);
		reelManager.enterExitStage = overlay.AddComponent<EnterExitStage>();

		// The car is not a resource: each Reel gets it as its prefab field.
		GameObject car = Host.NewPrefab("car");
		car.AddComponent<MeshRenderer>();
		car.AddComponent<Rigidbody2D>().isKinematic = true;
		car.AddComponent<HingeJoint2D>();
		// neighbours touch one raster (10 degrees) apart; Symbol adds 0.15 per reel
		car.AddComponent<CircleCollider2D>().radius = 1.1f;
		Obj("carBody", car.transform, 0f, 0f).AddComponent<CircleCollider2D>().radius = 0.1f;
		car.AddComponent<Symbol>();
		for (int reel = 0; reel < 3; reel++)
		{
			// All three reels turn about the same pivot (0, -16) and differ only in radius: 12.45,
			// 14.45 and 16.45.
			Obj("reel0" + (reel + 1), root.transform, 0f, -16f).AddComponent<Reel>().prefab = car;
			// the two force fields hold a car in the reel's first and last win field (100 and 80 degrees)
			for (int i = 0; i < 2; i++)
			{
				// For reel 0, i 0: angle 100 degrees, radius 12.45, so x = 12.45 cos 100 = -2.16
				// and y = -16 + 12.45 sin 100 = -3.74; i 1 gives the 80 degree field.
				float angle = (100f - 20f * i) * Mathf.Deg2Rad, radius = 12.45f + 2f * reel;
				GameObject field = Obj("forceField" + reel + i, root.transform, radius * Mathf.Cos(angle), -16f + radius * Mathf.Sin(angle));
				field.tag = "forceField" + reel;
				field.layer = LayerMask.NameToLayer("forceField" + reel);
				CircleCollider2D trigger = field.AddComponent<CircleCollider2D>();
				trigger.isTrigger = true;
				trigger.radius = 1f; // with a car's inner 0.1 it reaches 1.1, inside ForceField's 1.2
				field.AddComponent<ForceField>();
			}
		}
		// each reel's cars touch one another, and its fields feel only its cars' inner colliders
		string[] kinds = { "car", "forceTrigger", "forceField" };
		// Slots 0 to 8 stand for kind a / 3 (car, forceTrigger, forceField) in reel a % 3. A pair
		// is ignored across reels, or when the kind sum is neither 0 (car with car) nor 3
		// (forceTrigger with forceField); && binds before ||. Example: car1 (1) with forceField1
		// (7) sums 2 and is ignored; forceTrigger1 (4) with forceField1 (7) sums 3 and collides.
		for (int a = 0; a < 9; a++)
			for (int b = 0; b < 9; b++)
				Host.IgnoreLayerCollision(LayerMask.NameToLayer(kinds[a / 3] + a % 3), LayerMask.NameToLayer(kinds[b / 3] + b % 3),
					a % 3 != b % 3 || a / 3 + b / 3 != 0 && a / 3 + b / 3 != 3);

		GameObject winfieldManager = Obj("WinfieldManager", root.transform, 0f, 0f);
		winfieldManager.AddComponent<WinfieldManager>();
		Winfield[,] fields = new Winfield[3, 3];
		for (int row = 0; row < 3; row++)
		{
			for (int reel = 0; reel < 3; reel++)
			{
				// Row 0 is at 100 degrees, row 1 at 90, row 2 at 80: the rows differ in angle, the
				// reels in radius.
				float angle = 100f - 10f * row, radius = 12.45f + 2f * reel;
				float x = radius * Mathf.Cos(angle * Mathf.Deg2Rad), y = -16f + radius * Mathf.Sin(angle * Mathf.Deg2Rad);
				// For example row 1, reel index 2 gives "0103".
				string index = "0" + row + "0" + (reel + 1);
				GameObject field = Shape("winfield" + index, winfieldManager.transform, x, y);
				field.transform.eulerAngles = new Vector3(0f, 0f, angle);
				field.tag = "winfield";
				Text("debugText", field.transform, "", x, y);
				fields[row, reel] = field.AddComponent<Winfield>();
				Shape("winfieldMarker" + index, winfieldManager.transform, x, y);
			}
		}

		GameObject betLineManager = Obj("BetLineManager", root.transform, 0f, 0f);
		int[][] rows = { new[] { 1, 1, 1 }, new[] { 0, 0, 0 }, new[] { 2, 2, 2 }, new[] { 0, 1, 2 }, new[] { 2, 1, 0 } };
		for (int line = 0; line < 5; line++)
		{
			BetLine betLine = Obj("betLine" + (line + 1), betLineManager.transform, 0f, 0f).AddComponent<BetLine>();
			betLine.activeColor = Color.green;
			for (int reel = 0; reel < 3; reel++) betLine.winfieldList.Add(fields[rows[line][reel], reel]);
			Shape("betLineArrow0" + (line + 1), root.transform, -3.6f, -3f + line * 0.5f);
			Shape("betLineArrow0" + (line + 1) + "b", root.transform, 3.6f, -3f + line * 0.5f);
		}
		BetLineManager manager = betLineManager.AddComponent<BetLineManager>();
		// blendeLinks sits at x -3, blendeRechts at x 3.
		manager.blendeLinks = Shape("blendeLinks", root.transform, -3f, -2f).AddComponent<StreetBlende>();
		manager.blendeRechts = Shape("blendeRechts", root.transform, 3f, -2f).AddComponent<StreetBlende>();
		return root;
	}

	/// <summary>The bonus wheel prefab: twelve slices in a ring in the x-z plane round the pivot, and the wheel car.</summary>
	static GameObject BonusWheelPrefab()
	{
		GameObject root = Host.NewPrefab("BonusWheel");
		root.AddComponent<BonusWheel>();
		Transform pivot = Obj("carWheelPivot", root.transform, 0f, 0f).transform;
		GameObject carParent = Obj("wheelCarParent", root.transform, 0f, 0f);
		// The wheel car starts one unit out from the pivot at the origin, its slice selector half
		// a unit further.
		GameObject wheelCar = Obj("wheelCar", carParent.transform, 1f, 0f);
		Text("car", wheelCar.transform, "car", 1f, 0f, -1f);
		wheelCar.AddComponent<Rigidbody>();
		WheelCar car = wheelCar.AddComponent<WheelCar>();
		car.carWheelPivot = pivot;
		car.carPivot = Obj("carPivot", wheelCar.transform, 1f, 0f).transform;
		car.rayPivot = Obj("rayPivot", wheelCar.transform, 1f, 0f).transform;
		car.sliceSelector = Obj("sliceSelector", wheelCar.transform, 1.5f, 0f).transform;
		int layer = LayerMask.NameToLayer("bonusWheel");
		for (int i = 0; i < 12; i++)
		{
			// Every 30 degrees on a circle of radius 3: slice 4 (i 3) sits at (0, 0, 3).
			float angle = i * 30f * Mathf.Deg2Rad, x = 3f * Mathf.Cos(angle), z = 3f * Mathf.Sin(angle);
			// "01" to "12", the names BonusWheel.Start looks up; it gives values to as many slices
			// as its sliceValues holds.
			string index = (i + 1).ToString("00");
			GameObject slice = Shape("wheelSlice" + index, root.transform, x, 0f, z);
			slice.transform.localScale = new Vector3(1.6f, 1f, 1.6f);
			slice.layer = layer;
			slice.AddComponent<BoxCollider>();
			WheelSlice wheelSlice = slice.AddComponent<WheelSlice>();
			wheelSlice.sliceDefaultColor = Color.white;
			wheelSlice.numberDefaultColor = Color.white;
			// BonusWheel.Start reads the value text as the slice's child 0 and then that child's
			// child 0, so "number" must stay the first child of the slice and "value" the first of
			// "number".
			Text("value", Obj("number", slice.transform, x, 0f, z).transform, "", x, 0f, z);
			Shape("numberPlate" + index, root.transform, x, 0f, z).GetComponent<MeshRenderer>().enabled = false;
		}
		return root;
	}
}
