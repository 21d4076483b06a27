/*
 * Static global state for the game: coins, high score, bonus upgrade levels and remaining bonus
 * times, shop ownership and the equipped weapon, skin and hat, all kept in PlayerPrefs.
 * LoadCurrentShopStates reads the shop keys, then pushes ownership and the equipped item into the
 * shop item lists and animator on Smash.Instance, so that singleton must exist first.
 * SaveCurrentShopStates writes the same keys back, and ClearShopStates resets or deletes them in
 * storage only. PickupBonus adds a bonus time taken from the level tables, and SetUpStuffParams
 * gives each furniture type its stats.
 */
using UnityEngine;

public static class prm {
	public static int AllMoney = 0;
	public static int HighScore = 0;
	public static bool OneHandWeapone = false;
	public static bool magnit = false;
	public static bool doublecoin = false;

	public enum GameMode  {standard, haunted, permanent, munchkin};
	public static int munchkinNumberOfRoom = 1;
	public static int currentNumberOfRoom = 0;
	public static int currentGenerateNumberOfRoom = 0;

	public static int currentlevelclock = 0;
	public static int currentlevelcofe = 0;
	public static int currentleveldisco = 0;
	public static int currentlevelmushroom = 0;

	public static string currentWeapone = "Weapone Item 1";
	public static string currentSkin = "Skin Item 1";
	public static string currentHat = "Hat Item 1";

	public enum Goods {other, cooler, fire, chair, table, bigtable, plant, planter, sofa, cabinet, globe, cup, chess, fruitbow};
	public enum EffectType {none, crush_furniture, crush_electronic, explosion, aura_demolition, freeze_time, cooler_pickup, speedup, obsession, door, woodhit, other};
	public enum Bonus {random, clock, cofe, disco, mushroom};
	public enum ShopSection {weapones, upgrades, skins, hats, coins};

	public static GameMode currentGameMode = GameMode.standard;

	public static bool rayRoom = false;

	public static int maxlevel = 5;
	public static float multiplier = 1.0f;
	//permanent, 9999time
	public static int[] levelsclock = new int[5]{5,6,7,8,9};
	public static int[] levelscofe = new int[5]{1,2,3,4,5};
	public static int[] levelsdisco = new int[5]{3,4,5,6,7};
	public static int[] levelsmushroom = new int[5]{1,2,3,4,5};

	/// <summary>
	/// Each cost table has four entries, one fewer than the five level tables.
	/// </summary>
	public static int[] costclock = new int[4]{500, 1000, 1500, 2000};
	public static int[] costscofe = new int[4]{500, 1000, 1500, 2000};
	public static int[] costsdisco = new int[4]{500, 1000, 1500, 2000};
	public static int[] costsmushroom = new int[4]{500, 1000, 1500, 2000};

	public static int[] costweapon = new int[9]{0, 1000, 2000, 4000, 6000, 8000, 10000, 15000, 20000};
	public static int[] costskin = new int[9]{0, 1000, 2000, 3000, 4000, 5000, 6000, 7000, 8000};
	public static int[] costhat = new int[11]{0, 500, 1000, 1500, 2000, 2500, 3000, 3500, 4000, 4500, 5000};
	public static bool[] currentlevelweapons = new bool[9];
	public static bool[] currentlevelskin = new bool[9];
	public static bool[] currentlevelhats = new bool[10];

	//current bonuseffects duration
	public static float clock = 0.0f;
	public static float cofe = 0.0f;
	public static float disco = 0.0f;
	public static float mushroom = 0.0f;

	/// <summary>
	/// Starts at 1 and goes up by one on each disco pickup, before Smash.UpdateMultiplayer is
	/// called.
	/// </summary>
	public static int discocount = 1;

	public static bool freezelaunch = false;

	/// <summary>
	/// Compares against the stored high score, not the HighScore field, and only a strictly higher
	/// score wins: with 120 stored, a score of 150 stores 150, also sets HighScore, submits it if
	/// the player is signed in and returns true, while a score of 120 returns false and changes
	/// nothing.
	/// </summary>
	public static bool CheckHighScore(int score){
		if (PlayerPrefs.GetInt("SmashHighScore", 0) < score) // удовлетворяет необходимым требованиям
		{
			PlayerPrefs.SetInt("SmashHighScore", HighScore = score);
			// есть подключение к googleplay?
			if(PlayGameServices.isSignedIn())
			{
				PlayGameServices.submitScore("LEADERBOARD_ID", HighScore);
			}
			return true;
		}else{
			return false;
		}
	}

