/*
 * Runs the game's one scene controller: menus, the timed smashing round, bonuses, the shop, pooled
 * visual feedback, and the billing, leaderboard, sharing and ad services. Start sets up labels,
 * equipped items and services; PlayGame or ReplayGame begin a round. During a round, Update counts
 * TimeToEnd down, ticks the bonus timers held in static members of prm, and calls ShowResults when
 * time runs out. Alongside it, the TimeOn coroutine tracks which room the character stands in and
 * refreshes the multiplier. Pausing is driven by pauseToggle and Time.timeScale, and screen
 * changes run through fade coroutines that step by RealTime so they keep moving at timeScale 0.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Prime31;
using UnityEngine;

/// <summary>
/// Scene-wide controller reached through Smash.Instance, as _ShowAddTime does.
/// </summary>
public class Smash : Singleton<Smash> {
	public UICamera NGUIcamera;
	public Camera camera;
	public GameObject Obama;
	/// <summary>
	/// _obama is the Transform that is spun during disco and given _SetView. Obama is the
	/// GameObject that is moved to start positions and raycast from.
	/// </summary>
	public Transform _obama;
	public GameObject rootWeapone;
	public GameObject storeWeapones;
	public ShopItem[] shopWeapon;
	public ShopItem[] shopSkin;
	public ShopItem[] shopHat;
	public Weapone currentWeapone;
	public Animator animator;
	[HideInInspector]
	public GeneratorLocation loc;
	/// <summary>
	/// money and score belong to the current round only. ShowResults and the exit from pause bank
	/// money into prm's total and zero both.
	/// </summary>
	public int money;
	public int score;
	public UISprite FadeSprite;
	[HideInInspector]
	public GameObject GeneralPanel;
	[HideInInspector]
	public UILabel GeneralMoneyLabel;
	[HideInInspector]
	public UILabel GeneralScoreLabel;
	[HideInInspector]
	public GameObject MagnitButton;
	[HideInInspector]
	public GameObject DoublerButton;
	[HideInInspector]
	public GameObject MainScene;
	[HideInInspector]
	public GameObject IngamePanel;
	[HideInInspector]
	public UILabel moneyLabel;
	[HideInInspector]
	public UILabel scoreLabel;
	[HideInInspector]
	public UILabel timerLabel;
	[HideInInspector]
	public UILabel RoomNumberLabel;
	[HideInInspector]
	public UILabel MultiplayerLabel;
	[HideInInspector]
	public UILabel AddTimeLabel;
	[HideInInspector]
	public UITweener AddTimeTween;
	[HideInInspector]
	public UILabel FPSLabel;
	public UILabel DebugInfoLabel;
	[HideInInspector]
	public GameObject rootScores;
	[HideInInspector]
	public GameObject bubbleScore;
	/// <summary>
	/// Pool of floating text labels shared by ShowDamageBubble and ShowScoreBubble. It grows by one
	/// whenever every label in it is still visible.
	/// </summary>
	[HideInInspector]
	public List<GameObject> Bubbles;
	[HideInInspector]
	public GameObject LevelChoicePanel;
	[HideInInspector]
	public UILabel ChoiceMoneyLabel;
	[HideInInspector]
	public GameObject PausePanel;
	[HideInInspector]
	public GameObject ShopPanel;
	[HideInInspector]
	public UILabel MoneyShopLabel;
	[HideInInspector]
	public UIToggle pauseToggle;
	[HideInInspector]
	public UIToggle CoinToggle;
	[HideInInspector]
	public GameObject PanelNoMoney;
	[HideInInspector]
	public GameObject ResultsPanel;
	[HideInInspector]
	public UILabel MoneyResultsLabel;
	[HideInInspector]
	public UILabel ScoreResultsLabel;
	[HideInInspector]
	public UISprite NewRecordResults;
	public UILabel newRecord;
	[HideInInspector]
	public GameObject ChoosePanel;
	[HideInInspector]
	public AudioListener LocalAudio;
	public TweenColor FreezeTC;
	public GameObject EffectPrefabCrushFurniture;
	public GameObject EffectPrefabCrushElectronic;
	public GameObject EffectPrefabExplosion;
	public GameObject EffectPrefabAuraDemolition;
	public GameObject EffectPrefabFreezeTime;
	public GameObject EffectPrefabCoolerPickUp;
	public GameObject EffectPrefabSpeedBonus;
	public GameObject EffectPrefabObsession;
	public GameObject EffectPrefabWallDestroy;
	public GameObject EffectPrefabHitWood;
	public Animator ShowRoomanimator;
	public GameObject[] ShowRoomWeapons;
	public GameObject[] ShowRoomSkins;
	public GameObject[] ShowRoomHats;
	[HideInInspector]
	public GameObject SharingPanel;
	[HideInInspector]
	public UILabel SharingTitleLabel;
	[HideInInspector]
	public UILabel SharingDescLabel;
	[HideInInspector]
	public GameObject SharingOKButton;
	[HideInInspector]
	public AudioSource MusicSource;
	public AudioClip[] MusicMenu;
	public AudioClip[] MusicInGame;
	public AudioClip[] MusicResults;
	public AudioSource SoundSource;
	public AudioClip SoundStart;
	public AudioClip SoundExplode;
	public AudioClip[] SoundHit;
	public AudioClip SoundPickUp;
	public AudioClip SoundFreeze;
	public UIPanel[] shopViews;
	[HideInInspector]
	public UISprite BGShop;
	/// <summary>
	/// Set while a share dialog is open, so completionHandler knows to bring SharingOKButton back.
	/// </summary>
	private bool sharingWindow;
	/// <summary>
	/// Colliders cached by the Disable* methods and re-enabled by the matching Enable* methods.
	/// </summary>
	private BoxCollider[] bcshop;
	private BoxCollider[] bcrslt;
	private BoxCollider[] bclvl;
	/// <summary>
	/// After the first Escape on the main menu shows the more-apps page, this makes the next Escape
	/// quit.
	/// </summary>
	private bool moreAppsOpened;
	/// <summary>
	/// Seconds left in the round. PlayGame resets it from TimeOnRound, Update lowers it, and
	/// ShowAddTime raises it.
	/// </summary>
	public float TimeToEnd = 10f;
	public float TimeOnRound = 60f;
	/// <summary>
	/// Becomes false once TimeToEnd reaches 0, which lets Update open the results.
	/// </summary>
	[HideInInspector]
	public bool TimerOn = true;
	/// <summary>
	/// Mirrors pauseToggle.value in PauseOn: true means the game runs at timeScale 1.
	/// </summary>
	[HideInInspector]
	public bool PauseOff = true;
	/// <summary>
	/// One shared pool for every effect prefab. GetEffect tells the types apart by the start of
	/// each instance's name; an Instantiate copy is named after its prefab with "(Clone)" appended.
	/// </summary>
	public List<GameObject> Effects = new List<GameObject>();
	public string key = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
	
	/// <summary>
	/// Hides every showroom weapon, skin and hat; the Check* methods turn the selected ones back
	/// on.
	/// </summary>
	public void UpdateShowRoom() {
		for(int i = 0; i < ShowRoomWeapons.Length; i++) {
			ShowRoomWeapons[i].SetActive(false);
		}
		
		for(int i = 0; i < ShowRoomSkins.Length; i++) {
			ShowRoomSkins[i].SetActive(false);
		}
		
		for(int i = 0; i < ShowRoomHats.Length; i++) {
			ShowRoomHats[i].SetActive(false);
		}
	}
	
	/// <summary>
	/// Started by name as a coroutine on this component. True fades the white FadeSprite out; false
	/// fades it in.
	/// </summary>
	public void Fade(bool showdisplay) {
		StartCoroutine("FadeCoroutine", showdisplay);
	}
	
	/// <summary>
	/// Alpha moves by RealTime.deltaTime each frame, so a full fade takes about one second of real
	/// time even at timeScale 0; at 60 FPS that is roughly 60 steps of about 0.017. The loop stops
	/// one step short of the end value, so the final assignment snaps to exactly clear or white.
	/// </summary>
	public IEnumerator FadeCoroutine(bool showdisplay) {
		if (showdisplay) {
			for (float i = 1; i >= 0; i -= RealTime.deltaTime) {
				FadeSprite.color = new Color(1, 1, 1, i);
				yield return new WaitForEndOfFrame();
			}
			FadeSprite.color = Color.clear;
			print("FadeSprite.color=Color.clear");
		} else {
			for (float i = 0; i <= 1; i += RealTime.deltaTime) {
				FadeSprite.color = new Color(1, 1, 1, i);
				yield return new WaitForEndOfFrame();
			}
			FadeSprite.color = Color.white;
		}
		yield break;
	}
	
	/// <summary>
	/// Fades the scene in from white and subscribes to the Play Games events. OnApplicationQuit
	/// removes the same handlers.
	/// </summary>
	private void OnEnable() {
		Fade(true);
		
		GPGManager.authenticationSucceededEvent += authenticationSucceededEvent;
		GPGManager.userSignedOutEvent += userSignedOutEvent;
		GPGManager.reloadDataForKeyFailedEvent += reloadDataForKeyFailedEvent;
		GPGManager.reloadDataForKeySucceededEvent += reloadDataForKeySucceededEvent;
		GPGManager.loadCloudDataForKeyFailedEvent += loadCloudDataForKeyFailedEvent;
		GPGManager.loadCloudDataForKeySucceededEvent += loadCloudDataForKeySucceededEvent;
		GPGManager.updateCloudDataForKeyFailedEvent += updateCloudDataForKeyFailedEvent;
		GPGManager.updateCloudDataForKeySucceededEvent += updateCloudDataForKeySucceededEvent;
		GPGManager.clearCloudDataForKeyFailedEvent += clearCloudDataForKeyFailedEvent;
		GPGManager.clearCloudDataForKeySucceededEvent += clearCloudDataForKeySucceededEvent;
		GPGManager.deleteCloudDataForKeyFailedEvent += deleteCloudDataForKeyFailedEvent;
		GPGManager.deleteCloudDataForKeySucceededEvent += deleteCloudDataForKeySucceededEvent;
		GPGManager.unlockAchievementFailedEvent += unlockAchievementFailedEvent;
		GPGManager.unlockAchievementSucceededEvent += unlockAchievementSucceededEvent;
		GPGManager.incrementAchievementFailedEvent += incrementAchievementFailedEvent;
		GPGManager.incrementAchievementSucceededEvent += incrementAchievementSucceededEvent;
		GPGManager.revealAchievementFailedEvent += revealAchievementFailedEvent;
		GPGManager.revealAchievementSucceededEvent += revealAchievementSucceededEvent;
		GPGManager.submitScoreFailedEvent += submitScoreFailedEvent;
		GPGManager.submitScoreSucceededEvent += submitScoreSucceededEvent;
		GPGManager.loadScoresFailedEvent += loadScoresFailedEvent;
		GPGManager.loadScoresSucceededEvent += loadScoresSucceededEvent;
	}
	
	#region >>>---> SHOW MATRIX
	private void ShowMatrix() {
		int[,] array = new int[,] { { 1, 1, -1, 0, 6 } };
		int[,] matrix = new int[array[0, 4], array[0, 4]];
		while (array[0, 0] < 2 * array[0, 4]) {
			matrix[array[0, 2] -= (array[0, 0] % 4 - 2) % 2, array[0, 3] += (array[0, 0] % 4 - 1) % 2] = array[0, 1]++;
			for (int j = 0; j < array[0, 4]; j++) {
				string str = string.Empty;
				for (int i = 0; i < array[0, 4]; i++) {
					str += matrix[i, j].ToString() + "|";
				}
				print(str);
			}
			array[0, 0] += array[0, 4] * array[0, 0] - array[0, 0] * array[0, 0] / 4 < array[0, 1] ? 1 : 0;
		}
	}
	#endregion
	
	/// <summary>
	/// Sets up the menu: random menu music, the character in menu view, shop colliders cached,
	/// money and labels, equipped items, then the billing, sharing and Play Games services.
	/// </summary>
	private void Start() {
		MusicSource.clip = MusicMenu[UnityEngine.Random.Range(0,MusicMenu.Length)];
		MusicSource.Play();
		
		_obama.GetComponent<Obama>()._SetView(true);
		
		// Caches the shop colliders now, so EnableShopColliders has an array even if
		// DisableShopColliders never ran.
		bcshop = ShopPanel.GetComponentsInChildren<BoxCollider>();
		
		Screen.orientation = ScreenOrientation.LandscapeLeft;
		
		SetStartMoney();
		
		prm.LoadCurrentShopStates();
		
		CapsuleCollider colb = Obama.transform.GetChild(0).GetComponent<CapsuleCollider>();
		// The collider on the character's first child is taller with the magnet purchase. Without
		// the magnet its radius is 0.4.
		colb.height = prm.magnit ? 0.02f : 0.01f; 
		colb.radius = prm.magnit ? 0.01f : 0.4f; 
		currentWeapone = Obama.GetComponentInChildren<Weapone>();
		// Started by name and not stopped here; it loops for the life of this component.
		StartCoroutine("TimeOn");
		
		// Applies pauseToggle's current state to Time.timeScale and the pause panel.
		PauseOn();
		
		prm.UpdateStates();
		
		GeneralMoneyLabel.text = prm.AllMoney.ToString();
		GeneralScoreLabel.text = prm.HighScore.ToString();
		
		moneyLabel.text = money.ToString();
		scoreLabel.text = score.ToString();
		
		ChoiceMoneyLabel.text = prm.AllMoney.ToString();
		MoneyShopLabel.text = prm.AllMoney.ToString();
		
		CheckCurrentWeapone();
		CheckCurrentSkin();
		CheckCurrentHat();
		
		// Seeds the FPS counter that Update samples every updateInterval seconds.
		lastInterval = Time.realtimeSinceStartup;
		frames = 0;
		
		UpdateAspectRatio();
		
		IAP.init(key);
		
		string[] androidSkus = new string[] {
			"com.smash.president.office.money1k", 
			"com.smash.president.office.money20k", 
			"com.smash.president.office.money50k", 
			"com.smash.president.office.magnit", 
			"com.smash.president.office.doubler"
		};
		string[] iosProductIds = new string[] {
			"com.smash.president.office.money1k", 
			"com.smash.president.office.money20k", 
			"com.smash.president.office.money50k", 
			"com.smash.president.office.magnit", 
			"com.smash.president.office.doubler"
		};
		
		// Product data is requested only after billing reports itself supported. The same five ids
		// go to both store lists.
		GoogleIABManager.billingSupportedEvent += ()=> {
			IAP.requestProductData( iosProductIds, androidSkus, productList => {
				Debug.Log( "Product list received" );
				productList.logObject();
			} );
		};
		
		// Owned upgrades hide their purchase buttons.
		if (prm.magnit) {
			MagnitButton.SetActive(false);
		}
		if (prm.doublecoin) {
			DoublerButton.SetActive(false);
		}
		
		FacebookCombo.init();
		
		PlayGameServices.enableDebugLog(true);
		PlayGameServices.setAchievementToastSettings(GPGToastPlacement.Bottom, 10);
		
		// A player already signed in has the stored high score sent at startup. Otherwise
		// authenticationSucceededEvent sends it after sign-in.
		if(PlayGameServices.isSignedIn()) {
			PlayGameServices.submitScore("LEADERBOARD_ID", prm.HighScore);
		}
		
		// The Facebook handlers added here are removed in OnApplicationQuit. completionHandler
		// serves both the completed and the failed dialog event.
		FacebookManager.sessionOpenedEvent += sessionOpenedEvent;
		FacebookManager.reauthorizationSucceededEvent += reauthorizationSucceededEvent;
		FacebookManager.dialogCompletedEvent += completionHandler;
		FacebookManager.dialogFailedEvent += completionHandler;
	}
	
	/// <summary>
	/// PlayerPrefs.GetInt returns 0 for a missing key, so a first launch with no money and no high
	/// score stored is granted 1000 coins. A player with 0 coins but a high score above 0 gets
	/// nothing.
	/// </summary>
	private void SetStartMoney() {
		if (PlayerPrefs.GetInt("SmashMoney") == 0 && PlayerPrefs.GetInt("SmashHighScore", 0) == 0) {
			print("startMoney");
			PlayerPrefs.SetInt("SmashMoney", 1000);
		}
	}
	
	/// <summary>
	/// Fits every shop scroll view to BGShop's current width; the clip region is 24 units narrower
	/// than the background. For a 1024-wide background: width 1000, clip (-10, 148, 1000, 280),
	/// spring target (-428, -164, 0).
	/// </summary>
	public void UpdateAspectRatio() {
		print("p.clipping: " + BGShop.localSize.x);
		
		int width = (int)BGShop.localSize.x - 24;
		
		foreach (var p in shopViews) {
			p.baseClipRegion = new Vector4(-10, 148, width, 280);
			
			p.gameObject.GetComponent<SpringPanel>().target = new Vector3(-(width*0.5f) + 72, -(144+20), 0);
			p.gameObject.GetComponent<SpringPanel>().enabled = true;
		}
	}
	
	/// <summary>
	/// When signed in, opens the leaderboard at once. Otherwise it starts sign-in and leaves taptop
	/// set, so authenticationSucceededEvent opens the leaderboard afterwards.
	/// </summary>
	public void ShowTop() {
		taptop = true;
		if (PlayGameServices.isSignedIn()) {
			PlayGameServices.showLeaderboard("LEADERBOARD_ID", GPGLeaderboardTimeScope.AllTime);
		} else {
			PlayGameServices.authenticate();
			PlayGameServices.setAchievementToastSettings(GPGToastPlacement.Bottom, 10);
		}
	}
	
	/// <summary>
	/// Hides the OK button and sets sharingWindow until completionHandler runs. The posted
	/// description embeds whatever ScoreResultsLabel currently shows, which is the last value
	/// ShowResults wrote there.
	/// </summary>
	public void ShareResults() {
		sharingWindow = true;
		SharingOKButton.SetActive(false);
		string methodName = "stream.publish";
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("link", "https://play.google.com/store/apps/details?id=com.example.game");
		parameters.Add("name", "Download now for free!");
		parameters.Add("caption", "Smash Mine Office");
		parameters.Add("description", "I have a new record " + ScoreResultsLabel.text + " in the free game Smash Mine Office! Let's play with me and try to beat my record! #smashminecraft");
		FacebookCombo.showDialog(methodName, parameters);
	}
	
	void sessionOpenedEvent() {
		Debug.Log("Successfully logged in to Facebook");
	}
	
	void reauthorizationSucceededEvent() {
		Debug.Log("reauthorizationSucceededEvent");
	}
	
	/// <summary>
	/// Runs on both success and failure of a Facebook dialog. It restores the OK button only when
	/// ShareResults opened the dialog, then logs the error or the result.
	/// </summary>
	void completionHandler(string error, object result) {
		if (sharingWindow) {
			sharingWindow = false;
			SharingOKButton.SetActive(true);
		}
		if (error != null) {
			Debug.LogError(error);
		} else {
			result.logObject();
		}
	}
	
	/// <summary>
	/// Pool keyed by prefab. For the requested type it reactivates the first inactive pooled object
	/// whose name starts with that prefab's name. If there is none, it instantiates the prefab,
	/// appends it to Effects and returns the new copy. An object rejoins the pool once it is
	/// deactivated; ClearBonus deactivates all of them.
	/// </summary>
	public GameObject GetEffect(prm.EffectType type) {
		switch (type) {
			case prm.EffectType.crush_furniture:
				foreach (GameObject go in Effects) {
					if (!go.activeSelf && go.name.StartsWith(EffectPrefabCrushFurniture.name)) {
						go.SetActive(true);
						return go;
					}
				}
				Effects.Add(Instantiate(EffectPrefabCrushFurniture) as GameObject);
				return Effects[Effects.Count - 1];
			case prm.EffectType.crush_electronic:
				foreach (GameObject go in Effects) {
					if (!go.activeSelf && go.name.StartsWith(EffectPrefabCrushElectronic.name)) {
						go.SetActive(true);
						return go;
					}
				}
				Effects.Add(Instantiate(EffectPrefabCrushElectronic) as GameObject);
				return Effects[Effects.Count - 1];
			case prm.EffectType.explosion:
				foreach (GameObject go in Effects) {
					if (!go.activeSelf && go.name.StartsWith(EffectPrefabExplosion.name)) {
						go.SetActive(true);
						return go;
					}
				}
				Effects.Add(Instantiate(EffectPrefabExplosion) as GameObject);
				return Effects[Effects.Count - 1];
			case prm.EffectType.aura_demolition:
				foreach (GameObject go in Effects) {
					if (!go.activeSelf && go.name.StartsWith(EffectPrefabAuraDemolition.name)) {
						go.SetActive(true);
						return go;
					}
				}
				Effects.Add(Instantiate(EffectPrefabAuraDemolition) as GameObject);
				return Effects[Effects.Count - 1];
			// The freeze effect is not instantiated here: with no inactive pooled copy, the
			// FreezeTC object is returned instead.
			case prm.EffectType.freeze_time:
				foreach (GameObject go in Effects) {
					if (!go.activeSelf && go.name.StartsWith(EffectPrefabFreezeTime.name)) {
						go.SetActive(true);
						return go;
					}
				}
				return FreezeTC.gameObject;
			case prm.EffectType.cooler_pickup:
				foreach (GameObject go in Effects) {
					if (!go.activeSelf && go.name.StartsWith(EffectPrefabCoolerPickUp.name)) {
						go.SetActive(true);
						return go;
					}
				}
				Effects.Add(Instantiate(EffectPrefabCoolerPickUp) as GameObject);
				return Effects[Effects.Count - 1];
			case prm.EffectType.speedup:
				foreach (GameObject go in Effects) {
					if (!go.activeSelf && go.name.StartsWith(EffectPrefabSpeedBonus.name)) {
						go.SetActive(true);
						return go;
					}
				}
				Effects.Add(Instantiate(EffectPrefabSpeedBonus) as GameObject);
				return Effects[Effects.Count - 1];
			case prm.EffectType.obsession:
				foreach (GameObject go in Effects) {
					if (!go.activeSelf && go.name.StartsWith(EffectPrefabObsession.name)) {
						go.SetActive(true);
						return go;
					}
				}
				Effects.Add(Instantiate(EffectPrefabObsession) as GameObject);
				return Effects[Effects.Count - 1];
			case prm.EffectType.door:
				foreach (GameObject go in Effects) {
					if (!go.activeSelf && go.name.StartsWith(EffectPrefabWallDestroy.name)) {
						go.SetActive(true);
						return go;
					}
				}
				Effects.Add(Instantiate(EffectPrefabWallDestroy) as GameObject);
				return Effects[Effects.Count - 1];
			case prm.EffectType.woodhit:
				foreach (GameObject go in Effects) {
					if (!go.activeSelf && go.name.StartsWith(EffectPrefabHitWood.name)) {
						go.SetActive(true);
						return go;
					}
				}
				Effects.Add(Instantiate(EffectPrefabHitWood) as GameObject);
				return Effects[Effects.Count - 1];
			default:
				return Effects[Effects.Count - 1];
		}
	}
	
	/// <summary>
	/// Reuses the first bubble whose label alpha is below 0.01, meaning its fade has finished, and
	/// restarts its TweenColor. isNotShowed stops any later idle bubble in the loop from being
	/// reused too. If no bubble is idle, a new bubbleScore copy is parented under rootScores and
	/// added to Bubbles.
	/// </summary>
	public void ShowDamageBubble(Transform t, int dmg) {
		bool isNotShowed = true;
		foreach (GameObject go in Bubbles) {
			UILabel lbl = go.GetComponent<UILabel>();
			if ((lbl.alpha<0.01f)&isNotShowed) {
				TweenColor tc = go.GetComponent<TweenColor>();
					
				Vector3 toScreen = camera.WorldToViewportPoint(t.position);
				// Turns viewport coordinates (0..1) into pixels offset from the screen centre. For
				// example, viewport (0.75, 0.5) on a 1280x720 screen gives (320, 0).
				go.transform.localPosition =  new Vector3(toScreen.x*Screen.width - Screen.width*0.5f, toScreen.y*Screen.height - Screen.height*0.5f, 0);
					
				lbl.text = "-"+dmg.ToString()+" HP";
				lbl.color = Color.cyan;
				tc.ResetToBeginning();
				tc.enabled = true;
				tc.Play(true);
					
				isNotShowed = false;
			}
		}
			
		if (isNotShowed) {
			Bubbles.Add(Instantiate(bubbleScore) as GameObject);
				
			Vector3 toScreen = camera.WorldToViewportPoint(t.position);
			GameObject go = Bubbles[Bubbles.Count - 1];
			go.SetActive(true);
			go.transform.parent = rootScores.transform;
			go.transform.localScale = Vector3.one;
			go.transform.localPosition =  new Vector3(toScreen.x*Screen.width - Screen.width*0.5f, toScreen.y*Screen.height - Screen.height*0.5f, 0);
				
			go.GetComponent<UILabel>().text = "-"+dmg.ToString()+" HP";
		}
	}
	
	/// <summary>
	/// Same pooling as ShowDamageBubble, but shows the stuff's score times prm.multiplier,
	/// truncated to an int. For example, score 25 at multiplier 1.3 shows 32.
	/// </summary>
	public void ShowScoreBubble(Stuff s) {
		bool isNotShowed = true;
		foreach (GameObject go in Bubbles) {
			UILabel lbl = go.GetComponent<UILabel>();
			if ((lbl.alpha<0.01f)&isNotShowed) {
				TweenColor tc = go.GetComponent<TweenColor>();
					
				Vector3 toScreen = camera.WorldToViewportPoint(s.transform.position);
				go.transform.localPosition =  new Vector3(toScreen.x*Screen.width - Screen.width*0.5f, toScreen.y*Screen.height - Screen.height*0.5f, 0);
					
				lbl.text = ((int)(s.score * prm.multiplier)).ToString();
				lbl.color = Color.white;
				tc.ResetToBeginning();
				tc.enabled = true;
				tc.Play(true);
					
				isNotShowed = false;
			}
		}
					
		if (isNotShowed) {
			Bubbles.Add(Instantiate(bubbleScore) as GameObject);
						
			Vector3 toScreen = camera.WorldToViewportPoint(s.transform.position);
			GameObject go = Bubbles[Bubbles.Count - 1];
			go.SetActive(true);
			go.transform.parent = rootScores.transform;
			go.transform.localScale = Vector3.one;
			go.transform.localPosition =  new Vector3(toScreen.x*Screen.width - Screen.width*0.5f, toScreen.y*Screen.height - Screen.height*0.5f, 0);
						
			go.GetComponent<UILabel>().text = ((int)(s.score * prm.multiplier)).ToString();
		}
	}
	
	/// <summary>
	/// Parks the previously equipped weapon, inactive, under storeWeapones. Then, for each shop
	/// item marked use, it mounts that item's weapon under rootWeapone with a reset local transform
	/// and shows the showroom model whose name equals its codeItem. If several items are marked
	/// use, currentWeapone ends as the last one.
	/// </summary>
	public void CheckCurrentWeapone() {
		if (currentWeapone) {
			currentWeapone.transform.parent = storeWeapones.transform;
			currentWeapone.gameObject.SetActive(false);
		}
		
		foreach(var si in shopWeapon) {
			if (si.use) {
				currentWeapone = si.Attach.GetComponent<Weapone>();
				
				currentWeapone.transform.parent = rootWeapone.transform;
				currentWeapone.gameObject.SetActive(true);
				
				currentWeapone.gameObject.transform.localPosition = Vector3.zero;
				currentWeapone.gameObject.transform.localRotation = Quaternion.identity;
				currentWeapone.gameObject.transform.localScale = Vector3.one;
				
				for(int i = 0; i < ShowRoomWeapons.Length; i++) {
					ShowRoomWeapons[i].SetActive((si.codeItem == ShowRoomWeapons[i].name)?true:false);
				}
			}
		}
		
		// Both animators get the one-hand flag, which is true only for the codes "Weapone Item 1"
		// and "Weapone Item 2". The same value is stored in prm.OneHandWeapone.
		animator.SetBool("OneHandWeapone", prm.OneHandWeapone = (prm.currentWeapone=="Weapone Item 1"||prm.currentWeapone=="Weapone Item 2"));
		ShowRoomanimator.SetBool("OneHand", prm.OneHandWeapone = (prm.currentWeapone=="Weapone Item 1"||prm.currentWeapone=="Weapone Item 2"));
	}
	
	/// <summary>
	/// Each skin's attached object is active exactly when its item is marked use, and the showroom
	/// skin with the matching name is shown.
	/// </summary>
	public void CheckCurrentSkin() {
		foreach(var si in shopSkin) {
			si.Attach.SetActive(si.use);
			if (si.use) {
				for(int i = 0; i < ShowRoomSkins.Length; i++) {
					ShowRoomSkins[i].SetActive((si.codeItem == ShowRoomSkins[i].name)?true:false);
				}
			}
		}
	}
	
	/// <summary>
	/// Same rule as CheckCurrentSkin, applied to hats.
	/// </summary>
	public void CheckCurrentHat() {
		foreach(var si in shopHat) {
			si.Attach.SetActive(si.use);
			if (si.use) {
				for(int i = 0; i < ShowRoomHats.Length; i++) {
					ShowRoomHats[i].SetActive((si.codeItem == ShowRoomHats[i].name)?true:false);
				}
			}
		}
	}
	
	public void GUI_BuyItem() {
		PanelNoMoney.SetActive(true);
	}
	
	/// <summary>
	/// Opens the shop and, a frame later, selects the weapon section.
	/// </summary>
	public void GUI_ShopShow() {
		ShopPanel.SetActive(true);
		StartCoroutine("delayactive", "Shop Section 1 - Weapon");
	}
	
	/// <summary>
	/// Waits a frame so the just-activated section can be found, since GameObject.Find only returns
	/// active objects. It then switches that section's toggle on and waits one more frame before
	/// UpdateAspectRatio measures the background.
	/// </summary>
	private IEnumerator delayactive(string sectionName) {
		yield return new WaitForEndOfFrame();
		GameObject.Find(sectionName).GetComponent<UIToggle>().value = true;
		yield return new WaitForEndOfFrame();
		UpdateAspectRatio();
	}
	
	public void GUI_ShopHide() {
		ShopPanel.SetActive(false);
	}
	
	public void GUI_InGameShow() {
		IngamePanel.SetActive(true);
	}
	
	public void GUI_InGameHide() {
		IngamePanel.SetActive(false);
	}
	
	public void GUI_GeneralShow() {
		GeneralPanel.SetActive(true);
	}
	
	public void GUI_GeneralHide() {
		GeneralPanel.SetActive(false);
	}
	
	public void GUI_ChooseLevelShow() {
		ChoosePanel.SetActive(true);
	}
	
	public void GUI_ChooseLevelHide() {
		ChoosePanel.SetActive(false);
	}
	
	/// <summary>
	/// Reads UIToggle.current, so it only works when called from a toggle's change event; that
	/// toggle's value turns the listener on or off.
	/// </summary>
	public void GUI_Mute() {
		LocalAudio.enabled = UIToggle.current.value;
	}
	
	public void TestResetAll() {
		prm.ClearShopStates();
	}
	
	/// <summary>
	/// Refetches the shop's colliders before disabling them, so EnableShopColliders later
	/// re-enables exactly this set.
	/// </summary>
	public void DisableShopColliders() {
		bcshop = ShopPanel.GetComponentsInChildren<BoxCollider>();
		foreach (var bc in bcshop) {
			bc.enabled = false;
		}
	}
	
	/// <summary>
	/// Caches the results panel's colliders. EnableResultsColliders reads this array, so this must
	/// run first.
	/// </summary>
	public void DisableResultsColliders() {
		bcrslt = ResultsPanel.GetComponentsInChildren<BoxCollider>();
		foreach (var bc in bcrslt) {
			bc.enabled = false;
		}
	}
	
	public void EnableResultsColliders() {
		if (bcrslt.Length > 0) {
			foreach (var bc in bcrslt) {
				bc.enabled = true;
			}
		}
	}
	
	/// <summary>
	/// Re-enables input only on panels that are currently open, using each panel's cached collider
	/// array.
	/// </summary>
	public void EnableColliders() {
		if (ShopPanel.activeSelf) {
			EnableShopColliders();
		}
		
		if (ChoosePanel.activeSelf) {
			EnableLevelColliders();
		}
		
		if (ResultsPanel.activeSelf) {
			EnableResultsColliders();
		}
	}
	
	/// <summary>
	/// Caches the level chooser's colliders. EnableLevelColliders reads this array, so this must
	/// run first.
	/// </summary>
	public void DisableLevelColliders() {
		bclvl = ChoosePanel.GetComponentsInChildren<BoxCollider>();
		foreach (var bc in bclvl) {
			bc.enabled = false;
		}
	}
	
	public void EnableLevelColliders() {
		if (bclvl.Length > 0) {
			foreach (var bc in bclvl) {
				bc.enabled = true;
			}
		}
	}
	
	/// <summary>
	/// Opens the shop on the coins section from the no-money prompt and re-enables colliders on the
	/// open panels. It then closes the prompt and the level chooser.
	/// </summary>
	public void GUI_GoToShopCoin() {
		ShopPanel.SetActive(true);
		StartCoroutine("delayactive", "Shop Section 5 - Coins");
		EnableColliders();
		PanelNoMoney.SetActive(false);
		ChoosePanel.SetActive(false);
	}
	
	/// <summary>
	/// The purchase callback stores the result in prm.magnit and under the PlayerPrefs key
	/// "magnit", resizes the capsule collider on _obama itself, and hides the button once the
	/// magnet is owned. A failed purchase writes false.
	/// </summary>
	public void GUI_Magnet() {
		string productId = "com.smash.president.office.magnit";
		
		IAP.purchaseNonconsumableProduct( productId, didSucceed => {
			Debug.Log( "purchasing product " + productId + " result: " + didSucceed );
			
			prm.magnit = didSucceed;
			CapsuleCollider colb = _obama.GetComponent<CapsuleCollider>();
			colb.height = prm.magnit ? 0.02f : 0.01f; 
			colb.radius = prm.magnit ? 0.01f : 0.005f;
			MagnitButton.SetActive(!prm.magnit);
			PlayerPrefs.SetInt("magnit", prm.magnit? 1:0);
			PlayerPrefs.Save();
		});
	}
	
	/// <summary>
	/// Same flow for the coin doubler: the result is saved in prm.doublecoin and under the
	/// PlayerPrefs key "doublecoin".
	/// </summary>
	public void GUI_Doubler() {
		string productId = "com.smash.president.office.doubler";
		
		IAP.purchaseNonconsumableProduct( productId, didSucceed => {
			Debug.Log( "purchasing product " + productId + " result: " + didSucceed );
			
			prm.doublecoin = didSucceed;
			DoublerButton.SetActive(!prm.doublecoin);
			PlayerPrefs.SetInt("doublecoin", prm.doublecoin? 1:0);
			PlayerPrefs.Save();
		});
	}
	
	public void EnableShopColliders() {
		if (bcshop.Length > 0) {
			foreach (var bc in bcshop) {
				bc.enabled = true;
			}
		}
	}
	
	/// <summary>
	/// Starts a round. In-game music plays after a one-second delay and bonuses are cleared.
	/// pauseToggle is set to running so PauseOn restores timeScale 1, the timer resets to
	/// TimeOnRound, and prm.rayRoom turns on so TimeOn tracks rooms. Coins left from the last round
	/// are hidden and forgotten.
	/// </summary>
	public void PlayGame() {
		MusicSource.Stop();
		
		MusicSource.clip = MusicInGame[UnityEngine.Random.Range(0,MusicInGame.Length)];
		MusicSource.PlayDelayed(1);
		
		
		SoundSource.clip = SoundStart;
		SoundSource.Play();
		
		ClearBonus();
		GUI_GeneralHide();
		GUI_InGameShow();
		pauseToggle.value = true;
		PauseOn();
		
		TimeToEnd = TimeOnRound;
		timerLabel.text = FloatToTime(TimeOnRound);
		loc.PlayLevel();
		
		prm.rayRoom = true;
		
		ClearCoinsInGame();
		_obama.GetComponent<Obama>()._SetView(false);
	}
	
	/// <summary>
	/// Static, so it is reachable without the instance. ClearCoinsInGame hides and empties it at
	/// each round start.
	/// </summary>
	[HideInInspector]
	public static List<Transform> coinsInGame = new List<Transform>();
	
	private void ClearCoinsInGame() {
		for (int i = 0; i < coinsInGame.Count; i++) {
			coinsInGame[i].gameObject.SetActive(false);
		}
		coinsInGame.Clear();
	}
	
	/// <summary>
	/// Puts every bonus timer at -0.1 so the "&gt; 0" checks in Update treat them as inactive. It
	/// also undoes their side effects (freeze tween, animator speed and blend values, spin),
	/// recomputes the multiplier without disco, and deactivates every pooled effect.
	/// </summary>
	public void ClearBonus() {
		prm.clock = (-0.1f);
		if (prm.freezelaunch) {
			FreezeTC.ResetToBeginning();
			prm.freezelaunch = false;
		}
		prm.cofe = (-0.1f);
		animator.speed = 1;
		prm.disco = (-0.1f);
		animator.SetFloat("Disco", prm.disco);
		UpdateMultiplayer();
		_obama.localRotation = Quaternion.identity;
		prm.mushroom = (-0.1f);
		animator.SetFloat("Mushroom", prm.mushroom);
		Effects.ForEach(go => {go.SetActive(false);});
	}
	
	/// <summary>
	/// Resets the room counters and rebuilds the level before PlayGame. Afterwards it moves the
	/// character to the first room's start point, or to its parent's origin when that room has
	/// none.
	/// </summary>
	public void ReplayGame() {
		pauseToggle.value = true;
		PauseOn();
		ResultsPanel.SetActive(false);
		_obama.GetComponent<Obama>()._SetView(false);
		
		prm.currentNumberOfRoom = 0;
		prm.munchkinNumberOfRoom = 1;
		prm.currentGenerateNumberOfRoom = 0;
		loc.PrepareLevel();
		PlayGame();
		
		if (loc.currentLevel[0].StartPersonLocation) {
			Obama.transform.position = loc.currentLevel[0].StartPersonLocation.position;
		} else {
			Obama.transform.localPosition = Vector3.zero;
		}
	}
	
	/// <summary>
	/// Sets the toggle to running and re-enables its collider before PauseOn applies timeScale 1
	/// and hides the pause panel.
	/// </summary>
	public void ResumeGame() {
		pauseToggle.value = true;
		pauseToggle.gameObject.GetComponent<BoxCollider>().enabled = pauseToggle.value;
		PauseOn();
	}
	
	/// <summary>
	/// The music switches at once while the coroutine fades the screen out and back.
	/// </summary>
	public void GUI_FromPauseToGeneral() {
		StartCoroutine("GUI_FromPauseToGeneralCoroutine");
		MusicSource.clip = MusicMenu[UnityEngine.Random.Range(0,MusicMenu.Length)];
		MusicSource.Play();
	}
	
	/// <summary>
	/// Blocks all UI input by setting the NGUI camera's event mask to 0, and restores it once the
	/// level is rebuilt. While the screen is white it banks the round's money into prm, flags a new
	/// record, zeroes money and score, hides the in-game and pause UI, and rebuilds the first room.
	/// </summary>
	public IEnumerator GUI_FromPauseToGeneralCoroutine() {
		int tmpLM = NGUIcamera.eventReceiverMask.value;
		NGUIcamera.eventReceiverMask.value = 0;
		
		for (float i = 0; i <= 1; i += RealTime.deltaTime) {
			FadeSprite.color = new Color(1, 1, 1, i);
			yield return new WaitForEndOfFrame();
		}
		
		loc.Coins.ForEach(go => {go.SetActive(false);});
		FadeSprite.color = Color.white;
		
		GUI_GeneralShow();
		GUI_InGameHide();
		newRecord.enabled = NewRecordResults.enabled = prm.CheckHighScore(score);
		prm.AddMoney(money);
		money = 0;
		score = 0;
		UpdateCounts();
		PausePanel.SetActive(false);
		_obama.GetComponent<Obama>()._SetView(true);
		
		prm.currentNumberOfRoom = 0;
		prm.munchkinNumberOfRoom = 1;
		prm.currentGenerateNumberOfRoom = 0;
		loc.PrepareLevel();
		
		
		if (loc.currentLevel[0].StartPersonLocation) {
			Obama.transform.position = loc.currentLevel[0].StartPersonLocation.position;
		} else {
			Obama.transform.localPosition = Vector3.zero;
		}
		
		NGUIcamera.eventReceiverMask.value = tmpLM;
		
		for (float i = 1; i >= 0; i -= RealTime.deltaTime) {
			FadeSprite.color = new Color(1, 1, 1, i);
			yield return new WaitForEndOfFrame();
		}
		FadeSprite.color = Color.clear;
	}
	
	/// <summary>
	/// Same transition from the results screen. ShowResults already banked the round, so this only
	/// resets the level and turns room tracking off.
	/// </summary>
	public void GUI_FromReslutsToMain() {
		StartCoroutine("GUI_FromReslutsToMainCoroutine");
		MusicSource.clip = MusicMenu[UnityEngine.Random.Range(0,MusicMenu.Length)];
		MusicSource.Play();
	}
	
	public IEnumerator GUI_FromReslutsToMainCoroutine() {
		int tmpLM = NGUIcamera.eventReceiverMask.value;
		NGUIcamera.eventReceiverMask.value = 0;
		
		for (float i = 0; i <= 1; i += RealTime.deltaTime) {
			FadeSprite.color = new Color(1, 1, 1, i);
			yield return new WaitForEndOfFrame();
		}
		FadeSprite.color = Color.white;
		
		prm.rayRoom = false;
		GUI_GeneralShow();
		
		ResultsPanel.SetActive(false);
		_obama.GetComponent<Obama>()._SetView(true);
		
		GUI_InGameHide();
		prm.currentNumberOfRoom = 0;
		prm.munchkinNumberOfRoom = 1;
		prm.currentGenerateNumberOfRoom = 0;
		loc.PrepareLevel();
		
		
		if (loc.currentLevel[0].StartPersonLocation) {
			Obama.transform.position = loc.currentLevel[0].StartPersonLocation.position;
		} else {
			Obama.transform.localPosition = Vector3.zero;
		}
		
		NGUIcamera.eventReceiverMask.value = tmpLM;
		
		for (float i = 1; i >= 0; i -= RealTime.deltaTime) {
			FadeSprite.color = new Color(1, 1, 1, i);
			yield return new WaitForEndOfFrame();
		}
		FadeSprite.color = Color.clear;
	}
	
	/// <summary>
	/// pauseToggle.value true means running. While the results panel is open, the toggle is forced
	/// to true but time stays stopped. Otherwise the toggle sets timeScale to 1 or 0, shows the
	/// pause panel when paused, and enables the toggle's collider only while running.
	/// </summary>
	public void PauseOn() {
		if (ResultsPanel.activeSelf) {
			pauseToggle.value = true;
			Time.timeScale = 0;
		} else {
			PauseOff = pauseToggle.value;
			Time.timeScale = PauseOff ? 1 : 0;
			PausePanel.SetActive(!PauseOff);
			pauseToggle.gameObject.GetComponent<BoxCollider>().enabled = pauseToggle.value;
		}
	}
	
	/// <summary>
	/// Forces the paused state: toggle false, timeScale 0, pause panel shown, and the toggle's
	/// collider off until ResumeGame.
	/// </summary>
	public void StopGame() {	
		pauseToggle.value = false;
        Time.timeScale = (pauseToggle.value  ? 1f : 0);
		PausePanel.SetActive(!pauseToggle.value);
		pauseToggle.gameObject.GetComponent<BoxCollider>().enabled = pauseToggle.value;
    }
	
	public void UpdateScore(int deltascore) {
		score += deltascore;
		scoreLabel.text = score.ToString();
	}
	
	/// <summary>
	/// Adds to this round's money. The shop and level-choice labels show prm.AllMoney, not the
	/// round total.
	/// </summary>
	public void UpdateMoney(int deltamoney) {
		money += deltamoney;
		moneyLabel.text = money.ToString();
		
		ChoiceMoneyLabel.text = prm.AllMoney.ToString();
		MoneyShopLabel.text = prm.AllMoney.ToString();
	}
	
	/// <summary>
	/// Rewrites every money and score label from the round fields and prm's totals; it is called
	/// after money is banked.
	/// </summary>
	public void UpdateCounts() {
		GeneralMoneyLabel.text = prm.AllMoney.ToString();
		GeneralScoreLabel.text = prm.HighScore.ToString();
		
		moneyLabel.text = money.ToString();
		
		ChoiceMoneyLabel.text = prm.AllMoney.ToString();
		MoneyShopLabel.text = prm.AllMoney.ToString();
		
		scoreLabel.text = score.ToString();
	}
	
	/// <summary>
	/// FPS sampling: frames counts Update calls since lastInterval. Every updateInterval seconds of
	/// real time, fps = frames / elapsed; for example, 30 frames in 0.5 s gives 60.00 FPS.
	/// </summary>
	private double lastInterval;
	private int frames;
	[HideInInspector]
	public float updateInterval = 0.5F;
	private float fps;
	
	/// <summary>
	/// While the freeze bonus (prm.clock) lasts, it stops the round timer and the coffee and
	/// mushroom countdowns. Otherwise TimeToEnd drops only while pauseToggle says running, and
	/// results open once it hits 0 with no menu panel up. Disco, magnet and the FPS counter follow,
	/// then Escape handling.
	/// </summary>
	private void Update() {
		// Outside play mode it only refreshes currentWeapone from the character.
		if (!Application.isPlaying) {
			currentWeapone = Obama.GetComponentInChildren<Weapone>();
		}
		
		if (Application.isPlaying) {
			if (prm.clock>0){
				prm.clock-=Time.deltaTime;
				// When the freeze ends, the freeze tint tween plays backwards once.
				if (prm.clock<=0) {
					print("TC");
					if (prm.freezelaunch) {
						FreezeTC.Play(false);
						prm.freezelaunch = false;
					}
				}
			} else {
				// Mathf.Max holds the timer at 0 instead of going negative, so TimerOn turns false
				// once the round is over.
				TimeToEnd = pauseToggle.value ? Mathf.Max(0, TimeToEnd - Time.deltaTime) : TimeToEnd;
				TimerOn = TimeToEnd > 0;
				
				if (prm.cofe>0){
					// Coffee's speed-up ends when its timer drops below zero, and animator.speed
					// returns to 1.
					if ((prm.cofe-=Time.deltaTime)<0) {
						animator.speed = 1;
					}
				}
				
				if (prm.mushroom>0){
					animator.SetFloat("Mushroom", (prm.mushroom-=Time.deltaTime));
				}
				
				// Results open only from gameplay: none of the results, main, level-choice or shop
				// panels may be active.
				if (!TimerOn && !ResultsPanel.activeSelf && !GeneralPanel.activeSelf && !ChoosePanel.activeSelf && !ShopPanel.activeSelf) {
					ShowResults();
				}
			}
			// Disco spins the character at 720 degrees per second, doubled to 1440 during coffee.
			// Its countdown pauses while freeze is active. When it ends, the multiplier drops the
			// disco factor and the rotation resets.
			if (prm.disco>0) {
				if (prm.clock<=0) {
					animator.SetFloat("Disco", (prm.disco-=Time.deltaTime));
				}
				_obama.Rotate(0, (prm.cofe>0?1440:720) * Time.deltaTime, 0);
				if (prm.disco<=0) {
					UpdateMultiplayer();
					_obama.localRotation = Quaternion.identity;
				}
			}
			// The magnet pulls every coin each frame with a force toward the character plus one
			// unit up.
			if (prm.magnit) {
				loc.Coins.ForEach(go => {go.GetComponent<Rigidbody>().AddForce(Obama.transform.position - go.transform.position + Vector3.up, ForceMode.Force);});
			}
			
			
			frames++;
			float now = Time.realtimeSinceStartup;
			if (now > lastInterval + updateInterval) {
				fps = (float) (frames / (now - lastInterval));
				frames = 0;
				lastInterval = now;
				FPSLabel.text = string.Empty+fps.ToString("f2") + " FPS";
			}
		}
		
		// Escape closes the topmost screen in this order: no-money prompt, shop, level choice,
		// pause (resume), results (to main), in-game (pause). On the main menu, the first press
		// shows Chartboost's more-apps page and the next one quits with a fade.
		if(Input.GetKeyDown(KeyCode.Escape)) {
			if (PanelNoMoney.activeSelf) {
				PanelNoMoney.SetActive(false);
				EnableColliders();
			} else if (ShopPanel.activeSelf) {
				GUI_ShopHide();
				GUI_GeneralShow();
			} else if (LevelChoicePanel.activeSelf) {
				LevelChoicePanel.SetActive(false);
				GUI_GeneralShow();
			} else if (PausePanel.activeSelf) {
				ResumeGame();
			} else if (ResultsPanel.activeSelf) {
				GUI_FromReslutsToMain();
			} else if (IngamePanel.activeSelf) {
				StopGame();
			} else if (GeneralPanel && !Chartboost.InterstitialOpened()) {
				if (!moreAppsOpened) {
					Chartboost.ShowMoreApps();
					Chartboost.CacheMoreApps();
					moreAppsOpened = true;
				} else {
					StartCoroutine("FadeQuit");
				}
			}
		}
	}
	
	/// <summary>
	/// Saves shop state before the fade, since Application.Quit ends the app right after it.
	/// </summary>
	public IEnumerator FadeQuit() {
		prm.SaveCurrentShopStates();
		for (float i = 0; i <= 1; i += RealTime.deltaTime) {
			FadeSprite.color = new Color(1, 1, 1, i);
			yield return new WaitForEndOfFrame();
		}
		FadeSprite.color = Color.white;
		Application.Quit();
	}
	
	#region Chartboost
	public void MoreGames() {
		Chartboost.ShowMoreApps();
	}
	#endregion
	
	/// <summary>
	/// Called in permanent mode each time a higher room is reached. It sets the coffee, disco,
	/// mushroom and freeze timers to 0.01, runs one countdown step on the first three, and then
	/// grants one random bonus.
	/// </summary>
	public void ChangePermanentBonus() {
		prm.cofe = 0.01f;
		prm.disco = 0.01f;
		prm.mushroom = 0.01f;
		prm.clock = 0.01f;
		
		if ((prm.cofe-=Time.deltaTime)<0) {
			animator.speed = 1;
		}
		
		if (prm.disco>0) {
			animator.SetFloat("Disco", (prm.disco-=Time.deltaTime));
			_obama.Rotate(0, (prm.cofe>0?1440:720) * Time.deltaTime, 0);
			if (prm.disco<=0) {
				UpdateMultiplayer();
				_obama.localRotation = Quaternion.identity;
			}
		}
		
		if (prm.mushroom>0){
			animator.SetFloat("Mushroom", (prm.mushroom-=Time.deltaTime));
		}
		
		// Random.Range with ints excludes the upper bound, so this yields 0 to 3 and each of the
		// four bonuses is equally likely.
		switch(UnityEngine.Random.Range(0,4)) {
			case 0:
			prm.PickupBonus(prm.Bonus.cofe);
			break;
			
			case 1:
			prm.PickupBonus(prm.Bonus.disco);
			break;
			
			case 2:
			prm.PickupBonus(prm.Bonus.clock);
			break;
			
			case 3:
			prm.PickupBonus(prm.Bonus.mushroom);
			break;
		}
	}
	
	public void Magnit() {
	}
	
	/// <summary>
	/// Ends the round. It hides the level's coins, shows this round's money and score, checks the
	/// high score, banks the money into prm, zeroes the round totals and stops time.
	/// </summary>
	public void ShowResults() {
		loc.Coins.ForEach(go => {go.SetActive(false);});
		MoneyResultsLabel.text = money.ToString();
		ScoreResultsLabel.text = score.ToString();
		newRecord.enabled = NewRecordResults.enabled = prm.CheckHighScore(score);
		prm.AddMoney(money);
		money = 0;
		score = 0;
		// Activated before time stops, so a later PauseOn sees the results open and keeps
		// timeScale at 0.
		ResultsPanel.SetActive(true);
		UpdateCounts();
		Time.timeScale = 0;
		
		MusicSource.clip = MusicResults[UnityEngine.Random.Range(0,MusicResults.Length)];
		MusicSource.Play();
	}
	
	/// <summary>
	/// Munchkin mode uses munchkinNumberOfRoom directly. Other modes scale with the deepest room
	/// reached, 0.9 plus 0.1 per room, times prm.discocount during disco. For example, room 3
	/// without disco gives 1.2, and room 0 gives 0.9.
	/// </summary>
	public void UpdateMultiplayer() {
		if (prm.currentGameMode == prm.GameMode.munchkin) {
			prm.multiplier = prm.munchkinNumberOfRoom;
		} else {
			prm.multiplier = (0.9f + (prm.currentNumberOfRoom*0.1f)) * (prm.disco>0?prm.discocount:1);
		}
		MultiplayerLabel.text = "x" + prm.multiplier.ToString();
	}
	
	/// <summary>
	/// Follows nextroom's entrance door through its wall to the neighbouring room. If any stuff
	/// there is still active, the multiplier falls by 1 but never below 1; otherwise it rises by 1.
	/// </summary>
	public void CheckRoomForMunchkin(Room nextroom) {
		bool isNew = true;
		Stuff[] ss = nextroom.Enter.parentWall.neighbour.door.parentRoom.allStuff;
		for (int i = 0; i < ss.Length; i++) {
			if (ss[i].gameObject.activeSelf) {
				isNew = false;
				print("in old Room: " + nextroom.Enter.parentWall.neighbour.door.parentRoom.name + " stuff: " + ss[i].name);
				break;
			}
		}
		if (isNew) {
			prm.munchkinNumberOfRoom++;
		} else {
			if (prm.munchkinNumberOfRoom>1) {
				prm.munchkinNumberOfRoom--;
				print("x -");
			}
		}
		UpdateMultiplayer();
	}
	
	/// <summary>
	/// Formats seconds as minutes:seconds with two-digit seconds. For example, 75.4 gives 1:15, 65
	/// gives 1:05 and 0 gives 0:00. Minutes are clamped at 0.
	/// </summary>
	private string FloatToTime(float f) {
		return Mathf.Max(0,Mathf.FloorToInt(f/60)).ToString() + (Mathf.FloorToInt(f)%60 > 9? ":":":0") + (Mathf.FloorToInt(f)%60).ToString();
	}
	
	/// <summary>
	/// Polls every 0.1 s of scaled time, so it stalls while timeScale is 0. While prm.rayRoom is
	/// on, it raycasts 3 units down from the character, and a hit on a collider named Quad gives
	/// the Room of its parent. Reaching a higher room number than before generates another room and
	/// updates the bonuses and the multiplier.
	/// </summary>
	private IEnumerator TimeOn() {
		while (true) {
			if (prm.rayRoom) {
				Vector3 dwn = transform.TransformDirection(Vector3.down);
				RaycastHit[] hits = Physics.RaycastAll(Obama.transform.position, dwn, 3);
				foreach (var h in hits) {
					if (h.collider.name == "Quad") {
						int cn = h.collider.transform.parent.GetComponent<Room>().NumberOfRoom;
						if (prm.currentNumberOfRoom < cn) {
							prm.currentNumberOfRoom = cn;
							loc.GenerateRandomRoom();
							if (prm.currentGameMode == prm.GameMode.permanent) {
								ChangePermanentBonus();
							}
							if (prm.currentGameMode == prm.GameMode.munchkin) {
								if (prm.currentNumberOfRoom > 1) {
									CheckRoomForMunchkin(h.collider.transform.parent.GetComponent<Room>());
								} else {
									UpdateMultiplayer();
								}
							}
							UpdateMultiplayer();
						}
						// The room label is refreshed on every Quad hit, even when no new room was
						// reached.
						RoomNumberLabel.text = "Room " + prm.currentNumberOfRoom.ToString();
					}
				}
			}
			
			timerLabel.text = FloatToTime(TimeToEnd);
			
			yield return new WaitForSeconds(0.1f);
		}
	}
	
	/// <summary>
	/// Adds the time to the round at once; the label animation runs alongside for about a second.
	/// </summary>
	public void ShowAddTime(int addTime) {
		StartCoroutine("_ShowAddTime", addTime);
		TimeToEnd += addTime;
	}
	
	/// <summary>
	/// Shows the label, holds it 0.5 s, plays the tween back, and clears the text 0.5 s later.
	/// These waits use scaled time.
	/// </summary>
	public IEnumerator _ShowAddTime(int delay) {
		Smash.Instance.AddTimeLabel.text = "+" + delay.ToString() + " seconds";
		Smash.Instance.AddTimeTween.Play(true);
		
		yield return new WaitForSeconds(0.5f);
		Smash.Instance.AddTimeTween.Play(false);
		yield return new WaitForSeconds(0.5f);
		
		Smash.Instance.AddTimeLabel.text = string.Empty;
	}
	
	/// <summary>
	/// Saves shop state and signs out of Play Games, then removes every handler added in OnEnable
	/// and Start.
	/// </summary>
	void OnApplicationQuit() {
		prm.SaveCurrentShopStates();
		PlayGameServices.signOut();
		
		GPGManager.authenticationSucceededEvent -= authenticationSucceededEvent;
		GPGManager.userSignedOutEvent -= userSignedOutEvent;
		GPGManager.reloadDataForKeyFailedEvent -= reloadDataForKeyFailedEvent;
		GPGManager.reloadDataForKeySucceededEvent -= reloadDataForKeySucceededEvent;
		GPGManager.loadCloudDataForKeyFailedEvent -= loadCloudDataForKeyFailedEvent;
		GPGManager.loadCloudDataForKeySucceededEvent -= loadCloudDataForKeySucceededEvent;
		GPGManager.updateCloudDataForKeyFailedEvent -= updateCloudDataForKeyFailedEvent;
		GPGManager.updateCloudDataForKeySucceededEvent -= updateCloudDataForKeySucceededEvent;
		GPGManager.clearCloudDataForKeyFailedEvent -= clearCloudDataForKeyFailedEvent;
		GPGManager.clearCloudDataForKeySucceededEvent -= clearCloudDataForKeySucceededEvent;
		GPGManager.deleteCloudDataForKeyFailedEvent -= deleteCloudDataForKeyFailedEvent;
		GPGManager.deleteCloudDataForKeySucceededEvent -= deleteCloudDataForKeySucceededEvent;
		GPGManager.unlockAchievementFailedEvent -= unlockAchievementFailedEvent;
		GPGManager.unlockAchievementSucceededEvent -= unlockAchievementSucceededEvent;
		GPGManager.incrementAchievementFailedEvent -= incrementAchievementFailedEvent;
		GPGManager.incrementAchievementSucceededEvent -= incrementAchievementSucceededEvent;
		GPGManager.revealAchievementFailedEvent -= revealAchievementFailedEvent;
		GPGManager.revealAchievementSucceededEvent -= revealAchievementSucceededEvent;
		GPGManager.submitScoreFailedEvent -= submitScoreFailedEvent;
		GPGManager.submitScoreSucceededEvent -= submitScoreSucceededEvent;
		GPGManager.loadScoresFailedEvent -= loadScoresFailedEvent;
		GPGManager.loadScoresSucceededEvent -= loadScoresSucceededEvent;
		
		FacebookManager.reauthorizationSucceededEvent -= reauthorizationSucceededEvent;
		FacebookManager.sessionOpenedEvent -= sessionOpenedEvent;
		FacebookManager.dialogCompletedEvent -= completionHandler;
		FacebookManager.dialogFailedEvent -= completionHandler;
	}
	
	/// <summary>
	/// Going to the background saves shop state and fades to white; returning reloads it and fades
	/// back in.
	/// </summary>
	private void OnApplicationPause(bool state) {
		if (state) {
			prm.SaveCurrentShopStates();
		} else {
			prm.LoadCurrentShopStates();
		}
		Fade(!state);
	}
	
	#region Google Play
	/// <summary>
	/// Set by ShowTop when sign-in has to happen first, so the leaderboard opens once
	/// authentication succeeds.
	/// </summary>
	private bool taptop;
	
	/// <summary>
	/// Every successful sign-in submits the stored high score.
	/// </summary>
	void authenticationSucceededEvent(string param) {
		Debug.Log("authenticationSucceededEvent: " + param);
		PlayGameServices.submitScore("LEADERBOARD_ID", prm.HighScore);
		
		if (taptop) {
			PlayGameServices.showLeaderboard("LEADERBOARD_ID", GPGLeaderboardTimeScope.AllTime);
			taptop = false;
		}
	}
	
	/// <summary>
	/// This and the remaining Play Games handlers only log their event.
	/// </summary>
	void userSignedOutEvent() {
		Debug.Log( "userSignedOutEvent" );
	}
	
	void reloadDataForKeyFailedEvent( string error ) {
		Debug.Log( "reloadDataForKeyFailedEvent: " + error );
	}
	
	
	void reloadDataForKeySucceededEvent( string param ) {
		Debug.Log( "reloadDataForKeySucceededEvent: " + param );
	}
	
	
	void loadCloudDataForKeyFailedEvent( string error ) {
		Debug.Log( "loadCloudDataForKeyFailedEvent: " + error );
	}
	
	
	void loadCloudDataForKeySucceededEvent( int key, string data ) {
		Debug.Log( "loadCloudDataForKeySucceededEvent:" + data );
	}
	
	
	void updateCloudDataForKeyFailedEvent( string error ) {
		Debug.Log( "updateCloudDataForKeyFailedEvent: " + error );
	}
	
	
	void updateCloudDataForKeySucceededEvent( int key, string data ) {
		Debug.Log( "updateCloudDataForKeySucceededEvent: " + data );
	}
	
	
	void clearCloudDataForKeyFailedEvent( string error ) {
		Debug.Log( "clearCloudDataForKeyFailedEvent: " + error );
	}
	
	
	void clearCloudDataForKeySucceededEvent( string param ) {
		Debug.Log( "clearCloudDataForKeySucceededEvent: " + param );
	}
	
	
	void deleteCloudDataForKeyFailedEvent( string error ) {
		Debug.Log( "deleteCloudDataForKeyFailedEvent: " + error );
	}
	
	
	void deleteCloudDataForKeySucceededEvent( string param ) {
		Debug.Log( "deleteCloudDataForKeySucceededEvent: " + param );
	}
	
	
	void unlockAchievementFailedEvent( string achievementId, string error ) {
		Debug.Log( "unlockAchievementFailedEvent. achievementId: " + achievementId + ", error: " + error );
	}
	
	
	void unlockAchievementSucceededEvent( string achievementId, bool newlyUnlocked ) {
		Debug.Log( "unlockAchievementSucceededEvent. achievementId: " + achievementId + ", newlyUnlocked: " + newlyUnlocked );
	}
	
	
	void incrementAchievementFailedEvent( string achievementId, string error ) {
		Debug.Log( "incrementAchievementFailedEvent. achievementId: " + achievementId + ", error: " + error );
	}
	
	
	void incrementAchievementSucceededEvent( string achievementId, bool newlyUnlocked ) {
		Debug.Log( "incrementAchievementSucceededEvent. achievementId: " + achievementId + ", newlyUnlocked: " + newlyUnlocked );
	}
	
	
	void revealAchievementFailedEvent( string achievementId, string error ) {
		Debug.Log( "revealAchievementFailedEvent. achievementId: " + achievementId + ", error: " + error );
	}
	
	
	void revealAchievementSucceededEvent( string achievementId ) {
		Debug.Log( "revealAchievementSucceededEvent: " + achievementId );
	}
	
	
	void submitScoreFailedEvent( string leaderboardId, string error ) {
		Debug.Log( "submitScoreFailedEvent. leaderboardId: " + leaderboardId + ", error: " + error );
	}
	
	void submitScoreSucceededEvent( string leaderboardId, Dictionary<string,object> scoreReport ) {
		Debug.Log( "submitScoreSucceededEvent" );
		scoreReport.logObject();
	}
	
	void loadScoresFailedEvent( string leaderboardId, string error ) {
		Debug.Log( "loadScoresFailedEvent. leaderboardId: " + leaderboardId + ", error: " + error );
	}
	
	void loadScoresSucceededEvent( List<GPGScore> scores ) {
		Debug.Log( "loadScoresSucceededEvent" );
		scores.logObject();
	}
	#endregion
}
