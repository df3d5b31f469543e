// The game's scenes and prefabs, built as the engine would load them from the editor's files: the
// objects the scripts find by name or hold in a field, with the inspector's wiring. No game logic.
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public static class Scenes
{
	/// <summary>
	/// Each scene builder is registered by name for SceneManager.LoadScene. The three prefabs are
	/// built once here, as root objects, under the paths scripts load them by.
	/// </summary>
	public static void Register()
	{
		EngineHost.RegisterScene("TitleMenu", TitleMenuScene);
		EngineHost.RegisterScene("Naming", NamingScene);
		EngineHost.RegisterScene("zousyositu", Zousyositu);
		EngineHost.RegisterScene("nakaniwa", Nakaniwa);
		EngineHost.RegisterScene("Safe", SafeScene);

		// ItemButton has no listener and empty text. Once its text is set, Find's fallback can
		// click it by that text.
		GameObject itemButton = Button("ItemButton", null, 0, 0, 800, 120, null, string.Empty);
		EngineHost.RegisterPrefab("Prefabs/ItemButton", itemButton);
		GameObject tegata = UI("Tegata", null, 0, 0, 120, 120, typeof(Image), typeof(FadeImageManagerAttach));
		EngineHost.RegisterPrefab("Prefabs/Tegata", tegata);
		// The key prefab sits at (-4, -2), the same cell as zousyositu's Cabinet.
		EngineHost.RegisterPrefab("Prefabs/Object/key", Obj("key", null, -4, -2, typeof(SpriteRenderer)));
	}

	// ---- helpers ----

	/// <summary>A world object at (x, y) with the given components.</summary>
	static GameObject Obj(string name, Transform parent, float x, float y, params Type[] components)
	{
		// SetParent with worldPositionStays false keeps the local values, and a null parent leaves
		// a root object.
		GameObject go = new GameObject(name, components);
		go.transform.SetParent(parent, false);
		go.transform.localPosition = new Vector3(x, y, 0f);
		return go;
	}

	/// <summary>A UI object: a RectTransform at (x, y) from its parent's centre (screen pixels for a root), w x h.</summary>
	static GameObject UI(string name, Transform parent, float x, float y, float w, float h, params Type[] components)
	{
		// The RectTransform is given at construction so the cast below holds. The other components
		// are added after the size is set.
		GameObject go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent, false);
		go.transform.localPosition = new Vector3(x, y, 0f);
		((RectTransform)go.transform).sizeDelta = new Vector2(w, h);
		foreach (Type t in components) {
			go.AddComponent(t);
		}
		return go;
	}

	static Text Label(string name, Transform parent, float x, float y, float w, float h, string text)
	{
		Text label = UI(name, parent, x, y, w, h, typeof(Text)).GetComponent<Text>();
		label.text = text;
		return label;
	}

	/// <summary>A button (Image, Button) with a child "Text"; onClick as the inspector names it.</summary>
	static GameObject Button(string name, Transform parent, float x, float y, float w, float h, UnityAction onClick, string text)
	{
		GameObject go = UI(name, parent, x, y, w, h, typeof(Image), typeof(Button));
		// The child is named "Text" and found by GetComponentInChildren<Text>, so Find's fallback
		// can click the button by what it shows.
		Label("Text", go.transform, 0, 0, w, h, text);
		// A null onClick leaves a button with no listener, as with ItemUse and the unwired panel
		// buttons.
		if (onClick != null) {
			go.GetComponent<Button>().onClick.AddListener(onClick);
		}
		return go;
	}

	/// <summary>An inactive panel with a child "Frame" holding a "Text".</summary>
	static GameObject Panel(string name, Transform parent, float w, float h)
	{
		GameObject go = UI(name, parent, 0, 0, w, h, typeof(Image));
		// Frame sits 200 above the panel's centre and is 100 narrower, so w 900 gives an 800-wide
		// frame.
		GameObject frame = UI("Frame", go.transform, 0, 200, w - 100, 400, typeof(Image));
		Label("Text", frame.transform, 0, 0, w - 100, 400, string.Empty);
		go.SetActive(false);
		return go;
	}

	/// <summary>A checkable event: a solid 0.5 cell with an OnEvent running script.</summary>
	static OnEvent Event(Transform parent, CutScene cutScene, string name, float x, float y, string script)
	{
		// BoxCollider2D starts as a non-trigger, so each event cell is solid. Carpet is the one
		// turned into a trigger later.
		GameObject go = Obj(name, parent, x, y, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(OnEvent));
		go.GetComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
		OnEvent onEvent = go.GetComponent<OnEvent>();
		onEvent.cutScene = cutScene;
		onEvent.cutSceneName = script;
		return onEvent;
	}

	static void Only(OnEvent onEvent, bool left, bool right, bool top, bool bottom)
	{
		// The arguments go left, right, top, bottom, the same order as the array Sides returns.
		onEvent.left = left;
		onEvent.right = right;
		onEvent.top = top;
		onEvent.bottom = bottom;
	}

	static BoxCollider2D Box(string name, Transform parent, float x, float y, float w, float h, bool isTrigger)
	{
		BoxCollider2D box = Obj(name, parent, x, y, typeof(BoxCollider2D)).GetComponent<BoxCollider2D>();
		box.size = new Vector2(w, h);
		box.isTrigger = isTrigger;
		return box;
	}

	/// <summary>Four 0.4 triggers half a cell to the left, right, top and bottom of parent, each with a T.</summary>
	static T[] Sides<T>(Transform parent, string suffix) where T : Component
	{
		// Index order is Left, Right, Top, Bottom, and callers assign found[0] to the left field
		// and so on. The offsets are i 0 (-0.5, 0), 1 (0.5, 0), 2 (0, 0.5) and 3 (0, -0.5).
		string[] sides = { "Left", "Right", "Top", "Bottom" };
		T[] found = new T[4];
		for (int i = 0; i < 4; i++) {
			BoxCollider2D side = Box(sides[i] + suffix, parent, i == 0 ? -0.5f : i == 1 ? 0.5f : 0, i == 2 ? 0.5f : i == 3 ? -0.5f : 0, 0.4f, 0.4f, true);
			// The triggers are children of parent, and ChildCollider uses that parent to ignore
			// the statue's own collider.
			found[i] = side.gameObject.AddComponent<T>();
		}
		return found;
	}

	static Sprite[] Sprites()
	{
		// Each call makes a new array, so the player and the owl do not share sprites.
		Sprite[] sprites = new Sprite[8];
		for (int i = 0; i < sprites.Length; i++) {
			sprites[i] = new Sprite();
		}
		return sprites;
	}

	/// <summary>The kept managers, each on its own object (a later copy removes its whole object), and the EventSystem.</summary>
	static void Managers()
	{
		new GameObject("EventSystem", typeof(EventSystem), typeof(PhysicalDragThreshold));
		new GameObject("FlagManager", typeof(FlagManager));
		new GameObject("ItemManager", typeof(ItemManager));
		new GameObject("FadeManager", typeof(FadeManager));
		new GameObject("SoundManager", typeof(SoundManager));
		new GameObject("GameTimer", typeof(GameTimer));
		new GameObject("ObjectPositionManager", typeof(ObjectPositionManager));
		new GameObject("MySceneManager", typeof(MySceneManager));
		new GameObject("NowLoading", typeof(NowLoading));
		new GameObject("LanguageManager", typeof(LanguageManager));
	}

	/// <summary>"CutScene" with its choice canvas (child 0, inactive) of three inactive choice buttons.</summary>
	static CutScene CutSceneObject(string[] names, string[] flags, int[] values)
	{
		// names, flags and values are parallel arrays: entry n of each belongs to script n.
		GameObject go = new GameObject("CutScene", typeof(CutScene));
		// The canvas is a child of the CutScene object, so (540, 960) is measured from that
		// object.
		GameObject canvas = UI("ChoiceCanvas", go.transform, 540, 960, 1080, 1920, typeof(Canvas));
		for (int i = 0; i < 3; i++) {
			// The choices stack at y 300, 50 and -200, from 300 - 250 * i.
			Button("Choice" + (i + 1), canvas.transform, 0, 300 - 250 * i, 700, 180, null, string.Empty).SetActive(false);
		}
		canvas.SetActive(false);
		CutScene cutScene = go.GetComponent<CutScene>();
		cutScene.cutSceneName = names;
		cutScene.confirmFlag = flags;
		cutScene.confirmValue = values;
		return cutScene;
	}

	/// <summary>The message window (EventText/TextArea/Text) and the document window (EventDocument/Text) in "UI", both inactive.</summary>
	static void Windows(CutScene cutScene, GameObject ui)
	{
		GameObject eventText = UI("EventText", ui.transform, 0, -620, 1040, 420, typeof(Image), typeof(EventText));
		GameObject textArea = UI("TextArea", eventText.transform, 0, 0, 980, 360);
		Label("Text", textArea.transform, 0, 0, 980, 360, string.Empty);
		eventText.SetActive(false);
		GameObject eventDocument = UI("EventDocument", ui.transform, 0, 0, 1040, 1600, typeof(Image), typeof(EventDocument));
		Label("Text", eventDocument.transform, 0, 0, 900, 1400, string.Empty);
		eventDocument.SetActive(false);
		cutScene.eventText = eventText;
		cutScene.eventDocument = eventDocument;
	}

	// ---- scenes ----

	/// <summary>A CutScene whose opening script fades the screen in (the cover LoadLevel leaves), with its windows.</summary>
	static void FadeInScript(string scene)
	{
		// One script, "<scene>/Opening", with an empty flag and value 0.
		CutScene cutScene = CutSceneObject(new string[] { scene + "/Opening" }, new string[] { string.Empty }, new int[] { 0 });
		cutScene.eventObjects = new GameObject("EventObjects", typeof(EventObjects));
		// (540, 960) is the centre of a 1080 x 1920 screen, the frame every root UI here uses.
		Windows(cutScene, UI("UI", null, 540, 960, 1080, 1920));
	}

	static void TitleMenuScene()
	{
		Managers();
		FadeInScript("TitleMenu");
		GameObject canvas = UI("Canvas", null, 540, 960, 1080, 1920, typeof(Canvas), typeof(RayCastManager_Title), typeof(TitleMenu));
		// RayCastManager_Title gets the Canvas on its own object.
		canvas.GetComponent<RayCastManager_Title>().canvas = canvas.GetComponent<Canvas>();
		GameObject background = UI("Background", canvas.transform, 0, 0, 1080, 1920, typeof(Image), typeof(Button));
		// The full-screen Background's Button calls NewGame. "click Background" starts a game, and
		// so does clicking by the title's text, which Find's fallback reaches through
		// GetComponentInChildren.
		background.GetComponent<Button>().onClick.AddListener(canvas.GetComponent<TitleMenu>().NewGame);
		Label("Title", background.transform, 0, 300, 900, 200, "点击画面");
	}

	static void NamingScene()
	{
		Managers();
		FadeInScript("Naming");
		GameObject canvas = UI("Canvas", null, 540, 960, 1080, 1920, typeof(Canvas));
		NamingScreen naming = new GameObject("NamingScreen", typeof(NamingScreen)).GetComponent<NamingScreen>();
		naming.sceneName = "zousyositu";
		Label("Title", canvas.transform, 0, 400, 900, 150, "请输入名字");
		// NameField holds both Image and Text, so "type NameField ..." writes straight into
		// naming's Text.
		naming.naming = UI("NameField", canvas.transform, 0, 150, 700, 150, typeof(Image), typeof(Text)).GetComponent<Text>();
		Button("Next", canvas.transform, 200, -300, 300, 150, naming.Next, "决定");
		Button("Back", canvas.transform, -200, -300, 300, 150, naming.Back, "返回");
	}

	static void SafeScene()
	{
		Managers();
		// The empty arrays leave this scene with no scripts listed at all, not even an opening.
		CutScene cutScene = CutSceneObject(new string[0], new string[0], new int[0]);
		GameObject eventObjects = new GameObject("EventObjects", typeof(EventObjects));
		cutScene.eventObjects = eventObjects;
		Obj("SafeDoor", eventObjects.transform, 0, 0, typeof(SpriteRenderer));
		Obj("SafeOpen", eventObjects.transform, 0, 0, typeof(SpriteRenderer)).SetActive(false);
		Obj("Main Camera", null, 0, 0, typeof(Camera)).transform.localPosition = new Vector3(0, 0, -10);
		GameObject ui = UI("UI", null, 540, 960, 1080, 1920);
		GameObject keypad = UI("Keypad", ui.transform, 0, 0, 1080, 1400);
		Safe safe = keypad.AddComponent<Safe>();
		safe.cutScene = cutScene;
		safe.successCutSceneName = "Safe/Success";
		safe.failedCutSceneName = "Safe/Failed";
		for (int i = 0; i < 10; i++) {
			// digit is declared inside the loop so each lambda captures its own copy. Capturing i
			// would give every button the value it has after the loop, 10.
			string digit = i.ToString();
			// Digits 1 to 9 fill cells 0 to 8 of a three-column grid, and 0 takes cell 10, using x
			// = -250 + 250 * (cell % 3) and y = 500 - 250 * (cell / 3). Digit 1 sits at (-250,
			// 500), 9 at (250, 0), and 0 at (0, -250) between Clear and Enter.
			int cell = i == 0 ? 10 : i - 1;
			Button(digit, keypad.transform, -250 + 250 * (cell % 3), 500 - 250 * (cell / 3), 200, 200, () => safe.SetNumber(digit), digit);
		}
		Button("Clear", keypad.transform, -250, -250, 200, 200, safe.Clear, "C");
		Button("Enter", keypad.transform, 250, -250, 200, 200, safe.Enter, "OK");
		Button("Back", keypad.transform, 0, -550, 400, 150, safe.Back, "返回");
		Windows(cutScene, ui);
	}

	static void Zousyositu()
	{
		// The player starts at (0, 0) facing Top, the owl at (-4, -3).
		RoomParts rm = Room("zousyositu", new Vector2(0, 0), "Top", new Vector2(-4, -3));
		Transform eo = rm.eventObjects;
		CutScene cs = rm.cutScene;
		// Row y 3 is the top row inside the walls (WallTop is at 3.5), and x runs from -4 to 4.
		Event(eo, cs, "Bookshelf", -3, 3, "zousyositu/Bookshelf");
		OnEvent clock = Event(eo, cs, "Clock", -2, 3, "zousyositu/Clock");
		Obj("ClockHand", clock.transform, 0, 0.3f, typeof(SpriteRenderer));
		AudioSource tick = clock.gameObject.AddComponent<AudioSource>();
		tick.clip = Resources.Load("Sounds/tick") as AudioClip;
		tick.loop = true;
		// The clock's looped AudioSource plays from the start, so "show" lists it as a sound line
		// while it plays.
		tick.Play();
		Event(eo, cs, "OwlCage", -1, 3, "zousyositu/OwlCage").confirmFlag = "OwlHeadChasing";
		Event(eo, cs, "DoorNakaniwa", 0, 3, "zousyositu/DoorNakaniwa");
		Event(eo, cs, "SafeBox", 1, 3, "zousyositu/SafeBox");
		Event(eo, cs, "Painting", 2, 3, "zousyositu/Painting");
		// Pillar is a solid box with no OnEvent: it blocks movement but has no script.
		Box("Pillar", eo, 3, 3, 0.5f, 0.5f, false);
		OnEvent statue = Event(eo, cs, "Statue", 3, 2, "zousyositu/Statue");
		statue.isStatue = true;
		// The statue reacts only from its top side. Its four side triggers are wired in Left,
		// Right, Top, Bottom order to the matching fields.
		Only(statue, false, false, true, false);
		ChildCollider[] around = Sides<ChildCollider>(statue.transform, "Collision");
		statue.leftCollision = around[0];
		statue.rightCollision = around[1];
		statue.topCollision = around[2];
		statue.bottomCollision = around[3];
		// The Closet reacts only from its right side.
		Only(Event(eo, cs, "Closet", 4, 1, "zousyositu/Closet"), false, true, false, false);
		OnEvent window = Event(eo, cs, "Window", -4, 1, "zousyositu/Window");
		window.gameObject.AddComponent<MeshRenderer>();
		MaterialInitializer glass = window.gameObject.AddComponent<MaterialInitializer>();
		// The window's MaterialInitializer is tied to flag doorUnlocked at value 1, with alpha
		// from 1 to 0.5. Cabinet below names the same flag as its confirmFlag.
		glass.flagName = "doorUnlocked";
		glass.flagValue = 1;
		glass.startAlpha = 1f;
		glass.endAlpha = 0.5f;
		Event(eo, cs, "Desk", -2, 0, "zousyositu/Desk");
		Event(eo, cs, "Mirror", 4, 0, "zousyositu/Mirror");
		Event(eo, cs, "Box", -3, -1, "zousyositu/Box").confirmFlag = "boxMoved";
		OnEvent cabinet = Event(eo, cs, "Cabinet", -4, -2, "zousyositu/Cabinet");
		cabinet.confirmItem = "key";
		cabinet.falseItemCutSceneName = "zousyositu/CabinetWrong";
		cabinet.confirmFlag = "doorUnlocked";
		Event(eo, cs, "Altar", 2, -1, "zousyositu/Altar");
		GameObject ghost = Obj("Ghost", eo, 2, -0.5f, typeof(SpriteRenderer), typeof(FadeImageManagerAttach), typeof(GhostController),
			typeof(Animator), typeof(Rigidbody), typeof(Canvas));
		// The ghost starts fully transparent, with alpha 0.
		ghost.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
		Obj("Candle", eo, 2.5f, -1, typeof(ParticleSystem));
		Event(eo, cs, "Photo", -1, -3, "zousyositu/Photo");
		OnEvent carpet = Event(eo, cs, "Carpet", 0, -3, "zousyositu/Carpet");
		// Carpet shrinks to a 0.2 trigger and fires when the object named "Player" enters, not on
		// a check, after a 0.3 delay. position holds its own cell, (0, -3).
		carpet.GetComponent<BoxCollider2D>().size = new Vector2(0.2f, 0.2f);
		carpet.GetComponent<BoxCollider2D>().isTrigger = true;
		carpet.isOnTriggerEnter = true;
		carpet.objectName = "Player";
		carpet.position = new Vector2(0, -3);
		carpet.delayTime = 0.3f;
		Event(eo, cs, "Hole", 2, -3, "zousyositu/Hole");
		Lock dial = Obj("DialLock", eo, 1, -3, typeof(SpriteRenderer), typeof(Lock)).GetComponent<Lock>();
		dial.cutScene = cs;
		dial.cutSceneName = "zousyositu/DialLock";
		dial.answer = "0614";
		// numbers has four slots, one for each character of answer.
		dial.numbers = new int[4];
		dial.flag = "dialLockNumber";
		// The item close-up: a drag turns it (pointer down -> ItemView.SetTouch), a touch closes it.
		GameObject itemCanvas = UI("ItemCanvas", eo, 540, 960, 1080, 1920, typeof(Canvas));
		GameObject detail = UI("ItemDetail", itemCanvas.transform, 0, 100, 500, 500, typeof(Image), typeof(Button), typeof(ItemView), typeof(ItemTouch), typeof(PointerDownTrigger));
		Label("Text", detail.transform, 0, 0, 400, 100, "一张旧照片");
		// ItemView gets the CutScene itself, while ItemTouch below gets the CutScene's GameObject.
		detail.GetComponent<ItemView>().cutScene = cs;
		ItemTouch touch = detail.GetComponent<ItemTouch>();
		touch.cutScene = cs.gameObject;
		touch.item = "photo";
		detail.GetComponent<Button>().onClick.AddListener(touch.SetInactive);
		detail.GetComponent<PointerDownTrigger>().onPointerDown.AddListener(detail.GetComponent<ItemView>().SetTouch);
		// The close-up stays hidden until a script shows it.
		detail.SetActive(false);
	}

	static void Nakaniwa()
	{
		// The player starts at (0, -2) and the owl at (-4, 3).
		RoomParts rm = Room("nakaniwa", new Vector2(0, -2), "Top", new Vector2(-4, 3));
		Transform eo = rm.eventObjects;
		CutScene cs = rm.cutScene;
		Event(eo, cs, "Gate", 0, 3, "nakaniwa/Gate");
		Event(eo, cs, "Corridor", 0, -1.5f, "nakaniwa/Corridor");
		Event(eo, cs, "DoorZousyositu", 0, -2.5f, "nakaniwa/DoorZousyositu");
		// The Closet reacts only from its right side and sits half a cell right of the player's
		// start.
		Only(Event(eo, cs, "Closet", 0.5f, -2, "nakaniwa/Closet"), false, true, false, false);
	}

	/// <summary>
	/// The two parts each room builder adds its events to.
	/// </summary>
	class RoomParts
	{
		public CutScene cutScene;
		public Transform eventObjects;
	}

	/// <summary>The parts both rooms share: managers, CutScene, EventObjects (Player, OwlHead, walls, Result, EndTweet), camera, UI with menu and controls, AdMobManager.</summary>
	static RoomParts Room(string scene, Vector2 start, string dir, Vector2 enemyStart)
	{
		Managers();
		// A transparent Image under the whole screen, behind every other UI object: a touch anywhere meets UI.
		UI("TouchArea", null, 540, 960, 1080, 1920, typeof(Image)).GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
		// There are two scripts. Index 0 is Opening, confirmed by flag zousyosituOpening in
		// zousyositu and nakaniwaVisited in any other room. Index 1 is Enter, with an empty flag.
		// Both values are 0.
		CutScene cs = CutSceneObject(new string[] { scene + "/Opening", scene + "/Enter" },
			new string[] { scene == "zousyositu" ? "zousyosituOpening" : "nakaniwaVisited", string.Empty }, new int[] { 0, 0 });
		GameObject eventObjects = new GameObject("EventObjects", typeof(EventObjects));
		Transform eo = eventObjects.transform;
		cs.eventObjects = eventObjects;

		GameObject playerObject = Obj("Player", eo, start.x, start.y, typeof(MyCharacterController), typeof(Animator), typeof(SpriteRenderer), typeof(BoxCollider2D));
		playerObject.GetComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
		MyCharacterController player = playerObject.GetComponent<MyCharacterController>();
		player.isPlayer = true;
		// The player starts without control, so "show" reports "no control" at first.
		player.isControl = false;
		player.sprits = Sprites();
		// Enum.Parse is called without ignoreCase, so dir must match a DirState member exactly,
		// such as "Top".
		player.dirState = (MyCharacterController.DirState)Enum.Parse(typeof(MyCharacterController.DirState), dir);
		// The player's side triggers are LeftCollider to BottomCollider, wired in array order.
		WallCollider[] walls = Sides<WallCollider>(playerObject.transform, "Collider");
		player.leftCollider = walls[0];
		player.rightCollider = walls[1];
		player.topCollider = walls[2];
		player.bottomCollider = walls[3];
		cs.player = player;

		GameObject owl = Obj("OwlHead", eo, enemyStart.x, enemyStart.y, typeof(MyCharacterController), typeof(AILerp), typeof(Animator), typeof(SpriteRenderer));
		MyCharacterController enemy = owl.GetComponent<MyCharacterController>();
		enemy.isEnemy = true;
		enemy.sprits = Sprites();
		// The owl starts inactive, so it is neither listed nor found by name.
		owl.SetActive(false);

		// The top and bottom walls are at y ±3.5 and 9.5 wide, the left and right at x ±4.5 and
		// 7.5 tall. Together they box in cells x -4 to 4 and y -3 to 3.
		Box("WallTop", eo, 0, 3.5f, 9.5f, 0.5f, false);
		Box("WallBottom", eo, 0, -3.5f, 9.5f, 0.5f, false);
		Box("WallLeft", eo, -4.5f, 0, 0.5f, 7.5f, false);
		Box("WallRight", eo, 4.5f, 0, 0.5f, 7.5f, false);

		// Result hangs under EventObjects, a plain transform, so its (540, 1500) is measured from
		// that root.
		Label("Result", eo, 540, 1500, 800, 300, string.Empty).gameObject.SetActive(false);

		// Camera with the film colour and the light.
		GameObject cam = Obj("Main Camera", null, 0, 0, typeof(Camera), typeof(PlayerChaser), typeof(Animation));
		// The camera starts over the player at z -10, in front of the z 0 scene. Its PlayerChaser
		// gets the player.
		cam.transform.localPosition = new Vector3(start.x, start.y, -10f);
		cam.GetComponent<PlayerChaser>().player = player;
		// Film starts as transparent black.
		Obj("Film", cam.transform, 0, 0, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().color = new Color(0f, 0f, 0f, 0f);
		Obj("Light", cam.transform, 0, 0, typeof(Light));

		GameObject ui = UI("UI", null, 540, 960, 1080, 1920);
		Transform uit = ui.transform;

		// Menu and its panels.
		GameObject menuObject = UI("Menu", uit, 0, 0, 0, 0, typeof(Menu), typeof(SaveManager));
		Menu menu = menuObject.GetComponent<Menu>();
		// Menu and SaveManager share one object and are linked here.
		menu.saveManager = menuObject.GetComponent<SaveManager>();
		player.menu = menu;

		// The control panel.
		GameObject control = UI("ControlPanel", uit, 0, 0, 0, 0);
		GameObject cross = UI("CrossKey", control.transform, -320, -700, 330, 330);
		string[] keys = { "Left", "Right", "Top", "Bottom" };
		GameObject[] keyObjects = new GameObject[4];
		for (int i = 0; i < 4; i++) {
			// Each key sits 110 from the CrossKey centre: Left (-110, 0), Right (110, 0), Top (0,
			// 110), Bottom (0, -110). Their AndroidButton_UI is what Commands.Held looks for.
			keyObjects[i] = UI(keys[i], cross.transform, i == 0 ? -110 : i == 1 ? 110 : 0, i == 2 ? 110 : i == 3 ? -110 : 0, 110, 110, typeof(Image), typeof(AndroidButton_UI));
		}
		player.leftKey = keyObjects[0];
		player.rightKey = keyObjects[1];
		player.topKey = keyObjects[2];
		player.bottomKey = keyObjects[3];
		// Check is called with an empty string.
		Button("Check", control.transform, 360, -700, 200, 200, () => player.Check(string.Empty), "调查");
		// Run and Walk share one spot. Run starts inactive, so Walk is the one found by name at
		// first.
		player.runButton = Button("Run", control.transform, 360, -480, 200, 200, () => player.SwitchRun(true), "跑");
		player.walkButton = Button("Walk", control.transform, 360, -480, 200, 200, () => player.SwitchRun(false), "走");
		player.runButton.SetActive(false);
		Button("MenuOpen", control.transform, 420, 840, 150, 150, menu.Open, "菜单");
		// The same control panel goes to the menu and to the cut scene.
		menu.controlPanel = control;
		cs.controller = control;

		GameObject menuPanel = UI("MenuPanel", menuObject.transform, 0, -1610, 1000, 1400, typeof(Image));
		Transform mp = menuPanel.transform;
		menu.menuPanel = menuPanel;
		GameObject top = UI("MenuTopPanel", mp, 0, 0, 1000, 1400);
		Button("ItemFrame", top.transform, 0, 400, 600, 150, menu.OpenItem, string.Empty);
		Button("SaveFrame", top.transform, 0, 150, 600, 150, menu.OpenSave, string.Empty);
		Button("ExitGame", top.transform, 0, -100, 600, 150, menu.TitleConfirm, string.Empty);
		Button("Close", top.transform, 0, -450, 600, 150, menu.Close, "关闭");
		menu.menuTopPanel = top;

		GameObject items = UI("ItemPanel", mp, 0, 0, 1000, 1400);
		menu.itemPanelText = Label("Text", UI("ItemsTitle", items.transform, 0, 600, 800, 120).transform, 0, 0, 800, 120, string.Empty);
		menu.itemScrollViewContent = UI("ItemScrollViewContent", items.transform, 0, 0, 900, 1000);
		Button("ItemBack", items.transform, 0, -600, 400, 120, menu.CloseItem, string.Empty);
		items.SetActive(false);
		menu.itemPanel = items;

		GameObject detail = UI("ItemDetailPanel", mp, 0, 0, 1000, 1400);
		menu.itemDetailName = Label("Text", UI("ItemName", detail.transform, 0, 550, 800, 120).transform, 0, 0, 800, 120, string.Empty);
		menu.itemDetailDescription = Label("ItemDescription", detail.transform, 0, 200, 800, 500, string.Empty);
		Button("ItemCombination", detail.transform, -250, -300, 400, 150, menu.OpenItemCombination, string.Empty);
		Button("ItemUse", detail.transform, 250, -300, 400, 150, null, string.Empty);
		Button("ItemDetailBack", detail.transform, 0, -600, 400, 120, menu.CloseItemDetail, string.Empty);
		detail.SetActive(false);
		menu.itemDetailPanel = detail;

		GameObject save = UI("SavePanel", mp, 0, 0, 1000, 1400);
		// Slots 1 to 5 sit at y = 620 - 210 * i, from 410 down to -430. slot is declared inside
		// the loop so each listener captures its own number string.
		for (int i = 1; i <= 5; i++) {
			string slot = i.ToString();
			GameObject data = UI("Data" + slot, save.transform, 0, 620 - 210 * i, 900, 190, typeof(Image), typeof(Button));
			data.GetComponent<Button>().onClick.AddListener(() => menu.SaveConfirm(slot));
			GameObject frame = UI("Frame", data.transform, 0, 0, 900, 190);
			Label("Number", frame.transform, -330, 40, 200, 80, string.Empty);
			Label("Time", frame.transform, 200, 40, 400, 80, string.Empty);
			Label("Name", frame.transform, -330, -40, 200, 80, string.Empty);
			Label("Date", frame.transform, 200, -40, 400, 80, string.Empty);
		}
		Button("SaveBack", save.transform, 0, -620, 400, 120, menu.CloseSave, string.Empty);
		save.SetActive(false);
		menu.savePanel = save;

		// Panel gives each confirm panel a hidden Frame/Text, and the panel starts inactive.
		GameObject confirm = Panel("SaveConfirmPanel", mp, 900, 900);
		menu.saveDataNumber = Label("DataNumber", confirm.transform, 0, 350, 600, 100, string.Empty);
		Button("YesButton", confirm.transform, -200, -250, 300, 150, menu.SaveConfirmYes, string.Empty);
		Button("NoButton", confirm.transform, 200, -250, 300, 150, menu.SaveConfirmNo, string.Empty);
		menu.saveConfirmPanel = confirm;
		GameObject success = Panel("SaveSuccessPanel", mp, 900, 900);
		Button("OK", success.transform, 0, -250, 300, 150, menu.SaveSuccessOK, "OK");
		menu.saveSuccessPanel = success;
		GameObject exit = Panel("ExitPanel", mp, 900, 900);
		Button("YesButton", exit.transform, -200, -250, 300, 150, menu.TitleYes, string.Empty);
		Button("NoButton", exit.transform, 200, -250, 300, 150, menu.TitleNo, string.Empty);
		menu.exitPanel = exit;
		menuPanel.SetActive(false);

		// Windows must run before menu.eventText is read, because Windows is what sets
		// cs.eventText.
		Windows(cs, ui);
		menu.eventText = cs.eventText;

		// Game over and hiding cover the screen.
		GameObject gameOver = UI("GameOverPanel", uit, 0, 0, 1080, 1920, typeof(Image), typeof(FadeImageManagerAttach));
		// The game-over cover starts transparent black, with both its buttons hidden and the panel
		// inactive.
		gameOver.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
		Button("Tweet", gameOver.transform, -250, -500, 400, 150, menu.Tweet, string.Empty).SetActive(false);
		Button("GotoTitle", gameOver.transform, 250, -500, 400, 150, menu.TitleYes, string.Empty).SetActive(false);
		gameOver.SetActive(false);
		menu.gameOverPanel = gameOver;
		GameObject hide = UI("HidePanel", uit, 0, 0, 1080, 1920, typeof(Image), typeof(FadeImageManagerAttach));
		// The hide cover is opaque black, and its HideExit button calls player.HideExit.
		hide.GetComponent<Image>().color = Color.black;
		Button("HideExit", hide.transform, 0, -600, 400, 150, player.HideExit, string.Empty);
		hide.SetActive(false);
		menu.hidePanel = hide;

		// EndTweet hangs under EventObjects and starts hidden.
		Button("EndTweet", eo, 540, 1200, 400, 120, menu.EndTweet, string.Empty).SetActive(false);
		new GameObject("AdMobManager", typeof(AdMobManager));
		return new RoomParts { cutScene = cs, eventObjects = eo };
	}
}

/// <summary>
/// An inspector "Event Trigger" entry for Pointer Down: calls its listeners when the pointer goes
/// down on this object.
/// </summary>
public class PointerDownTrigger : MonoBehaviour, IPointerDownHandler
{
	/// <summary>
	/// Initialised at declaration so Scenes can call AddListener right after AddComponent.
	/// </summary>
	public UnityEvent onPointerDown = new UnityEvent();

	public void OnPointerDown(PointerEventData eventData)
	{
		// Listeners get no arguments, and eventData is not passed on.
		onPointerDown.Invoke();
	}
}
