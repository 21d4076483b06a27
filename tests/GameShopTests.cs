/*
 * Tests that drive the game through the string commands of Run ("frames N", "send Target Message",
 * "key Escape", "pause on", "quit", "edit 1") and then check scene objects, saved PlayerPrefs and
 * captured console text. Log swaps the console writer around a delegate so output from the engine
 * can be searched. PlayRound starts a Standard round and First picks and wakes one piece of stuff
 * in the first room; the Stuff, Door, Wall and Bonus tests build on both. Several tests reassign
 * Application.persistentDataPath to data before reading PlayerPrefs back after a save, pause, quit
 * or reset.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Jobs G11-G20 and the rules of damage, bonuses, mode unlocking and the shop state's save.
public class GameShopTests : Fresh {
	// Console output of the calls made by act; "Error: " lines are exceptions the engine caught.
	static string Log(Action act) {
		// The previous writer is kept so the finally block can restore it even when act throws,
		// leaving later output on the real console.
		TextWriter old = Console.Out;
		StringWriter sw = new StringWriter();
		Console.SetOut(sw);
		try { act(); } finally { Console.SetOut(old); }
		// Everything written while act ran, engine "Error: " lines included; output after the
		// restore is not part of it.
		return sw.ToString();
	}

	[Fact]
	public void G11_Shop_OpensLaysOutScrollsAndClosesWithItsPanels() {
		string log = Log(() => {
			// The shop background is widened to 1000 before the shop opens, so the layout done in
			// the next three frames uses that width.
			Run("frames 2");
			S.BGShop.localSize = new Vector2(1000, 400);
			Run("send Smash GUI_ShopShow");
			Run("frames 3");
		});
		Assert.True(S.ShopPanel.activeSelf);
		Assert.True(Find("Shop Section 1 - Weapon").GetComponent<UIToggle>().value);
		// 1000 - 24 px of margin; the list's left edge at -(976 / 2) + 72.
		Assert.Equal(new Vector4(-10, 148, 976, 280), S.shopViews[4].baseClipRegion);
		// The first view's SpringPanel target starts at -416; one Scroll Right moves it 300 left
		// to -716, but two Scroll Left clicks from there end at -366 rather than -116, so leftward
		// scrolling is not a plain reverse of the 300 step.
		SpringPanel spring = S.shopViews[0].GetComponent<SpringPanel>();
		Assert.Equal(new Vector3(-416, -164, 0), spring.target);
		Run("send \"Scroll Right\" OnClick");
		Assert.Equal(-716f, spring.target.x);
		Run("send \"Scroll Left\" OnClick");
		Run("send \"Scroll Left\" OnClick");
		Assert.Equal(-366f, spring.target.x);

		// With no money, buying opens the no-money panel and DisableShopColliders turns off the
		// Buy Button collider; Escape plus a frame closes the panel and turns the collider back
		// on.
		Run("send Smash GUI_BuyItem");
		Run("send Smash DisableShopColliders");
		Assert.True(S.PanelNoMoney.activeSelf);
		Assert.False(Find("Buy Button").GetComponent<BoxCollider>().enabled);
		Run("key Escape");
		Run("frames 1");
		Assert.False(S.PanelNoMoney.activeSelf);
		Assert.True(Find("Buy Button").GetComponent<BoxCollider>().enabled);

		// The same panel can also be left through GUI_GoToShopCoin, which closes it and switches
		// the shop to the coin toggle.
		Run("send Smash GUI_BuyItem");
		Run("send Smash GUI_GoToShopCoin");
		Run("frames 3");
		Assert.False(S.PanelNoMoney.activeSelf);
		Assert.True(S.CoinToggle.value);

		// Marking only weapon 3 as in use makes CheckCurrentWeapone show just the third showroom
		// model under rootWeapone; UpdateShowRoom afterwards leaves every weapon, skin and hat
		// model hidden.
		S.shopWeapon[0].use = false;
		S.shopWeapon[2].use = true;
		S.CheckCurrentWeapone();
		Assert.Equal(new[] { false, false, true }, S.ShowRoomWeapons.Take(3).Select(w => w.activeSelf));
		Assert.Same(S.rootWeapone.transform, Find("Weapone Item 3").transform.parent);
		S.UpdateShowRoom();
		Assert.DoesNotContain(S.ShowRoomWeapons.Concat(S.ShowRoomSkins).Concat(S.ShowRoomHats), g => g.activeSelf);

		Run("key Escape");
		Run("frames 1");
		Assert.False(S.ShopPanel.activeSelf);
		Assert.True(S.GeneralPanel.activeSelf);
		// log only holds the output of the opening steps, so this check covers opening and layout,
		// not the later clicks.
		Assert.DoesNotContain("Error:", log);
	}

	[Fact]
	public void G12_Purchases_RefusedUnpaidBoughtWhenApprovedAndProductsListed() {
		string log = Log(() => Run("frames 3"));
		// The product list arrives during the first frames and names each product id, the doubler
		// among them.
		Assert.Contains("Product list received", log);
		Assert.Contains("com.smash.president.office.doubler", log);

		// With no purchase approved both buys are refused: the flags stay false, the buttons stay
		// visible, "magnit" is saved as 0 and the player's collider radius stays 0.005.
		Run("send Smash GUI_Magnet");
		Run("send Smash GUI_Doubler");
		Assert.False(prm.magnit);
		Assert.False(prm.doublecoin);
		Assert.True(S.MagnitButton.activeSelf);
		Assert.True(S.DoublerButton.activeSelf);
		Assert.Equal(0, PlayerPrefs.GetInt("magnit", -1));
		Assert.Equal(0.005f, S.Obama.GetComponent<CapsuleCollider>().radius);

		// After ApproveNextPurchase the magnet buy succeeds: its button hides, the collider radius
		// doubles from 0.005 to 0.01 and "magnit" is saved as 1 while "doublecoin" stays 0.
		IAP.ApproveNextPurchase();
		Run("send Smash GUI_Magnet");
		Assert.True(prm.magnit);
		Assert.False(S.MagnitButton.activeSelf);
		Assert.Equal(0.01f, S.Obama.GetComponent<CapsuleCollider>().radius);
		Application.persistentDataPath = data;
		Assert.Equal(1, PlayerPrefs.GetInt("magnit"));
		Assert.Equal(0, PlayerPrefs.GetInt("doublecoin"));
	}

	[Fact]
	public void G13_Leaderboard_ShowTopSignsInAndANewRecordLandsOnTheBoard() {
		Run("frames 2");
		// The first ShowTop signs in and shows "LEADERBOARD_ID", whose best score starts at 0.
		Run("send Smash ShowTop");
		Assert.True(PlayGameServices.isSignedIn());
		Assert.Equal("LEADERBOARD_ID", PlayGameServices.lastShownLeaderboard);
		Assert.Equal(0L, PlayGameServices.bestScores["LEADERBOARD_ID"]);

		// 500 is a new record; 400 is then refused because 500 is already held.
		Assert.True(prm.CheckHighScore(500));
		Assert.False(prm.CheckHighScore(400));
		// Clearing the last shown board proves the second ShowTop shows it again; that call also
		// submits 500, logs "Player 500" and leaves "SmashHighScore" at 500.
		PlayGameServices.lastShownLeaderboard = null;
		string log = Log(() => Run("send Smash ShowTop"));
		Assert.Equal("LEADERBOARD_ID", PlayGameServices.lastShownLeaderboard);
		Assert.Equal(500L, PlayGameServices.bestScores["LEADERBOARD_ID"]);
		Assert.Contains("Player 500", log);
		Assert.Equal(500, PlayerPrefs.GetInt("SmashHighScore"));
	}

	[Fact]
	public void G14_Share_HidesOkWhileTheDialogIsOpenAndShowsItOnCompletion() {
		// Nullable so that Assert.False fails if the handler never ran, not only when the button
		// was visible.
		bool? okDuringDialog = null;
		// Subscribed before Smash.Start, so it runs before Smash's own completion handler.
		FacebookManager.dialogCompletedEvent += (e, r) => okDuringDialog = S.SharingOKButton.activeSelf;
		Run("frames 2");
		S.ScoreResultsLabel.text = "1234";
		string log = Log(() => Run("send Smash ShareResults"));
		Assert.False(okDuringDialog);
		Assert.True(S.SharingOKButton.activeSelf);
		Assert.Contains("I have a new record 1234", log);
		Assert.DoesNotContain("Error:", log);
	}

	[Fact]
	public void G15_MoreGames_FirstEscapeShowsMoreAppsSecondFadesAndQuits() {
		Run("frames 35");
		// After 35 startup frames the first Escape shows and caches more apps without quitting.
		string log = Log(() => { Run("key Escape"); Run("frames 1"); });
		Assert.Contains("ShowMoreApps", log);
		Assert.Contains("CacheMoreApps", log);
		Assert.False(Application.quitCalled);

		// Weapon 5 is marked owned before the second Escape; the quit comes between frames 20 and
		// 35, with the fade sprite ending white and index 4 saved as "w5", showing state is saved
		// on the way out.
		prm.currentlevelweapons[4] = true;
		Run("key Escape");
		Run("frames 20");
		Assert.False(Application.quitCalled);
		Run("frames 15");
		Assert.True(Application.quitCalled);
		Assert.Equal(Color.white, S.FadeSprite.color);
		Assert.Equal(1, PlayerPrefs.GetInt("w5"));

		// MoreGames opens the same more-apps view directly.
		log = Log(() => Run("send Smash MoreGames"));
		Assert.Contains("ShowMoreApps", log);
	}

	[Fact]
	public void G16_Progress_AddMoneyPauseQuitSaveAndResetAll() {
		Run("frames 2");
		// The money starts at 1000 here: 1000 + 250 = 1250 is saved as "SmashMoney" and shown on
		// the general label.
		prm.AddMoney(250);
		Assert.Equal(1250, PlayerPrefs.GetInt("SmashMoney"));
		Assert.Equal("1250", S.GeneralMoneyLabel.text);

		prm.currentlevelweapons[3] = true;
		prm.currentWeapone = "Weapone Item 4";
		// Pause on saves weapon index 3 as owned and "Weapone Item 4" as current; the values are
		// then broken and pause off loads them back, putting shopWeapon[3] in use instead of
		// shopWeapon[0].
		Run("pause on");
		prm.currentlevelweapons[3] = false;
		prm.currentWeapone = "Weapone Item 1";
		Run("pause off");
		Assert.True(prm.currentlevelweapons[3]);
		Assert.True(S.shopWeapon[3].use);
		Assert.False(S.shopWeapon[0].use);

		prm.doublecoin = true;
		// Quit saves the doubler flag together with "w4" and the current weapon name.
		Run("quit");
		Application.persistentDataPath = data;
		Assert.Equal(1, PlayerPrefs.GetInt("doublecoin"));
		Assert.Equal(1, PlayerPrefs.GetInt("w4"));
		Assert.Equal("Weapone Item 4", PlayerPrefs.GetString("currentweapone"));

		PlayerPrefs.SetInt("GameMode.haunted", 1);
		// TestResetAll writes 0 back for "w4" and the haunted mode key but deletes money, doubler
		// and current weapon entirely; the -1 defaults tell a stored 0 apart from a missing key.
		Run("send Smash TestResetAll");
		Application.persistentDataPath = data;
		Assert.Equal(0, PlayerPrefs.GetInt("w4", -1));
		Assert.Equal(0, PlayerPrefs.GetInt("GameMode.haunted", -1));
		Assert.False(PlayerPrefs.HasKey("SmashMoney"));
		Assert.False(PlayerPrefs.HasKey("doublecoin"));
		Assert.False(PlayerPrefs.HasKey("currentweapone"));
	}

	[Fact]
	public void G17_Mute_TheToggleSwitchesTheListener() {
		Run("frames 1");
		// Each click flips LocalAudio.enabled, so two clicks bring it back on.
		Run("send MuteToggle OnClick");
		Assert.False(S.LocalAudio.enabled);
		Run("send MuteToggle OnClick");
		Assert.True(S.LocalAudio.enabled);
	}

	[Fact]
	public void G18_Effects_PooledByPrefabHiddenAfterTheirTimeReusedAndCleared() {
		Run("frames 2");
		// Effects are pooled by prefab: asking for an explosion while the first is still active
		// makes a new clone.
		GameObject boom = S.GetEffect(prm.EffectType.explosion);
		GameObject hit = S.GetEffect(prm.EffectType.woodhit);
		Assert.Equal("EffectPrefabExplosion(Clone)", boom.name);
		Assert.NotSame(boom, S.GetEffect(prm.EffectType.explosion));
		// The explosion is still shown after 25 frames and hidden by 35; the hidden clone is then
		// reused and shown again, leaving 3 pooled objects (two explosions, one wood hit).
		Run("frames 25");
		Assert.True(boom.activeSelf);
		Run("frames 10");
		Assert.False(boom.activeSelf);
		Assert.Same(boom, S.GetEffect(prm.EffectType.explosion));
		Assert.True(boom.activeSelf);
		Assert.Equal(3, S.Effects.Count);
		// freeze_time hands back FreezeTC's own object rather than a pooled clone.
		Assert.Same(S.FreezeTC.gameObject, S.GetEffect(prm.EffectType.freeze_time));

		S.GetEffect(prm.EffectType.woodhit);
		// ClearBonus hides every pooled effect, so the next wood hit reuses the first wood-hit
		// clone.
		S.ClearBonus();
		Assert.DoesNotContain(S.Effects, e => e.activeSelf);
		Assert.Same(hit, S.GetEffect(prm.EffectType.woodhit));
	}

	[Fact]
	public void G19_Editor_RoomsWallsDoorsStuffAndCardsWireThemselves() {
		Find("ChoosePanel").SetActive(true);
		Run("frames 1");
		Room room = S.loc.currentLevel[0];
		room.RoomSquare = new Vector2(14, 6);
		room.EnterDoor = Room.DoorPos.back;
		room.ExitDoor = Room.DoorPos.left;
		Stuff table = room.transform.Find("Table01").GetComponent<Stuff>();
		table.typeStuff = prm.Goods.other;
		LevelChoice card = Find("Level Haunted").GetComponent<LevelChoice>();
		card.LevelTittleLabel = null;
		// edit 1 rewires the room from its settings: a 14 by 6 floor gives a (14, 6, 1) floor
		// scale, a front wall at z = 6 / 2 = 3 with length 14, and the left wall's door as the
		// active Exit.
		string log = Log(() => Run("edit 1"));

		Assert.Equal(new Vector3(14, 6, 1), room.Floor.localScale);
		Assert.Equal(3f, room.FrontWall.transform.localPosition.z);
		Assert.Equal(14f, room.FrontWall.length);
		Assert.Same(room.LeftWall.door, room.Exit);
		Assert.True(room.Exit.Exit && room.Exit.gameObject.activeSelf);
		Assert.False(room.FrontWall.door.gameObject.activeSelf);
		// The Table01 object gets its kind reset to table with 100 health, the card finds its
		// title label again, and StartPersonLocation is taken from the child "SPL".
		Assert.Equal(prm.Goods.table, table.typeStuff);
		Assert.Equal(100f, table.health);
		Assert.Equal("HAUNTED HOUSE", card.LevelTittleLabel.text);
		Assert.Same(room.transform.Find("SPL"), room.StartPersonLocation);

		// A door pushed past the wall end is held inside it: (6 - 1) / 2.
		room.Exit.transform.localPosition = new Vector3(9, 0, 0);
		// No log is captured for this second edit; the final check refers to the first one.
		Run("edit 1");
		Assert.Equal(2.5f, room.Exit.transform.localPosition.x);
		Assert.DoesNotContain("Error:", log);
	}

	[Fact]
	public void G19_Editor_AFixedLevelIsLaidDoorToDoorAndPausesAtStart() {
		GameObject levelGo = Find("Level");
		Level level = levelGo.GetComponent<Level>();
		// The level's rooms as open in the editor: awake, with their doors chosen.
		Application.isPlaying = false;
		// With isPlaying false and every room awake, GenerateLevel lays the rooms door to door:
		// the first at z 4, the next 8 further at z 12, then shifted to x 10 for the last two.
		level.rooms.ForEach(r => r.gameObject.SetActive(true));
		Run("edit 1");
		Assert.Equal("sent GenerateLevel(@Level) to GeneratorLocation", Run("send GeneratorLocation GenerateLevel @Level"));
		Assert.Equal(new Vector3(0, 0, 4), level.rooms[0].transform.position);
		Assert.Equal(new Vector3(0, 0, 12), level.rooms[1].transform.position);
		Assert.Equal(new Vector3(10, 0, 11), level.rooms[2].transform.position);
		Assert.Equal(new Vector3(10, 0, 19), level.rooms[3].transform.position);

		levelGo.SetActive(true);
		// Activating the level and running a frame leaves time paused at scale 0.
		Run("frames 1");
		Assert.Equal(0f, Time.timeScale);
	}

	[Theory]
	[InlineData(testspeed.LoopType.none)]
	[InlineData(testspeed.LoopType.for_loop)]
	[InlineData(testspeed.LoopType.for_loop_no_count)]
	[InlineData(testspeed.LoopType.foreach_loop)]
	[InlineData(testspeed.LoopType.ListintForEach)]
	public void G20_TestSpeed_SumsItsListInTheChosenLoop(testspeed.LoopType type) {
		// Five items and three iterations; after a frame the private "lint" list holds 5 values
		// and the private "result" equals one sum of them, not three, for each loop type, and
		// stays 0 for none.
		testspeed ts = new GameObject("speed").AddComponent<testspeed>();
		ts.type = type;
		ts.Count = 5;
		ts.iterationCount = 3;
		Run("frames 1");
		BindingFlags f = BindingFlags.Instance | BindingFlags.NonPublic;
		List<int> list = (List<int>)typeof(testspeed).GetField("lint", f).GetValue(ts);
		Assert.Equal(5, list.Count);
		long sum = type == testspeed.LoopType.none ? 0 : list.Sum();
		Assert.Equal(sum, (long)typeof(testspeed).GetField("result", f).GetValue(ts));
	}

	[Fact]
	public void G20_SmallParts_ShadowHeldAtOffsetReceiverAndTestste() {
		Transform shadow = Find("Obama/Shadow").transform;
		// The shadow is moved off its place; a frame later y is held at -0.5 while x and z are
		// kept.
		shadow.localPosition = new Vector3(1, 3, 2);
		// The Receiver answers its three messages (a message with no receiver logs an error).
		string log = Log(() => {
			Run("frames 1");
			// Each of the three messages goes to the object named "testspeed"; an empty error log
			// means each found a receiver.
			foreach (string m in new[] { "StartGame", "Random", "Explode" }) Run("send testspeed " + m);
		});
		Assert.Equal(new Vector3(1, -0.5f, 2), shadow.localPosition);
		Assert.DoesNotContain("Error:", log);
		testste t = Find("testspeed").GetComponent<testste>();
		Assert.Equal(435435, t.sajhdaskjd);
	}

	static void PlayRound() {
		// Opens the level choice, clicks the Standard card and lets three frames pass so the round
		// is running.
		Run("send Smash GUI_ChooseLevelShow");
		Run("frames 1");
		Run("send \"Level Standard\" OnClick");
		Run("frames 3");
	}

	static Stuff First(prm.Goods kind) {
		// Enumerable.First throws when the first room holds no stuff of that kind; the match is
		// activated because it may be hidden.
		Stuff st = S.loc.currentLevel[0].allStuff.First(x => x.typeStuff == kind);
		st.gameObject.SetActive(true);
		return st;
	}

	[Theory]
	[InlineData(prm.Goods.cooler, 1f, 0, 10, 5, true, 10f, "EffectPrefabCoolerPickUp(Clone)")]
	[InlineData(prm.Goods.chair, 50f, 3, 30, 0, false, 20f, "EffectPrefabCrushFurniture(Clone)")]
	[InlineData(prm.Goods.cabinet, 250f, 25, 250, 0, false, 120f, "EffectPrefabCrushElectronic(Clone)")]
	public void Stuff_EachKindHasItsValuesAndGivesItsRewardsWhenDestroyed(prm.Goods kind, float health, int money, int score, int addtime, bool kinematic, float mass, string effect) {
		PlayRound();
		Stuff st = First(kind);
		// Each kind's starting values are checked in one array so a failure shows them all; none
		// of these three kinds explodes.
		Assert.Equal(new object[] { health, money, score, addtime, kinematic, mass, false }, new object[] { st.health, st.money, st.score, st.addtime, st.rig.isKinematic, st.rig.mass, st.expl });
		float time = S.TimeToEnd;
		prm.multiplier = 1.5f;
		tap.lastcond = true;
		S.animator.SetBool("Smash1", true);
		// A hit equal to full health with tap pressed and Smash1 playing destroys the piece; score
		// is truncated after the multiplier, e.g. chair 30 × 1.5 = 45, cabinet 375, cooler 15.
		st.PlayerHitMe(health);
		Assert.False(st.gameObject.activeSelf);
		Assert.Equal((int)(score * 1.5f), S.score);
		// One coin is spawned per money point, the round timer gains addtime and the kind's effect
		// is left active.
		Assert.Equal(money, Smash.coinsInGame.Count);
		Assert.Equal(time + addtime, S.TimeToEnd);
		Assert.Contains(S.Effects, e => e.activeSelf && e.name == effect);
	}

	[Fact]
	public void Stuff_FireExplodesHurtingNearThingsAndPushingFartherOnes() {
		PlayRound();
		Stuff fire = First(prm.Goods.fire), table = First(prm.Goods.table), sofa = First(prm.Goods.sofa), cooler = First(prm.Goods.cooler);
		// A room turned by the generator: the push follows the world offset, not the room's axes.
		S.loc.currentLevel[0].transform.rotation = Quaternion.Euler(0, 90, 0);
		Run("frames 1");
		// Fire explodes, with radius 5 and 100 damage, and is kinematic with mass 1000.
		Assert.Equal(new object[] { 1f, 0, 20, true, 5f, 100f, true, 1000f }, new object[] { fire.health, fire.money, fire.score, fire.expl, fire.explradius, fire.explDPS, fire.rig.isKinematic, fire.rig.mass });
		prm.multiplier = 1;
		tap.lastcond = true;
		S.animator.SetBool("Smash1", true);
		fire.PlayerHitMe(1);
		// The table 2.2 away takes 100 and breaks; the sofa at 5 is pushed 100 times its offset;
		// the cooler at 7.8 is left alone.
		Assert.False(fire.gameObject.activeSelf);
		Assert.False(table.gameObject.activeSelf);
		// 20 for the fire and 100 for the broken table, at multiplier 1.
		Assert.Equal(20 + 100, S.score);
		// The sofa's push is (0, 0, 500) in world space, 100 times its world offset of 5, checked
		// within 0.01; it also loses 20 health.
		Assert.True(Vector3.Distance(new Vector3(0, 0, 500), sofa.rig.lastForce) < 0.01f, sofa.rig.lastForce.ToString());
		Assert.Equal(80f, sofa.health);
		Assert.Equal(Vector3.zero, cooler.rig.totalForce);
		Assert.Contains(S.Effects, e => e.activeSelf && e.name == "EffectPrefabExplosion(Clone)");
	}

	[Theory]
	[InlineData(false, false, false, 20f, 50f)]
	[InlineData(false, true, false, 20f, 50f)]
	[InlineData(false, false, true, 20f, 50f)]
	[InlineData(false, true, true, 20f, 30f)]
	[InlineData(true, false, false, 20f, 30f)]
	[InlineData(true, false, false, 50f, 0f)]
	public void Stuff_HitLandsOnlyInDiscoOrPressedAndAnimatedAndZeroHealthDestroys(bool disco, bool pressed, bool animated, float dps, float left) {
		Run("frames 2");
		Stuff chair = First(prm.Goods.chair);
		// A hit lands in disco, or when tap is pressed and Smash2 plays together; pressed or
		// animated alone does nothing. A landed 20 takes the chair from 50 to 30, and 50 in disco
		// leaves 0 and hides it.
		prm.disco = disco ? 1 : 0;
		tap.lastcond = pressed;
		tap.lastcondf = 0;
		S.animator.SetBool("Smash2", animated);
		chair.PlayerHitMe(dps);
		Assert.Equal(left > 0, chair.gameObject.activeSelf);
		if (left > 0) Assert.Equal(left, chair.health);
	}

	[Fact]
	public void Door_HealthBreaksItOnceRuiningTheWallAndDisablingResetsIt() {
		Run("frames 2");
		S.loc.GenerateRandomRoom();
		Door door = S.loc.currentLevel[0].Exit;
		Wall wall = door.parentWall;
		Run("frames 1");
		tap.lastcond = true;
		// 60 leaves 40 with door and wall whole; the next 40 breaks both, shows ruin and solid
		// parts, hides the door mesh and places one wall-destroy effect at the door's x and z on
		// the ground.
		door.PlayerHitMe(60);
		Assert.Equal(40f, door.health);
		Assert.True(door.doorstate && wall.solidstate);
		Assert.False(wall.Ruine.activeSelf);
		door.PlayerHitMe(40);
		Assert.False(door.doorstate || wall.solidstate);
		Assert.True(wall.Ruine.activeSelf && wall.Solid.activeSelf);
		Assert.False(door.GetComponentInChildren<MeshRenderer>().enabled);
		GameObject fx = S.Effects.Single(e => e.name == "EffectPrefabWallDestroy(Clone)");
		Assert.Equal(new Vector3(door.transform.position.x, 0, door.transform.position.z), fx.transform.position);
		// A hit on a broken door keeps health at 0 and spawns no second effect, so breaking
		// happens once.
		door.PlayerHitMe(40);
		Assert.Equal(0f, door.health);
		Assert.Single(S.Effects, e => e.name == "EffectPrefabWallDestroy(Clone)");

		// Disabling the room resets the door to 100 and the wall to solid with the ruin hidden.
		S.loc.currentLevel[0].gameObject.SetActive(false);
		Assert.Equal(100f, door.health);
		Assert.True(wall.solidstate);
		Assert.False(wall.Ruine.activeSelf);
	}

	[Theory]
	[InlineData(true, 5f, 5f, true, true, 0.5f)]
	[InlineData(true, 6f, 4f, true, false, 0.38f)]
	[InlineData(false, 6f, 4f, false, true, 0.38f)]
	public void Wall_RuinCutsTheSolidPartToTheGapWithItsNeighbour(bool exit, float xr, float xl, bool leftShown, bool rightShown, float solidX) {
		Run("frames 1");
		Room room = S.loc.currentLevel[0];
		Wall wall = room.FrontWall, other = room.BackWall;
		wall.length = 10;
		wall.door.Exit = exit;
		wall.xr = xr;
		wall.xl = xl;
		other.xl = xl;
		other.xr = xr;
		wall.neighbour = other;
		// With a 10-long wall, equal gaps of 5 show both ruin ends; 6 and 4 show only the left end
		// on an exit wall and only the right end otherwise, moving the solid child to 0.38 instead
		// of 0.5.
		wall.CheckWallState(false);
		Assert.True(wall.Ruine.activeSelf);
		Assert.Equal(leftShown, wall.Ruine.transform.GetChild(0).gameObject.activeSelf);
		Assert.Equal(rightShown, wall.Ruine.transform.GetChild(1).gameObject.activeSelf);
		Assert.Equal(solidX, wall.Solid.transform.GetChild(0).localPosition.x, 4);
		// Restoring the wall hides the ruin and puts the solid child back at (0, -0.46, -0.01).
		wall.CheckWallState(true);
		Assert.False(wall.Ruine.activeSelf);
		Assert.Equal(new Vector3(0, -0.46f, -0.01f), wall.Solid.transform.GetChild(0).localPosition);
	}

	[Theory]
	[InlineData(prm.Bonus.clock, 0, 5f)]
	[InlineData(prm.Bonus.cofe, 3, 4f)]
	[InlineData(prm.Bonus.disco, 4, 7f)]
	[InlineData(prm.Bonus.mushroom, 1, 2f)]
	public void Bonus_PickupsAddTheirLevelsTimeAndStackPermanentGives9999(prm.Bonus b, int level, float each) {
		Run("frames 1");
		// Each bonus's level sets the time one pickup adds (clock 0 → 5, coffee 3 → 4, disco 4 →
		// 7, mushroom 1 → 2); two pickups add twice that.
		prm.currentlevelclock = prm.currentlevelcofe = prm.currentleveldisco = prm.currentlevelmushroom = level;
		Func<float> value = () => b == prm.Bonus.clock ? prm.clock : b == prm.Bonus.cofe ? prm.cofe : b == prm.Bonus.disco ? prm.disco : prm.mushroom;
		prm.clock = prm.cofe = prm.disco = prm.mushroom = 0;
		prm.PickupBonus(b);
		prm.PickupBonus(b);
		Assert.Equal(2 * each, value());
		prm.clock = prm.cofe = prm.disco = prm.mushroom = 0;
		// In permanent mode a single pickup sets the bonus to 9999 instead.
		prm.currentGameMode = prm.GameMode.permanent;
		prm.PickupBonus(b);
		Assert.Equal(9999f, value());
	}

	[Fact]
	public void Bonus_ClockFreezesTheRoundTimerAndCoffeeThenCoffeeSpeedEnds() {
		PlayRound();
		// Coffee doubles the animator speed and parents the speed effect to the player; clock and
		// coffee are then cut to 0.3 and 0.2.
		prm.PickupBonus(prm.Bonus.cofe);
		prm.PickupBonus(prm.Bonus.clock);
		Assert.Equal(2f, S.animator.speed);
		Assert.Same(S.Obama.transform, S.Effects.Single(e => e.name == "EffectPrefabSpeedBonus(Clone)").transform.parent);
		prm.cofe = 0.2f;
		prm.clock = 0.3f;
		float time = S.TimeToEnd;
		Run("frames 6");
		// While the clock runs the round timer stays frozen and freezelaunch is set; 20 frames
		// later both bonuses are gone, speed is back to 1 and about 0.5 has come off the timer.
		Assert.Equal(time, S.TimeToEnd);
		Assert.Equal(2f, S.animator.speed);
		Assert.True(prm.freezelaunch);
		Run("frames 20");
		Assert.False(prm.freezelaunch);
		Assert.Equal(1f, S.animator.speed);
		Assert.InRange(S.TimeToEnd, time - 0.6f, time - 0.4f);
	}

	[Fact]
	public void Bonus_EachDiscoRaisesTheMultiplierUntilItRunsOut() {
		PlayRound();
		float baseMultiplier = prm.multiplier;
		prm.PickupBonus(prm.Bonus.disco);
		prm.PickupBonus(prm.Bonus.disco);
		// The count reaches 3 after two pickups, and the multiplier triples its base, shown on the
		// label as "x" plus the value.
		Assert.Equal(3, prm.discocount);
		Assert.Equal(baseMultiplier * 3, prm.multiplier, 4);
		Assert.Equal("x" + prm.multiplier, S.MultiplayerLabel.text);
		// Disco cut to 0.1: two frames later the model is turned, three more frames put both
		// multiplier and rotation back.
		prm.disco = 0.1f;
		Run("frames 2");
		Assert.NotEqual(Quaternion.identity, S._obama.localRotation);
		Run("frames 3");
		Assert.Equal(baseMultiplier, prm.multiplier, 4);
		Assert.Equal(Quaternion.identity, S._obama.localRotation);
	}

	[Theory]
	[InlineData("Level Haunted", "GameMode.haunted", 10000, 10000, true)]
	[InlineData("Level Permanent", "GameMode.permanent", 19999, 20000, false)]
	[InlineData("Level Munchkin", "GameMode.munchkin", 30001, 30000, true)]
	[InlineData("Level Haunted", "GameMode.haunted", 0, 0, false)]
	[InlineData("Level Permanent", "GameMode.permanent", 1, 0, true)]
	public void LevelChoice_LockedModeIsBoughtWithEnoughMoneyElseTheNoMoneyPanelOpens(string name, string key, int money, int cost, bool unlocked) {
		Run("send Smash GUI_ChooseLevelShow");
		Run("frames 1");
		LevelChoice card = Find(name).GetComponent<LevelChoice>();
		Assert.True(card.LockLevelGO.activeSelf);
		card.CostLevel = cost;
		prm.AllMoney = money;
		Run("send \"" + name + "\" OnClick");
		// An unlock takes the cost, saves the mode key as 1 and shows PLAY without the lock; a
		// refusal keeps the money, shows OPEN and the no-money panel and turns off the Standard
		// card's collider. Neither starts the game panel.
		Assert.Equal(unlocked ? money - cost : money, prm.AllMoney);
		Assert.Equal(unlocked ? 1 : 0, PlayerPrefs.GetInt(key, 0));
		Assert.Equal(unlocked, card.StateLevel);
		Assert.Equal(unlocked ? "PLAY" : "OPEN", card.ButtonLabel.text);
		Assert.Equal(!unlocked, card.LockLevelGO.activeSelf);
		Assert.Equal(!unlocked, S.PanelNoMoney.activeSelf);
		Assert.Equal(unlocked, Find("Level Standard").GetComponent<BoxCollider>().enabled);
		Assert.False(S.IngamePanel.activeSelf);
		// Back closes the no-money panel and gives the cards their colliders back.
		Run("key Escape");
		Run("frames 1");
		Assert.False(S.PanelNoMoney.activeSelf);
		Assert.True(Find("Level Standard").GetComponent<BoxCollider>().enabled);
	}

	[Fact]
	public void ShopState_SaveLoadAndResetRoundTripWithFreeItemsOnlyOnAFirstLoad() {
		Run("frames 1");
		// The startup's OnApplicationPause(false) and Start load once each.
		Assert.Equal(2, PlayerPrefs.GetInt("LoadCount"));

		prm.currentlevelweapons[0] = false;
		prm.currentlevelskin[5] = prm.currentlevelhats[8] = prm.currentlevelhats[9] = true;
		prm.currentlevelcofe = 3;
		prm.currentSkin = "Skin Item 6";
		// Save, then break the values, then load: every saved flag and the coffee level come back,
		// skin 5 is both bought and in use, and the load count goes up to 3.
		prm.SaveCurrentShopStates();
		prm.currentlevelskin[5] = prm.currentlevelhats[8] = prm.currentlevelhats[9] = false;
		prm.currentlevelcofe = 0;
		prm.LoadCurrentShopStates();
		Assert.False(prm.currentlevelweapons[0]);
		Assert.True(prm.currentlevelskin[5] && prm.currentlevelhats[8] && prm.currentlevelhats[9]);
		Assert.Equal(3, prm.currentlevelcofe);
		Assert.True(S.shopSkin[5].use && S.shopSkin[5].buyed);
		Assert.Equal(3, PlayerPrefs.GetInt("LoadCount"));

		// After ClearShopStates the next load counts as a first load: the free weapon 0 and skin 0
		// are given again, bought extras are gone, the coffee level stays 3 and the count restarts
		// at 1.
		prm.ClearShopStates();
		prm.LoadCurrentShopStates();
		Assert.True(prm.currentlevelweapons[0]);
		Assert.False(prm.currentlevelskin[5] || prm.currentlevelhats[8] || prm.currentlevelhats[9]);
		Assert.Equal(3, prm.currentlevelcofe);
		Assert.True(S.shopSkin[0].use);
		Assert.False(S.shopSkin[5].use);
		Assert.Equal(1, PlayerPrefs.GetInt("LoadCount"));
	}
}
