/*
 * Builds the whole game scene in code: cameras, the UI root and its panels, the hero with weapons,
 * skins and hats, the show room, the Smash object wired to all of them, the room templates and
 * level, the ad plugins and a few test objects, then calls Engine.Load. Find looks objects up by
 * name or path, and the Make, Add, Button, Asset and Effect helpers create children, clickable
 * NGUI elements and asset objects. Build resets the engine first and starts AdServerStandIn, whose
 * returned address AdServerPM is given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Velvovex;

/// <summary>
/// The game's scene, built as a level designer wires it in the editor. Placeholders are named after
/// the fields that hold them.
/// </summary>
public static class Scene {
	// Active objects first, so "Chair" is the one in a room on screen; "A/B/C" walks down from A.
	public static GameObject Find(string name) {
		// Each later segment is looked up among the direct children of the one before; a missing
		// step gives null.
		string[] path = name.Split('/');
		// Only the first segment prefers active objects; the children below it are found whether
		// active or not.
		GameObject go = Engine.Objects.FirstOrDefault(g => g.name == path[0] && g.activeInHierarchy)
			?? Engine.Objects.FirstOrDefault(g => g.name == path[0]);
		for (int i = 1; i < path.Length && go != null; i++) {
			Transform t = go.transform.Find(path[i]);
			go = t ? t.gameObject : null;
		}
		return go;
	}

	static GameObject Make(string name, GameObject parent) {
		GameObject go = new GameObject(name);
		// With worldPositionStays false the new child keeps identity local values, so it sits at
		// the parent's origin and takes on its scale.
		if (parent) go.transform.SetParent(parent.transform, false);
		return go;
	}

	static T Add<T>(string name, GameObject parent) where T : Component {
		return Make(name, parent).AddComponent<T>();
	}

	static GameObject Asset(string name, params Type[] types) {
		GameObject go = new GameObject(name, types);
		Engine.MakeAsset(go);
		return go;
	}

	static GameObject Effect(string name) {
		GameObject go = new GameObject(name);
		go.AddComponent<ParticleSystem>().duration = 1f;
		go.AddComponent<AutoDestructorEffects>().OnlyDeactivate = true;
		Engine.MakeAsset(go);
		return go;
	}

	static T Button<T>(string name, GameObject parent) where T : Component {
		GameObject go = Make(name, parent);
		// The BoxCollider makes the object touchable; Program refuses OnClick and OnPress to an
		// object whose collider is disabled.
		go.AddComponent<BoxCollider>();
		return go.AddComponent<T>();
	}

	public static void Build(string dataFolder) {
		// The data folder is set before Engine.Reset and everything below that may read it.
		Application.persistentDataPath = dataFolder;
		Engine.Reset();
		// The address returned here is the one AdServerPM gets further down.
		string adServer = AdServerStandIn.Start();

		// Cameras: the game camera follows the hero; the NGUI camera draws and drives the UI.
		GameObject camGo = Make("camera", null);
		Camera cam = camGo.AddComponent<Camera>();
		ThirdPersonCamera tpcam = camGo.AddComponent<ThirdPersonCamera>();
		AudioListener listener = camGo.AddComponent<AudioListener>();

		// NGUI's root scales pixels to 2 / screen height; its orthographic camera sits far enough back
		// that a perspective one would see the same.
		GameObject uiRoot = Make("UI Root", null);
		// 720 UI pixels span two world units, the height seen by an orthographic size of 1: a
		// widget 360 pixels up sits at the view's top edge.
		uiRoot.transform.localScale = Vector3.one * (2f / 720);
		GameObject nguiGo = Make("NGUIcamera", uiRoot);
		// -623.5 × 2/720 ≈ -1.732 world units; at that distance a 60° field of view spans a height
		// of 2, the same as orthographicSize 1.
		nguiGo.transform.localPosition = new Vector3(0, 0, -623.5f);
		Camera nguiCam = nguiGo.AddComponent<Camera>();
		nguiCam.orthographic = true;
		nguiCam.orthographicSize = 1;
		UICamera uiCamera = nguiGo.AddComponent<UICamera>();

		// The hero: the root collider for bonuses, the first child's collider for coins (sized by the
		// magnet), the weapon mount and the store, skins and hats.
		GameObject hero = Make("Obama", null);
		// Kinematic, so physics never moves the hero; only scripts such as ThirdPersonController
		// do.
		hero.AddComponent<Rigidbody>().isKinematic = true;
		hero.AddComponent<CapsuleCollider>();
		Animator animator = hero.AddComponent<Animator>();
		Obama obama = hero.AddComponent<Obama>();
		ThirdPersonController tpc = hero.AddComponent<ThirdPersonController>();
		obama.TPC = tpcam;
		obama.camera = camGo.transform;
		// A trigger, so coins are detected without blocking the hero.
		Add<CapsuleCollider>("CoinCollider", hero).isTrigger = true;
		GameObject rootWeapone = Make("rootWeapone", hero);
		rootWeapone.transform.localPosition = new Vector3(0.3f, 1f, 0.3f);
		GameObject storeWeapones = Make("storeWeapones", hero);
		GameObject skins = Make("Skins", hero);
		GameObject hats = Make("Hats", hero);
		Make("Shadow", hero).AddComponent<LockPosition>().offset = 0.5f;
		// Nine weapons, nine skins and ten hats; the show room and shop arrays below use the same
		// counts and names.
		GameObject[] heroWeapons = new GameObject[9], heroSkins = new GameObject[9], heroHats = new GameObject[10];
		for (int i = 0; i < 9; i++) {
			// Only the first weapon is mounted and active; the others wait inactive under
			// storeWeapones.
			heroWeapons[i] = Make("Weapone Item " + (i + 1), i == 0 ? rootWeapone : storeWeapones);
			heroWeapons[i].AddComponent<BoxCollider>().isTrigger = true;
			// dps rises by 25 per item: item 1 has 50, item 9 has 50 + 25 × 8 = 250.
			heroWeapons[i].AddComponent<Weapone>().dps = 50 + 25 * i;
			heroWeapons[i].SetActive(i == 0);
			heroSkins[i] = Make("Skin Item " + (i + 1), skins);
		}
		for (int i = 0; i < 10; i++) heroHats[i] = Make("Hat Item " + (i + 1), hats);

		// The menu background with the show room.
		GameObject mainScene = Make("MainScene", null);
		GameObject showRoom = Make("ShowRoom", mainScene);
		Animator showRoomAnimator = showRoom.AddComponent<Animator>();
		GameObject[] srWeapons = new GameObject[9], srSkins = new GameObject[9], srHats = new GameObject[10];
		// These share names with the hero's items, so Find returns the first active match; a path
		// such as "Obama/Skins/Skin Item 1" picks the hero's one for sure.
		for (int i = 0; i < 9; i++) srWeapons[i] = Make("Weapone Item " + (i + 1), showRoom);
		for (int i = 0; i < 9; i++) srSkins[i] = Make("Skin Item " + (i + 1), showRoom);
		for (int i = 0; i < 10; i++) srHats[i] = Make("Hat Item " + (i + 1), showRoom);

		// Smash with its sounds.
		GameObject smashGo = Make("Smash", null);
		Smash smash = smashGo.AddComponent<Smash>();
		smash.camera = cam;
		smash.NGUIcamera = uiCamera;
		smash.Obama = hero;
		smash._obama = hero.transform;
		smash.animator = animator;
		smash.rootWeapone = rootWeapone;
		smash.storeWeapones = storeWeapones;
		smash.LocalAudio = listener;
		smash.MainScene = mainScene;
		smash.ShowRoomanimator = showRoomAnimator;
		smash.ShowRoomWeapons = srWeapons;
		smash.ShowRoomSkins = srSkins;
		smash.ShowRoomHats = srHats;
		smash.Bubbles = new List<GameObject>();
		// Music and sounds play on two separate AudioSources, children of the Smash object.
		smash.MusicSource = Add<AudioSource>("MusicSource", smashGo);
		smash.SoundSource = Add<AudioSource>("SoundSource", smashGo);
		// The clips are empty objects told apart only by name, which Show prints for an
		// AudioSource.
		smash.MusicMenu = new[] { new AudioClip { name = "MusicMenu" } };
		smash.MusicInGame = new[] { new AudioClip { name = "MusicInGame1" }, new AudioClip { name = "MusicInGame2" } };
		smash.MusicResults = new[] { new AudioClip { name = "MusicResults" } };
		smash.SoundStart = new AudioClip { name = "SoundStart" };
		smash.SoundExplode = new AudioClip { name = "SoundExplode" };
		smash.SoundHit = new[] { new AudioClip { name = "SoundHit" } };
		smash.SoundPickUp = new AudioClip { name = "SoundPickUp" };
		smash.SoundFreeze = new AudioClip { name = "SoundFreeze" };
		smash.EffectPrefabCrushFurniture = Effect("EffectPrefabCrushFurniture");
		smash.EffectPrefabCrushElectronic = Effect("EffectPrefabCrushElectronic");
		smash.EffectPrefabExplosion = Effect("EffectPrefabExplosion");
		smash.EffectPrefabAuraDemolition = Effect("EffectPrefabAuraDemolition");
		smash.EffectPrefabFreezeTime = Effect("EffectPrefabFreezeTime");
		smash.EffectPrefabCoolerPickUp = Effect("EffectPrefabCoolerPickUp");
		smash.EffectPrefabSpeedBonus = Effect("EffectPrefabSpeedBonus");
		smash.EffectPrefabObsession = Effect("EffectPrefabObsession");
		smash.EffectPrefabWallDestroy = Effect("EffectPrefabWallDestroy");
		smash.EffectPrefabHitWood = Effect("EffectPrefabHitWood");
		// The score bubble starts fully transparent and tweens from white to clear.
		GameObject bubble = new GameObject("bubbleScore");
		bubble.AddComponent<UILabel>().color = Color.clear;
		TweenColor bubbleTween = bubble.AddComponent<TweenColor>();
		bubbleTween.from = Color.white;
		bubbleTween.to = Color.clear;
		Engine.MakeAsset(bubble);
		smash.bubbleScore = bubble;

		// The UI: panels in the order they stack, menu first.
		GameObject general = Make("GeneralPanel", uiRoot);
		smash.GeneralPanel = general;
		smash.GeneralMoneyLabel = Add<UILabel>("GeneralMoneyLabel", general);
		smash.GeneralScoreLabel = Add<UILabel>("GeneralScoreLabel", general);
		smash.MagnitButton = Button<UISprite>("MagnitButton", general).gameObject;
		smash.DoublerButton = Button<UISprite>("DoublerButton", general).gameObject;
		UIToggle mute = Button<UIToggle>("MuteToggle", general);
		// The toggle starts set, and GUI_Mute is called through onChange when its value changes.
		mute.value = true;
		mute.onChange.Add(smash.GUI_Mute);
		Button<UISprite>("Play Button", general);
		Button<UISprite>("Shop Button", general);
		Button<UISprite>("Top Button", general);
		Button<UISprite>("More Games Button", general);
		// The button is given the UITexture created beside it as its icon container; Show prints
		// that texture's size or "none".
		Button<AdServerUIHotLinkButton>("HotLinkButton", general).ApplicationIconContainer = Add<UITexture>("ApplicationIconContainer", general);

		GameObject ingame = Make("IngamePanel", uiRoot);
		smash.IngamePanel = ingame;
		smash.moneyLabel = Add<UILabel>("moneyLabel", ingame);
		smash.scoreLabel = Add<UILabel>("scoreLabel", ingame);
		smash.timerLabel = Add<UILabel>("timerLabel", ingame);
		smash.RoomNumberLabel = Add<UILabel>("RoomNumberLabel", ingame);
		smash.MultiplayerLabel = Add<UILabel>("MultiplayerLabel", ingame);
		smash.AddTimeLabel = Add<UILabel>("AddTimeLabel", ingame);
		TweenColor addTimeTween = smash.AddTimeLabel.gameObject.AddComponent<TweenColor>();
		addTimeTween.from = Color.clear;
		// The add-time tween starts disabled, so the label keeps its colour until the tween is
		// enabled.
		addTimeTween.enabled = false;
		smash.AddTimeTween = addTimeTween;
		smash.FPSLabel = Add<UILabel>("FPSLabel", ingame);
		smash.DebugInfoLabel = Add<UILabel>("DebugInfoLabel", ingame);
		smash.rootScores = Make("rootScores", ingame);
		UIToggle pause = Button<UIToggle>("pauseToggle", ingame);
		pause.value = true;
		pause.onChange.Add(smash.PauseOn);
		smash.pauseToggle = pause;
		// The joystick: a knob on its background sprite; the touch area lets a finger anywhere on the
		// left move it.
		GameObject joystick = Make("Joystick", ingame);
		// (-440, -160) in UI pixels places the joystick toward the lower left of a 720-high
		// screen.
		joystick.transform.localPosition = new Vector3(-440, -160, 0);
		UISprite joySprite = joystick.AddComponent<UISprite>();
		GameObject knob = Make("Joystick Knob", joystick);
		knob.AddComponent<BoxCollider>();
		MoveDragScript drag = knob.AddComponent<MoveDragScript>();
		drag.parentWidget = joySprite;
		drag.parentSprite = joySprite;
		// The knob drags through its own UIDragObject; its TPC is the hero's
		// ThirdPersonController, whose moveSpeed is used up every frame.
		drag._dragObj = knob.AddComponent<UIDragObject>();
		drag.TPC = tpc;
		drag.CharacterTarget = hero.transform;
		drag._camera = nguiCam;
		// The touch area is a separate clickable object on the in-game panel, handed to the
		// joystick as MJT.
		drag.MJT = Button<MoveJoyToTouch>("Touch Area", ingame);
		// "Smash1" is one of the Animator bools that Show prints.
		Button<tap>("Tap Button", ingame).condition = "Smash1";

		// The mode choice screen stands under both names: Escape closes it as LevelChoicePanel.
		GameObject choose = Make("ChoosePanel", uiRoot);
		smash.ChoosePanel = smash.LevelChoicePanel = choose;
		smash.ChoiceMoneyLabel = Add<UILabel>("ChoiceMoneyLabel", choose);
		string[] cards = { "Level Standard", "Level Haunted", "Level Permanent", "Level Munchkin" };
		for (int i = 0; i < 4; i++) {
			LevelChoice lc = Button<LevelChoice>(cards[i], choose);
			// Cards map to GameMode by index, 0 through 3; only the first card starts with
			// StateLevel set.
			lc.mode = (prm.GameMode)i;
			lc.StateLevel = i == 0;
			lc.LevelTittleLabel = Add<UILabel>("Label Tittle", lc.gameObject);
			lc.ButtonLabel = Add<UILabel>("Level Button Label", lc.gameObject);
			lc.LockLevelGO = Add<UISprite>("Lock Sprite", lc.gameObject).gameObject;
			lc.CostLevelLabel = Add<UILabel>("Cost Label", lc.LockLevelGO);
			lc.StateLevelSprite = Add<UISprite>("Sprite Level State", lc.gameObject);
		}
		Button<UISprite>("Choose Back Button", choose);

		GameObject pausePanel = Make("PausePanel", uiRoot);
		smash.PausePanel = pausePanel;
		Button<UISprite>("Resume Button", pausePanel);
		Button<UISprite>("Pause Menu Button", pausePanel);

		// The shop: money, background, five sections with their views, items, scroll and buy buttons.
		GameObject shop = Make("ShopPanel", uiRoot);
		smash.ShopPanel = shop;
		smash.MoneyShopLabel = Add<UILabel>("MoneyShopLabel", shop);
		smash.BGShop = Add<UISprite>("BGShop", shop);
		smash.BGShop.localSize = new Vector2(900, 400);
		string[] sections = { "1 - Weapon", "2 - Upgrades", "3 - Skins", "4 - Hats", "5 - Coins" };
		UIPanel[] views = new UIPanel[5];
		for (int i = 0; i < 5; i++) {
			// Only the weapon section starts selected.
			Button<UIToggle>("Shop Section " + sections[i], shop).value = i == 0;
			views[i] = Add<UIPanel>("Shop View " + sections[i], shop);
			views[i].gameObject.AddComponent<SpringPanel>();
		}
		// The lookup uses the name built in the loop ("Shop Section " + "5 - Coins"), so the two
		// must stay in step.
		smash.CoinToggle = shop.transform.Find("Shop Section 5 - Coins").GetComponent<UIToggle>();
		smash.shopViews = views;
		// Each shop entry is a clickable object whose name and code equal the hero item it
		// attaches, such as "Weapone Item 3".
		ShopItem ShopItem(string code, GameObject view, GameObject attach) {
			ShopItem si = Button<ShopItem>(code, view);
			si.codeItem = code;
			si.Attach = attach;
			return si;
		}
		smash.shopWeapon = heroWeapons.Select(w => ShopItem(w.name, views[0].gameObject, w)).ToArray();
		smash.shopSkin = heroSkins.Select(s => ShopItem(s.name, views[2].gameObject, s)).ToArray();
		smash.shopHat = heroHats.Select(h => ShopItem(h.name, views[3].gameObject, h)).ToArray();
		foreach (string coins in new[] { "Coins 1k", "Coins 20k", "Coins 50k" }) Button<UISprite>(coins, views[4].gameObject);
		Scrolling left = Button<Scrolling>("Scroll Left", shop), right = Button<Scrolling>("Scroll Right", shop);
		// Both scroll buttons move only the weapon view's SpringPanel, with strengths +300 and
		// -300 and borders (-2400, -366).
		left.springpanel = right.springpanel = views[0].GetComponent<SpringPanel>();
		left.strength = 300;
		right.strength = -300;
		left.borders = right.borders = new Vector2(-2400, -366);
		Button<UISprite>("Buy Button", shop);
		Button<UISprite>("Shop Close Button", shop);

		GameObject noMoney = Make("PanelNoMoney", uiRoot);
		smash.PanelNoMoney = noMoney;
		Button<UISprite>("Go To Shop Button", noMoney);
		Button<UISprite>("No Money Close Button", noMoney);

		GameObject results = Make("ResultsPanel", uiRoot);
		smash.ResultsPanel = results;
		smash.MoneyResultsLabel = Add<UILabel>("MoneyResultsLabel", results);
		smash.ScoreResultsLabel = Add<UILabel>("ScoreResultsLabel", results);
		smash.NewRecordResults = Add<UISprite>("NewRecordResults", results);
		smash.newRecord = Add<UILabel>("newRecord", results);
		foreach (string b in new[] { "Replay Button", "Results Menu Button", "Share Button", "Results Top Button" }) Button<UISprite>(b, results);

		GameObject sharing = Make("SharingPanel", uiRoot);
		smash.SharingPanel = sharing;
		smash.SharingTitleLabel = Add<UILabel>("SharingTitleLabel", sharing);
		smash.SharingDescLabel = Add<UILabel>("SharingDescLabel", sharing);
		smash.SharingOKButton = Button<UISprite>("SharingOKButton", sharing).gameObject;

		GameObject freeze = Make("FreezeTC", uiRoot);
		freeze.AddComponent<UISprite>().color = Color.clear;
		// The freeze overlay starts clear with its tween disabled; the tween's target is a
		// half-transparent light blue.
		smash.FreezeTC = freeze.AddComponent<TweenColor>();
		smash.FreezeTC.from = Color.clear;
		smash.FreezeTC.to = new Color(0.5f, 0.8f, 1f, 0.5f);
		smash.FreezeTC.enabled = false;
		smash.FadeSprite = Add<UISprite>("FadeSprite", uiRoot);

		// Every panel but GeneralPanel starts inactive; Find still reaches their children, but
		// OnClick and OnPress sent to them are refused until the panel is shown.
		foreach (GameObject p in new[] { ingame, choose, pausePanel, shop, noMoney, results, sharing }) p.SetActive(false);

		// The rooms: inactive "prefabs" in the scene that GeneratorLocation chains door to door.
		GameObject locGo = Make("GeneratorLocation", null);
		GeneratorLocation loc = locGo.AddComponent<GeneratorLocation>();
		loc.sourceRooms = new List<Room>();
		loc.currentLevel = new List<Room>();
		loc.Coins = new List<GameObject>();
		loc.CoinPrefab = Asset("Coin", typeof(Rigidbody), typeof(SphereCollider));
		smash.loc = loc;
		GameObject[] bonusModels = {
			Asset("ModelBonusPowerUp"), Asset("ModelBonusSpeedUp"), Asset("ModelBonusTimeFreeze"), Asset("ModelBonusDisco")
		};
		// Short names for the four door sides, in the same order as the walls built below.
		Room.DoorPos F = Room.DoorPos.front, R = Room.DoorPos.right, B = Room.DoorPos.back, L = Room.DoorPos.left;
		// Each room is built inactive and returned; the rooms reach the game through the Level
		// below.
		Room MakeRoom(string name, Vector2 size, Room.DoorPos enter, Room.DoorPos exit, float exitX) {
			GameObject go = Make(name, locGo);
			Room room = go.AddComponent<Room>();
			room.RoomSquare = size;
			room.EnterDoor = enter;
			room.ExitDoor = exit;
			GameObject quad = Make("Quad", go);
			quad.transform.localRotation = Quaternion.Euler(90, 0, 0);
			quad.AddComponent<BoxCollider>().size = new Vector3(1, 1, 0.1f);
			room.Floor = quad.transform;
			string[] names = { "Front Wall", "Right Wall", "Back Wall", "Left Wall" };
			Room.DoorPos[] sides = { F, R, B, L };
			Wall[] walls = new Wall[4];
			for (int i = 0; i < 4; i++) {
				GameObject w = Make(names[i], go);
				// Walls turn 90° apiece: front 0, right 90, back 180, left 270.
				w.transform.localRotation = Quaternion.Euler(0, 90 * i, 0);
				Wall wall = walls[i] = w.AddComponent<Wall>();
				// Front and back walls span the width (size.x), the side walls the depth (size.y):
				// a 10 x 8 hall has walls of 10, 8, 10, 8.
				wall.length = i % 2 == 0 ? size.x : size.y;
				wall.Solid = Make("Solid Wall", w);
				Add<BoxCollider>("Solid Collider", wall.Solid);
				wall.Ruine = Make("Ruine Wall", w);
				Make("Ruine Left", wall.Ruine);
				Make("Ruine Right", wall.Ruine);
				// The ruined version starts hidden while the solid one shows.
				wall.Ruine.SetActive(false);
				GameObject d = Make("Door", w);
				// Only the exit side's door is shifted along its wall, by exitX: Room Office exits
				// right with its door 1 unit off centre.
				d.transform.localPosition = new Vector3(sides[i] == exit ? exitX : 0, 0, 0);
				d.AddComponent<BoxCollider>().size = new Vector3(1, 2, 0.6f);
				Door door = wall.door = d.AddComponent<Door>();
				// Every door, on all four walls, starts with doorstate true and health 100.
				door.doorstate = true;
				door.health = 100;
				door.parentWall = wall;
				door.parentRoom = room;
				door.bc = d.GetComponent<BoxCollider>();
				Add<MeshRenderer>("Door Mesh", d);
			}
			room.FrontWall = walls[0];
			room.RightWall = walls[1];
			room.BackWall = walls[2];
			room.LeftWall = walls[3];
			GameObject spl = Make("SPL", go);
			// The start point is 2 units in from the back edge and half a unit up: for a depth of
			// 8, z = -4 + 2 = -2.
			spl.transform.localPosition = new Vector3(0, 0.5f, -size.y * 0.5f + 2);
			room.StartPersonLocation = spl.transform;
			// Furniture of several kinds, one cooler and two fires (Room.OnEnable shows one cooler at
			// most and one or two fires).
			string[] stuffNames = { "Chair", "Table01", "Sofa01", "Cabinet01", "Cooler", "Fire", "Fire" };
			// goods and places pair with stuffNames by index, so the three arrays must keep the
			// same length and order.
			prm.Goods[] goods = { prm.Goods.chair, prm.Goods.table, prm.Goods.sofa, prm.Goods.cabinet, prm.Goods.cooler, prm.Goods.fire, prm.Goods.fire };
			Vector3[] places = { new Vector3(-2, 0.5f, 1), new Vector3(2, 0.5f, 1), new Vector3(-2, 0.5f, 3), new Vector3(2, 0.5f, -2), new Vector3(-3, 0.5f, -2), new Vector3(3, 0.5f, 3), new Vector3(-3, 0.5f, 3) };
			for (int i = 0; i < stuffNames.Length; i++) {
				GameObject s = Make(stuffNames[i], go);
				s.transform.localPosition = places[i];
				s.AddComponent<BoxCollider>();
				Rigidbody rig = s.AddComponent<Rigidbody>();
				Stuff stuff = s.AddComponent<Stuff>();
				stuff.rig = rig;
				stuff.typeStuff = goods[i];
				GameObject shiny = Make("Shiny", s);
				shiny.tag = "ShinyItem";
				// Each piece's Shiny child is tagged ShinyItem and starts hidden.
				shiny.SetActive(false);
			}
			GameObject bonusGo = Make("Bonus", go);
			bonusGo.transform.localPosition = new Vector3(0, 0.5f, 2);
			bonusGo.AddComponent<BoxCollider>().isTrigger = true;
			Bonuses bonus = bonusGo.AddComponent<Bonuses>();
			// The type is random; every room's bonus shares the four model assets made once above.
			bonus.typeBonus = prm.Bonus.random;
			bonus.ModelBonusPowerUp = bonusModels[0];
			bonus.ModelBonusSpeedUp = bonusModels[1];
			bonus.ModelBonusTimeFreeze = bonusModels[2];
			bonus.ModelBonusDisco = bonusModels[3];
			Make("Bonus Model", bonusGo);
			go.SetActive(false);
			return room;
		}
		// Each room's enter and exit sides differ: the hall enters at the back and exits at the
		// front.
		List<Room> rooms = new List<Room> {
			MakeRoom("Room Hall", new Vector2(10, 8), B, F, 0),
			MakeRoom("Room Office", new Vector2(8, 8), B, R, 1),
			MakeRoom("Room Corridor", new Vector2(12, 6), L, F, 0),
			MakeRoom("Room Boss", new Vector2(10, 10), R, L, -1),
		};
		GameObject levelGo = Make("Level", locGo);
		levelGo.AddComponent<Level>().rooms = rooms;
		// Level holds the same Room list, in this order; its object starts inactive.
		levelGo.SetActive(false);

		// The ad plugins and the small test parts.
		GameObject pmGo = Make("PluginsManager", null);
		PluginsManager pm = pmGo.AddComponent<PluginsManager>();
		// Plugins get events in list order, so AdServer starts before the ad SDK plugins on each
		// PM_START.
		pm.plugins = new List<IEventListener> {
			new AdServerPM { ServerAddress = adServer, ApplicationCode = 1 },
			new AdMobPM { AndroidUnitID = "test-unit", ShowInterstitialOnStart = true },
			new ChartboostPM { AppID = "test-app", AppSignature = "test-signature" },
			new AdBuddizPM(),
		};
		GameObject testGo = Make("testspeed", null);
		testGo.AddComponent<testspeed>().type = testspeed.LoopType.for_loop;
		testGo.AddComponent<testste>();
		testGo.AddComponent<Receiver>();

		// Engine.Load runs last, once every object and reference above exists.
		Engine.Load();
	}
}