	/// <summary>
	/// Missing keys read as 0, so unowned items load as false and the equipped names fall back to
	/// the first item of each shop.
	/// </summary>
	public static void LoadCurrentShopStates() {
		Debug.Log ("LoadCurrentShopStates");
		currentlevelclock	= PlayerPrefs.GetInt ("currentlevelclock", 0);
		currentlevelcofe	= PlayerPrefs.GetInt ("currentlevelcofe", 0);
		currentleveldisco	= PlayerPrefs.GetInt ("currentleveldisco", 0);
		currentlevelmushroom	= PlayerPrefs.GetInt ("currentlevelmushroom", 0);
		for (int i = 0; i < 9; i++) {
			currentlevelweapons [i] 	= PlayerPrefs.GetInt ("w" + (i+1).ToString(),0) != 0;
			currentlevelskin [i] 		= PlayerPrefs.GetInt ("s" + (i+1).ToString(),0) != 0;
			currentlevelhats [i] 		= PlayerPrefs.GetInt ("h" + (i+1).ToString(),0) != 0;
		}
		// The tenth hat slot is read from key "h11", the same key SaveCurrentShopStates writes
		// index 9 to.
		currentlevelhats [9] = PlayerPrefs.GetInt ("h11", 0) != 0;
		currentWeapone = PlayerPrefs.GetString ("currentweapone", "Weapone Item 1");
		currentSkin = PlayerPrefs.GetString ("currentskin", "Skin Item 1");
		currentHat = PlayerPrefs.GetString ("currenthat", "Hat Item 1");

		// LoadCount is 0 on the first load and again after ClearShopStates deletes it, so the
		// first weapon, skin and hat are owned then; the count is increased on every load.
		if(PlayerPrefs.GetInt("LoadCount",0) == 0){
			currentlevelweapons[0] = true;
			currentlevelskin[0] = true;
			currentlevelhats[0] = true;
		}
		PlayerPrefs.SetInt("LoadCount", PlayerPrefs.GetInt("LoadCount",0)+1);


		magnit = (PlayerPrefs.GetInt ("magnit", 0) == 1);
		doublecoin = (PlayerPrefs.GetInt ("doublecoin", 0) == 1);
		// Only the item whose GameObject name equals the equipped name gets use set; buyed is
		// never cleared here, and the equipped item is forced to bought.
		foreach(ShopItem si in Smash.Instance.shopWeapon){
			si.use = si.gameObject.name == currentWeapone;
			si.buyed = si.use || si.buyed;
		}
		foreach(ShopItem si in Smash.Instance.shopSkin){
			si.use = si.gameObject.name == currentSkin;
			si.buyed = si.use || si.buyed;
		}
		foreach(ShopItem si in Smash.Instance.shopHat){
			si.use = si.gameObject.name == currentHat;
			si.buyed = si.use || si.buyed;
		}
		// Weapon items 1 and 2 count as one-handed; the same expression stores the flag and passes
		// it to the animator.
		Smash.Instance.animator.SetBool("OneHandWeapone", (OneHandWeapone = (currentWeapone == "Weapone Item 1" || currentWeapone == "Weapone Item 2")));
	}
	public static void SaveCurrentShopStates() {
		PlayerPrefs.SetInt ("currentlevelclock", currentlevelclock);
		PlayerPrefs.SetInt ("currentlevelcofe", currentlevelcofe);
		PlayerPrefs.SetInt ("currentleveldisco", currentleveldisco);
		PlayerPrefs.SetInt ("currentlevelmushroom", currentlevelmushroom);
		for (int i = 0; i < 9; i++) {
			PlayerPrefs.SetInt ("w" + (i + 1).ToString(), (currentlevelweapons [i]) ? 1 : 0);
			PlayerPrefs.SetInt ("s" + (i + 1).ToString(), (currentlevelskin [i]) ? 1 : 0);
			PlayerPrefs.SetInt ("h" + (i + 1).ToString(), (currentlevelhats [i]) ? 1 : 0);
		}
		PlayerPrefs.SetInt ("h10", (currentlevelhats [8]) ? 1 : 0);
		PlayerPrefs.SetInt ("h11", (currentlevelhats [9]) ? 1 : 0);
		PlayerPrefs.SetString ("currentweapone", currentWeapone);
		PlayerPrefs.SetString ("currentskin", currentSkin);
		PlayerPrefs.SetString ("currenthat", currentHat);
		PlayerPrefs.SetInt ("magnit", (magnit) ? 1 : 0);
		PlayerPrefs.SetInt ("doublecoin", (doublecoin) ? 1 : 0);
		// Flushes the values written above to disk.
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Only PlayerPrefs changes; the static fields keep their values until LoadCurrentShopStates
	/// and UpdateStates read storage again. The four upgrade level keys are not touched.
	/// </summary>
	public static void ClearShopStates() {
		Debug.Log ("reset");
		for (int i = 0; i < 9; i++) {
			PlayerPrefs.SetInt ("w" + (i + 1).ToString(), 0);
			PlayerPrefs.SetInt ("s" + (i + 1).ToString(), 0);
			PlayerPrefs.SetInt ("h" + (i + 1).ToString(), 0);
		}
		PlayerPrefs.SetInt ("GameMode.haunted",0);
		PlayerPrefs.SetInt ("GameMode.permanent",0);
		PlayerPrefs.SetInt ("GameMode.munchkin",0);
		PlayerPrefs.SetInt ("h10", 0);
		PlayerPrefs.SetInt ("h11", 0);

		PlayerPrefs.DeleteKey ("currentweapone");
		PlayerPrefs.DeleteKey ("currentskin");
		PlayerPrefs.DeleteKey ("currenthat");
		// With LoadCount deleted, the next load grants the first weapon, skin and hat again.
		PlayerPrefs.DeleteKey ("LoadCount");

		PlayerPrefs.DeleteKey ("magnit");
		PlayerPrefs.DeleteKey ("doublecoin");
		PlayerPrefs.DeleteKey ("SmashMoney");
		PlayerPrefs.DeleteKey ("SmashHighScore");
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Makes source a child of target and resets its local position to zero and its local scale to
	/// one. If target carries a Stuff, source is also stored as its shiny.
	/// </summary>
	public static void SetUpEffect(Transform target, Transform source){
		source.parent = target;
		source.localPosition = Vector3.zero;
		source.localScale = Vector3.one;

		Stuff st = target.GetComponent<Stuff> ();
		if (st != null) {
			st.shiny = source;
		}
	}

	/// <summary>
	/// The pickup sound starts first; for clock the clip is swapped and played again, so the freeze
	/// sound replaces it. Bonus.random matches no case, so for it only the pickup sound plays.
	/// </summary>
	public static void PickupBonus(Bonus b){
		Smash.Instance.SoundSource.clip = Smash.Instance.SoundPickUp;
		Smash.Instance.SoundSource.Play ();
		switch (b) {
		case Bonus.clock:
			// Time adds to what is left, so pickups stack: with currentlevelclock 2 and 1.5 left,
			// clock becomes 1.5 + levelsclock[2] = 8.5, and in permanent mode each pickup adds
			// 9999.
			clock += (currentGameMode == GameMode.permanent)? 9999.0f : levelsclock[currentlevelclock];
			Smash.Instance.FreezeTC.Play (true); 
			freezelaunch = true;
			Smash.Instance.SoundSource.clip = Smash.Instance.SoundFreeze;
			Smash.Instance.SoundSource.Play ();
			break;
		case Bonus.cofe:
			cofe += (currentGameMode == GameMode.permanent)? 9999.0f : levelscofe[currentlevelcofe];
			// Doubles the playback speed of the player's animator.
			Smash.Instance.animator.speed = 2.0f; 
			SetUpEffect(Smash.Instance.Obama.transform, Smash.Instance.GetEffect(EffectType.speedup).transform);
			break;
		case Bonus.disco:
			disco += (currentGameMode == GameMode.permanent)? 9999.0f : levelsdisco[currentleveldisco];
			discocount++;
			Smash.Instance.UpdateMultiplayer();
			break;
		case Bonus.mushroom:
			mushroom += (currentGameMode == GameMode.permanent)? 9999.0f : levelsmushroom[currentlevelmushroom];
			SetUpEffect(Smash.Instance.Obama.transform, Smash.Instance.GetEffect(EffectType.aura_demolition).transform);
			break;
		}
	}

	/// <summary>
	/// Needs st.rig to be set. Only cooler and fire get a kinematic rigidbody, only fire explodes
	/// (radius 5, DPS 100), and only cooler has a nonzero addtime (5). The values for other match
	/// those for chair.
	/// </summary>
	public static void SetUpStuffParams(Stuff st){
		switch (st.typeStuff) {
		case prm.Goods.cooler:
			st.health = 1.0f;
			st.money = 0;
			st.score = 10;
			st.expl = false;
			st.explradius = 0.0f;
			st.explDPS = 0.0f;
			st.addtime = 5;
			st.rig.isKinematic = true;
			st.rig.mass = 10.0f;
			break;
		case prm.Goods.fire:
			st.health = 1.0f;
			st.money = 0;
			st.score = 20;
			st.expl = true;
			st.explradius = 5.0f;
			st.explDPS = 100.0f;
			st.addtime = 0;
			st.rig.isKinematic = true;
			st.rig.mass = 1000.0f;
			break;
		case prm.Goods.chair:
			st.health = 50.0f;
			st.money = 3;
			st.score = 30;
			st.expl = false;
			st.explradius = 0.0f;
			st.explDPS = 0.0f;
			st.addtime = 0;
			st.rig.isKinematic = false;
			st.rig.mass = 20.0f;
			break;
		case prm.Goods.table:
			st.health = 100.0f;
			st.money = 10;
			st.score = 100;
			st.expl = false;
			st.explradius = 0.0f;
			st.explDPS = 0.0f;
			st.addtime = 0;
			st.rig.isKinematic = false;
			st.rig.mass = 100.0f;
			break;
		case prm.Goods.bigtable:
			st.health = 200.0f;
			st.money = 20;
			st.score = 200;
			st.expl = false;
			st.explradius = 0.0f;
			st.explDPS = 0.0f;
			st.addtime = 0;
			st.rig.isKinematic = false;
			st.rig.mass = 200.0f;
			break;
		case prm.Goods.plant:
			st.health = 10.0f;
			st.money = 2;
			st.score = 20;
			st.expl = false;
			st.explradius = 0.0f;
			st.explDPS = 0.0f;
			st.addtime = 0;
			st.rig.isKinematic = false;
			st.rig.mass = 80.0f;
			break;
		case prm.Goods.planter:
			st.health = 50.0f;
			st.money = 5;
			st.score = 50;
			st.expl = false;
			st.explradius = 0.0f;
			st.explDPS = 0.0f;
			st.addtime = 0;
			st.rig.isKinematic = false;
			st.rig.mass = 80.0f;
			break;
		case prm.Goods.sofa:
			st.health = 80.0f;
			st.money = 5;
			st.score = 50;
			st.expl = false;
			st.explradius = 0.0f;
			st.explDPS = 0.0f;
			st.addtime = 0;
			st.rig.isKinematic = false;
			st.rig.mass = 150.0f;
			break;
		case prm.Goods.cabinet:
			st.health = 250.0f;
			st.money = 25;
			st.score = 250;
			st.expl = false;
			st.explradius = 0.0f;
			st.explDPS = 0.0f;
			st.addtime = 0;
			st.rig.isKinematic = false;
			st.rig.mass = 120.0f;
			break;
		case prm.Goods.globe:
			st.health = 50.0f;
			st.money = 10;
			st.score = 100;
			st.expl = false;
			st.explradius = 0.0f;
			st.explDPS = 0.0f;
			st.addtime = 0;
			st.rig.isKinematic = false;
			st.rig.mass = 50.0f;
			break;
		case prm.Goods.cup:
			st.health = 5.0f;
			st.money = 1;
			st.score = 10;
			st.expl = false;
			st.explradius = 0.0f;
			st.explDPS = 0.0f;
			st.addtime = 0;
			st.rig.isKinematic = false;
			st.rig.mass = 50.0f;
			break;
		case prm.Goods.chess:
			st.health = 5.0f;
			st.money = 5;
			st.score = 50;
			st.expl = false;
			st.explradius = 0.0f;
			st.explDPS = 0.0f;
			st.addtime = 0;
			st.rig.isKinematic = false;
			st.rig.mass = 50.0f;
			break;
		case prm.Goods.fruitbow:
			st.health = 5.0f;
			st.money = 1;
			st.score = 10;
			st.expl = false;
			st.explradius = 0.0f;
			st.explDPS = 0.0f;
			st.addtime = 0;
			st.rig.isKinematic = false;
			st.rig.mass = 10.0f;
			break;
		case prm.Goods.other:
			st.health = 50.0f;
			st.money = 3;
			st.score = 30;
			st.expl = false;
			st.explradius = 0.0f;
			st.explDPS = 0.0f;
			st.addtime = 0;
			st.rig.isKinematic = false;
			st.rig.mass = 20.0f;
			break;
		}
	}

	/// <summary>
	/// Writes the new total to SmashMoney without PlayerPrefs.Save, then refreshes the counters:
	/// with 900 coins, AddMoney(100) stores 1000.
	/// </summary>
	public static void AddMoney(int dm) {
		AllMoney += dm;
		PlayerPrefs.SetInt ("SmashMoney", AllMoney);
		Smash.Instance.UpdateCounts ();
	}

	/// <summary>
	/// Right after ClearShopStates, both values reload as 0 because their keys were deleted.
	/// </summary>
	public static void UpdateStates(){
		//reload in game states
		HighScore = PlayerPrefs.GetInt ("SmashHighScore", 0); //high score
		AllMoney = PlayerPrefs.GetInt ("SmashMoney", 0); //coins
	}

}
