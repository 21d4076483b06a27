/*
 * Tests that drive the game the way a player would, through text commands given to Run: frames,
 * send, key, touch and clip. Each test starts from the fresh state the base class builds. The
 * helpers below chain those commands into common actions: Play opens the mode chooser and starts a
 * round, Hit swings at a thing, and PickUp takes a bonus. Most tests then read the game's statics
 * and the labels in the scene. They end with NoErrors, so any exception the engine caught and
 * printed during the frames fails the test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The game's jobs G1-G10 played through the host's scene, then the rules they rest on.
/// </summary>
public class GamePlayTests : Fresh {
	/// <summary>
	/// Fails on the first "Error:" line in the captured console and shows up to 600 characters from
	/// that point. Call it last, so every frame the test ran has already been logged.
	/// </summary>
	void NoErrors() {
		string l = log.ToString();
		int i = l.IndexOf("Error:");
		// Math.Min keeps Substring in range. For example, a log of 650 characters with the error
		// at index 100 shows the last 550 characters.
		Assert.True(i < 0, i < 0 ? "" : l.Substring(i, Math.Min(600, l.Length - i)));
	}

	/// <summary>
	/// Two frames let the menu start, one frame lets the chooser appear, and six frames after the
	/// click let the round begin. For a locked card, the test must first set its GameMode
	/// PlayerPrefs key to 1, as G7 and G9 do.
	/// </summary>
	static void Play(string card) {
		Run("frames 2");
		Run("send Smash GUI_ChooseLevelShow");
		Run("frames 1");
		Run("send \"" + card + "\" OnClick");
		Run("frames 6");
	}

	/// <summary>
	/// Index 0 is the room the hero starts in. After Play, index 1 is the room already generated
	/// behind its exit. Once rooms are recycled, earlier entries become null, as in the room pool
	/// rule.
	/// </summary>
	static Room Level(int i) {
		return S.loc.currentLevel[i];
	}

	/// <summary>
	/// Activates the named child of room 0 before returning it, so the thing takes hits even if the
	/// level's setup hid it.
	/// </summary>
	static Stuff Thing(string name) {
		Transform t = Level(0).transform.Find(name);
		t.gameObject.SetActive(true);
		return t.GetComponent<Stuff>();
	}

	// The tap button held (the default clip sets Smash1), then the hero touches c.
	static void Hit(Component c) {
		// The press has to come before the touch. Without it, a hit leaves the target unharmed, as
		// the end of G5 checks.
		Run("send \"Tap Button\" OnPress true");
		S.Obama.SendMessage("OnTriggerEnter", c.GetComponent<Collider>());
	}

	static void PickUp(prm.Bonus type) {
		// Uses the first bonus under room 0, including an inactive one, and overwrites its type.
		// That one object can therefore serve every bonus kind in G7. The assertion below requires
		// pickup to hide the bonus.
		Bonuses b = Level(0).GetComponentsInChildren<Bonuses>(true)[0];
		b.gameObject.SetActive(true);
		b.typeBonus = type;
		b.SendMessage("OnTriggerEnter", S.Obama.GetComponent<Collider>());
		Assert.False(b.gameObject.activeSelf);
	}

	[Fact]
	public void G1_Launch_MenuWithStartCoinsAndSavedGear() {
		// Saved before the first frames, so startup reads it. "Weapone Item 3" corresponds to
		// shopWeapon[2] and ShowRoomWeapons[2] in the checks below.
		PlayerPrefs.SetString("currentweapone", "Weapone Item 3");
		PlayerPrefs.SetInt("doublecoin", 1);
		Run("frames 3");
		// With no SmashMoney saved, the player starts with 1000 coins.
		Assert.Equal(1000, prm.AllMoney);
		Assert.Equal(1000, PlayerPrefs.GetInt("SmashMoney"));
		Assert.Equal("1000", S.GeneralMoneyLabel.text);
		Assert.Equal("1000", S.MoneyShopLabel.text);
		Assert.Equal("0", S.GeneralScoreLabel.text);
		Assert.Equal("MusicMenu", S.MusicSource.clip.name);
		Assert.True(S.GeneralPanel.activeSelf && S.MainScene.activeSelf);
		Assert.Same(S.shopWeapon[2].Attach.GetComponent<Weapone>(), S.currentWeapone);
		Assert.Same(S.rootWeapone.transform, S.currentWeapone.transform.parent);
		Assert.True(S.currentWeapone.gameObject.activeSelf);
		Assert.False(S.shopWeapon[0].Attach.activeSelf);
		Assert.True(S.ShowRoomWeapons[2].activeSelf);
		Assert.False(S.ShowRoomWeapons[0].activeSelf);
		Assert.False(S.animator.GetBool("OneHandWeapone"));
		Assert.True(S.shopSkin[0].Attach.activeSelf);
		Assert.True(S.MagnitButton.activeSelf);
		// While doublecoin is saved as 1, the doubler button stays hidden and the magnet button is
		// shown.
		Assert.False(S.DoublerButton.activeSelf);
		NoErrors();
	}

	[Fact]
	public void G2_ChooseMode_LockedBoughtWithCoinsThenPlayed() {
		Run("frames 2");
		Run("send Smash GUI_ChooseLevelShow");
		Run("frames 1");
		LevelChoice haunted = Find("Level Haunted").GetComponent<LevelChoice>();
		Assert.Equal("PLAY", Find("Level Standard/Level Button Label").GetComponent<UILabel>().text);
		Assert.Equal("HAUNTED HOUSE", haunted.LevelTittleLabel.text);
		Assert.Equal("10000", haunted.CostLevelLabel.text);
		Assert.True(haunted.LockLevelGO.activeSelf);
		Assert.Equal("ico_haunted_house_locked", haunted.StateLevelSprite.spriteName);
		Assert.Equal("OPEN", haunted.ButtonLabel.text);

		// The mode costs 10000 and the player has 1000 coins. The click therefore opens the
		// no-money panel, disables the card colliders and leaves both the coins and the mode's
		// flag untouched.
		Run("send \"Level Haunted\" OnClick");
		Assert.True(S.PanelNoMoney.activeSelf);
		Assert.False(haunted.GetComponent<BoxCollider>().enabled);
		Assert.Equal(1000, prm.AllMoney);
		Assert.Equal(0, PlayerPrefs.GetInt("GameMode.haunted"));
		// While the panel is open no card takes a touch.
		Assert.Equal("Level Standard can't be touched: its collider is disabled", Run("send \"Level Standard\" OnClick"));
		Assert.False(S.IngamePanel.activeSelf);

		// Escape closes the panel. With 11000 added there are 12000 coins, and buying for 10000
		// leaves the 2000 checked below. The first click only unlocks the mode; the second click
		// at 169 plays it.
		Run("key Escape");
		Run("frames 1");
		prm.AddMoney(11000);
		Run("send \"Level Haunted\" OnClick");
		Assert.Equal(2000, prm.AllMoney);
		Assert.Equal("2000", S.ChoiceMoneyLabel.text);
		Assert.Equal(1, PlayerPrefs.GetInt("GameMode.haunted"));
		Assert.False(haunted.LockLevelGO.activeSelf);
		Assert.Equal("ico_haunted_house", haunted.StateLevelSprite.spriteName);
		Assert.Equal("PLAY", haunted.ButtonLabel.text);
		Assert.False(S.IngamePanel.activeSelf);

		Run("send \"Level Haunted\" OnClick");
		Run("frames 1");
		Assert.Equal(prm.GameMode.haunted, prm.currentGameMode);
		Assert.True(S.IngamePanel.activeSelf);
		Assert.False(S.ChoosePanel.activeSelf || S.GeneralPanel.activeSelf);
		NoErrors();
	}

	[Fact]
	public void G3_PlayARound_ResultsBankTheRound() {
		// Each frame is 1/30 s here. After Play's frames, the 3-second round already shows 0:02,
		// and 90 frames later it is over.
		S.TimeOnRound = 3;
		Play("Level Standard");
		Assert.True(Level(0).gameObject.activeSelf);
		Assert.Equal("0:02", S.timerLabel.text);
		Assert.Equal("MusicInGame", S.MusicSource.clip.name.Substring(0, 11));
		// Breaking the chair scores 30 and drops coins. Touching one coin adds 1 to the round's
		// money.
		Hit(Thing("Chair"));
		GameObject coin = S.loc.Coins[0];
		S.Obama.SendMessage("OnTriggerEnter", coin.GetComponent<Collider>());
		Assert.Equal(30, S.score);
		Assert.Equal(1, S.money);

		Run("frames 90");
		Assert.True(S.ResultsPanel.activeSelf);
		Assert.Equal("30", S.ScoreResultsLabel.text);
		Assert.Equal("1", S.MoneyResultsLabel.text);
		// The round's coin is banked: 1000 + 1 = 1001. With no saved high score, 30 counts as a
		// new record.
		Assert.Equal(1001, prm.AllMoney);
		Assert.Equal(30, PlayerPrefs.GetInt("SmashHighScore"));
		Assert.True(S.newRecord.enabled && S.NewRecordResults.enabled);
		Assert.All(S.loc.Coins, c => Assert.False(c.activeSelf));
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal("MusicResults", S.MusicSource.clip.name);

		// Back turns the results into the menu after the fade.
		Run("key Escape");
		// The fade back to the menu finishes within these 40 frames, even though timeScale was
		// left at 0 by the results.
		Run("frames 40");
		Assert.True(S.GeneralPanel.activeSelf);
		Assert.False(S.ResultsPanel.activeSelf || S.IngamePanel.activeSelf);
		Assert.False(prm.rayRoom);
		Assert.Equal("1001", S.GeneralMoneyLabel.text);
		Assert.Equal("30", S.GeneralScoreLabel.text);
		NoErrors();
	}

	[Fact]
	public void G4_MoveHero_JoystickRunsAndCoffeeDoublesSpeed() {
		Play("Level Standard");
		ThirdPersonController tpc = S.Obama.GetComponent<ThirdPersonController>();
		Vector3 start = S._obama.position;
		// The joystick's centre is at screen (200, 200): a finger 100 px to its right.
		Run("send \"Touch Area\" OnPress true");
		Run("touch 300 200");
		Run("frames 4");
		Assert.Equal(5f, tpc.moveSpeed);
		Assert.Equal(1f, tpc.moveDirection.x, 3);
		Assert.Equal(0f, tpc.moveDirection.z, 3);
		Assert.True(S.animator.GetBool("Run"));
		// The expected x is a move over three frames: 3 × 5 / 30 = 0.5 units, with no change along
		// z.
		Assert.Equal(start.x + 3 * 5f / 30, S._obama.position.x, 3);
		Assert.Equal(start.z, S._obama.position.z, 3);

		// While the coffee timer is positive, the move speed doubles from 5 to 10.
		prm.cofe = 5;
		Run("frames 1");
		Assert.Equal(10f, tpc.moveSpeed);

		Run("touch off");
		Run("send \"Touch Area\" OnPress false");
		Run("frames 2");
		Assert.False(S.animator.GetBool("Run"));
		Assert.Equal(0f, tpc.moveSpeed);
		// Letting go stops the run, zeroes the speed and re-centres the knob.
		Assert.Equal(Vector3.zero, Find("Joystick Knob").transform.localPosition);
		NoErrors();
	}

	[Fact]
	public void G5_Smash_HitsBreakATableForScoreCoinsAndEffect() {
		Play("Level Standard");
		Stuff table = Thing("Table01");
		// Each hit takes the table down 50, and the second one breaks it. Breaking it scores 100,
		// shown both in the score label and in the newest bubble, and releases 10 coins.
		Hit(table);
		Assert.True(S.animator.GetBool("Smash1"));
		Assert.Equal(50f, table.health);
		Assert.True(table.gameObject.activeSelf);
		Hit(table);
		Assert.False(table.gameObject.activeSelf);
		Assert.Equal(100, S.score);
		Assert.Equal("100", S.scoreLabel.text);
		Assert.Equal("100", S.Bubbles.Last().GetComponent<UILabel>().text);
		Assert.Equal(10, S.loc.Coins.Count(c => c.activeSelf));
		GameObject crush = S.Effects.Single(e => e.name.StartsWith("EffectPrefabCrushFurniture"));
		// The crush effect sits under the table's starting point, not where the table ended up,
		// and is lowered to y = 0.
		Vector3 at = table.transform.parent.TransformPoint(table.iniPos);
		Assert.Equal(new Vector3(at.x, 0, at.z), crush.transform.position);
		Assert.True(crush.activeSelf);

		// Without the tap held, a hit does nothing.
		Run("send \"Tap Button\" OnPress false");
		Stuff chair = Thing("Chair");
		S.Obama.SendMessage("OnTriggerEnter", chair.GetComponent<Collider>());
		// The chair's health is still 50, so the untapped touch did nothing.
		Assert.Equal(50f, chair.health);
		NoErrors();
	}

	[Theory]
	[InlineData("Smash", true, true, true)]
	[InlineData("slash", false, false, true)]
	[InlineData("slash2", true, false, false)]
	[InlineData("slash3", false, true, false)]
	[InlineData("Knife1", false, false, true)]
	[InlineData("Knife3", false, true, false)]
	public void G5_TapCombo_FlagsFollowThePlayingClip(string clip, bool s1, bool s2, bool s3) {
		Play("Level Standard");
		// Both flags are set beforehand, so each case checks which flags the press clears as well
		// as which it sets, for the clip that is playing.
		S.animator.SetBool("Smash2", true);
		S.animator.SetBool("Smash3", true);
		Run("clip " + clip);
		Run("send \"Tap Button\" OnPress true");
		Assert.Equal(new[] { s1, s2, s3 }, new[] { "Smash1", "Smash2", "Smash3" }.Select(S.animator.GetBool));
		// Every press leaves the static tap.lastcondf at 0.2, whatever the clip.
		Assert.Equal(0.2f, tap.lastcondf);
		NoErrors();
	}

	[Fact]
	public void G5_CoolerAddsTimeAndFireExplodes() {
		Play("Level Standard");
		float left = S.TimeToEnd;
		Hit(Thing("Cooler"));
		// Hitting the cooler adds exactly 5 seconds to the round timer and shows it in
		// AddTimeLabel.
		Assert.Equal(left + 5, S.TimeToEnd);
		Assert.Equal("+5 seconds", S.AddTimeLabel.text);
		Assert.Contains(S.Effects, e => e.activeSelf && e.name.StartsWith("EffectPrefabCoolerPickUp"));

		// The fire at (3, 3) breaks the table 2.2 away and pushes the chair 5.4 away.
		Stuff table = Thing("Table01"), chair = Thing("Chair");
		Hit(Thing("Fire"));
		Assert.False(table.gameObject.activeSelf);
		Assert.Equal(50f, chair.health);
		// The chair is too far away to be damaged, but it receives this exact impulse from the
		// fire.
		Assert.Equal(new Vector3(-500, 0, -200), chair.rig.lastForce);
		Assert.Equal(ForceMode.Impulse, chair.rig.lastForceMode);
		Assert.Contains(S.Effects, e => e.activeSelf && e.name.StartsWith("EffectPrefabExplosion"));
		NoErrors();
	}

	[Fact]
	public void G5_BrokenDoorRuinsItsWall() {
		Play("Level Standard");
		Door door = Level(0).Exit;
		Hit(door);
		Assert.Equal(50f, door.health);
		Assert.False(door.parentWall.Ruine.activeSelf);
		// The second hit breaks the door. One more frame lets the wall switch to its ruin, hide
		// the door mesh and place dust at floor height.
		Hit(door);
		Run("frames 1");
		Assert.False(door.doorstate);
		Assert.False(door.parentWall.solidstate);
		Assert.True(door.parentWall.Ruine.activeSelf);
		Assert.False(door.GetComponentInChildren<MeshRenderer>().enabled);
		GameObject dust = S.Effects.Single(e => e.name.StartsWith("EffectPrefabWallDestroy"));
		Assert.Equal(0f, dust.transform.position.y);
		NoErrors();
	}

	[Fact]
	public void G6_CollectCoins_DoublerAndMagnet() {
		Play("Level Standard");
		Hit(Thing("Chair"));
		// Takes a snapshot, because a collected coin drops out of coinsInGame. Breaking the chair
		// yields exactly 3 coins.
		List<GameObject> coins = S.loc.Coins.ToList();
		Assert.Equal(3, coins.Count);
		S.Obama.SendMessage("OnTriggerEnter", coins[0].GetComponent<Collider>());
		Assert.Equal(1, S.money);
		Assert.Equal("1", S.moneyLabel.text);
		Assert.False(coins[0].activeSelf);
		Assert.False(Smash.coinsInGame.Contains(coins[0].transform));
		prm.doublecoin = true;
		S.Obama.SendMessage("OnTriggerEnter", coins[1].GetComponent<Collider>());
		// With the doubler on, the second coin is worth 2, so the total is 1 + 2 = 3.
		Assert.Equal(3, S.money);

		prm.magnit = true;
		Run("frames 1");
		Rigidbody rb = coins[2].GetComponent<Rigidbody>();
		// The magnet pushes a remaining coin toward the hero and one unit up, with the raw offset
		// as the force and no normalising.
		Assert.Equal(S._obama.position - coins[2].transform.position + Vector3.up, rb.lastForce);
		NoErrors();
	}

	[Fact]
	public void G7_Bonuses_EachStartsAndRunsOut() {
		Play("Level Standard");
		float left = S.TimeToEnd;
		PickUp(prm.Bonus.clock);
		// The freeze lasts 5 seconds. For 30 frames (1 s) the round timer does not move. After 155
		// frames in all, the freeze has ended and the timer runs again.
		Assert.InRange(prm.clock, 4.8f, 5f);
		Assert.True(prm.freezelaunch);
		Run("frames 30");
		Assert.Equal(left, S.TimeToEnd);
		Run("frames 125");
		Assert.False(prm.freezelaunch);
		Assert.True(S.TimeToEnd < left);

		PickUp(prm.Bonus.disco);
		// Disco doubles the multiplier and spins the hero. After the 90 frames below, both are
		// back to x1 and identity rotation.
		Assert.Equal("x2", S.MultiplayerLabel.text);
		Run("frames 3");
		Assert.NotEqual(Quaternion.identity, S._obama.localRotation);
		Run("frames 90");
		Assert.Equal("x1", S.MultiplayerLabel.text);
		Assert.Equal(Quaternion.identity, S._obama.localRotation);

		PickUp(prm.Bonus.cofe);
		// Coffee doubles the animator speed for about a second (32 frames).
		Assert.Equal(2f, S.animator.speed);
		Run("frames 32");
		Assert.Equal(1f, S.animator.speed);

		PickUp(prm.Bonus.mushroom);
		Stuff cabinet = Thing("Cabinet01");
		Hit(cabinet);
		Assert.False(cabinet.gameObject.activeSelf);
		// With the mushroom, the cabinet breaks in one hit. It is the only thing broken this
		// round, so its worth is 250.
		Assert.Equal(250, S.score);
		NoErrors();
	}

	[Fact]
	public void G7_PermanentMode_NewRoomChangesTheBonus() {
		PlayerPrefs.SetInt("GameMode.permanent", 1);
		Play("Level Permanent");
		Assert.False(Level(0).GetComponentsInChildren<Bonuses>(true)[0].gameObject.activeSelf);
		// In permanent mode the room's bonus object stays hidden. Exactly one bonus timer is set
		// above 9000, which is long enough to last the game.
		Assert.Single(new[] { prm.clock, prm.cofe, prm.disco, prm.mushroom }, t => t > 9000);
		NoErrors();
	}

	[Fact]
	public void G8_AdvanceThroughRooms_NextRoomGeneratedAndCounted() {
		Play("Level Standard");
		Assert.Equal(2, S.loc.currentLevel.Count);
		Assert.Equal("Room 1", S.RoomNumberLabel.text);
		Assert.Equal("x1", S.MultiplayerLabel.text);
		// Standing on room 1's floor counts as entering room 2. That generates a third room
		// numbered 3 and raises the multiplier by 0.1.
		S._obama.position = Level(1).Floor.position + Vector3.up * 0.5f;
		Run("frames 4");
		Assert.Equal(2, prm.currentNumberOfRoom);
		Assert.Equal(3, S.loc.currentLevel.Count);
		Assert.Equal(3, Level(2).NumberOfRoom);
		Assert.Equal("Room 2", S.RoomNumberLabel.text);
		Assert.Equal("x1.1", S.MultiplayerLabel.text);
		// Walking back does not lower the count.
		S._obama.position = Level(0).Floor.position + Vector3.up * 0.5f;
		Run("frames 4");
		Assert.Equal("Room 2", S.RoomNumberLabel.text);
		Assert.Equal(3, S.loc.currentLevel.Count);
		// A new game past the third room starts counting from the first again.
		S.loc.GenerateRandomRoom();
		Run("send GeneratorLocation NewGame");
		Assert.Equal(1, Level(0).NumberOfRoom);
		NoErrors();
	}

	[Fact]
	public void G9_Haunted_OnePossessedThingGlowsAndPushesAway() {
		PlayerPrefs.SetInt("GameMode.haunted", 1);
		Play("Level Haunted");
		// Exactly one thing is possessed, never a fire or a cooler, and it glows. With the hero 1
		// unit along -x, the push points along +x with a size of 0.08 × its mass.
		Stuff ghost = Level(0).allStuff.Single(s => s.Obscessed);
		Assert.NotEqual(prm.Goods.fire, ghost.typeStuff);
		Assert.NotEqual(prm.Goods.cooler, ghost.typeStuff);
		Assert.True(ghost.shiny.gameObject.activeInHierarchy);
		S._obama.position = ghost.transform.position + new Vector3(-1, 0, 0);
		Run("frames 1");
		Assert.Equal(new Vector3(ghost.rig.mass * 0.08f, 0, 0), ghost.rig.lastForce);
		Assert.Equal(ForceMode.Impulse, ghost.rig.lastForceMode);
		ghost.RemoveObscessed();
		// Clears the recorded force, so the frame below shows that a thing no longer possessed is
		// not pushed.
		ghost.rig.lastForce = Vector3.zero;
		Run("frames 1");
		Assert.Equal(Vector3.zero, ghost.rig.lastForce);
		NoErrors();
	}

	[Fact]
	public void G10_PauseResumeAndBackToMenuThenQuit() {
		Play("Level Standard");
		Run("send pauseToggle OnClick");
		Assert.Equal(0f, Time.timeScale);
		Assert.True(S.PausePanel.activeSelf);
		float left = S.TimeToEnd;
		Run("frames 10");
		// While paused the round timer is frozen. The first Escape resumes play, and a second
		// Escape pauses again.
		Assert.Equal(left, S.TimeToEnd);

		Run("key Escape");
		Run("frames 1");
		Assert.Equal(1f, Time.timeScale);
		Assert.False(S.PausePanel.activeSelf);
		Assert.True(S.pauseToggle.value);

		Run("key Escape");
		Run("frames 1");
		Assert.Equal(0f, Time.timeScale);
		Assert.True(S.PausePanel.activeSelf);

		// The event mask is saved so the test can check it is restored. Input is blocked while
		// returning to the menu and allowed again after the fade, with the hero back at room 0's
		// start.
		int mask = S.NGUIcamera.eventReceiverMask.value;
		Run("send Smash GUI_FromPauseToGeneral");
		Run("frames 2");
		Assert.Equal(0, S.NGUIcamera.eventReceiverMask.value);
		Run("frames 70");
		Assert.Equal(mask, S.NGUIcamera.eventReceiverMask.value);
		Assert.True(S.GeneralPanel.activeSelf && S.MainScene.activeSelf);
		Assert.False(S.IngamePanel.activeSelf || S.PausePanel.activeSelf);
		Assert.Equal(Color.clear, S.FadeSprite.color);
		Assert.Equal("MusicMenu", S.MusicSource.clip.name);
		Assert.Equal(S.loc.currentLevel[0].StartPersonLocation.position, S._obama.position);

		// On the menu the first Back shows more apps, the second saves and quits after the fade.
		Run("key Escape");
		Run("frames 1");
		// On the menu, the first Escape does not quit. The second saves the current weapon, here
		// the default "Weapone Item 1", and quits 40 frames later.
		Assert.False(Application.quitCalled);
		Run("key Escape");
		Run("frames 1");
		Assert.Equal("Weapone Item 1", PlayerPrefs.GetString("currentweapone"));
		Run("frames 40");
		Assert.True(Application.quitCalled);
		NoErrors();
	}

	// Each turn of the previous room's exit and the next room's entry: the rooms meet door to door,
	// also for a third room after a turned one.
	[Theory]
	[InlineData(Room.DoorPos.front, Room.DoorPos.back)]
	[InlineData(Room.DoorPos.front, Room.DoorPos.front)]
	[InlineData(Room.DoorPos.front, Room.DoorPos.left)]
	[InlineData(Room.DoorPos.front, Room.DoorPos.right)]
	[InlineData(Room.DoorPos.right, Room.DoorPos.back)]
	[InlineData(Room.DoorPos.right, Room.DoorPos.front)]
	[InlineData(Room.DoorPos.right, Room.DoorPos.left)]
	[InlineData(Room.DoorPos.right, Room.DoorPos.right)]
	[InlineData(Room.DoorPos.back, Room.DoorPos.back)]
	[InlineData(Room.DoorPos.back, Room.DoorPos.front)]
	[InlineData(Room.DoorPos.back, Room.DoorPos.left)]
	[InlineData(Room.DoorPos.back, Room.DoorPos.right)]
	[InlineData(Room.DoorPos.left, Room.DoorPos.back)]
	[InlineData(Room.DoorPos.left, Room.DoorPos.front)]
	[InlineData(Room.DoorPos.left, Room.DoorPos.left)]
	[InlineData(Room.DoorPos.left, Room.DoorPos.right)]
	public void Rule_RoomPlacement_EnterDoorMeetsPreviousExitDoor(Room.DoorPos exit, Room.DoorPos enter) {
		Run("frames 1");
		GeneratorLocation loc = S.loc;
		loc.currentLevel.ForEach(r => r.gameObject.SetActive(false));
		loc.currentLevel.Clear();
		// Starts from an empty room list and generation count, so the three rooms below are the
		// only ones placed.
		prm.currentGenerateNumberOfRoom = 0;
		Room[] rooms = loc.GetComponentsInChildren<Room>(true).Take(3).ToArray();
		Room.DoorPos[] enters = { Room.DoorPos.none, enter, Room.DoorPos.back };
		// The middle room's exit is right when its entry is front, and front otherwise, so its two
		// doors never share a wall. The third room only needs an entry.
		Room.DoorPos[] exits = { exit, enter == Room.DoorPos.front ? Room.DoorPos.right : Room.DoorPos.front, Room.DoorPos.none };
		for (int i = 0; i < 3; i++) {
			rooms[i].EnterDoor = enters[i];
			rooms[i].ExitDoor = exits[i];
			// On an inactive room CheckDoorsInRoom finds no walls, so the old door flags are cleared here.
			foreach (Door d in rooms[i].GetComponentsInChildren<Door>(true)) d.Enter = d.Exit = false;
			rooms[i].CheckDoorsInRoom();
			// Doors off the walls' middles: the offsets must line up too.
			if (rooms[i].Exit) rooms[i].Exit.transform.localPosition = new Vector3(1, 0, 0);
			if (rooms[i].Enter) rooms[i].Enter.transform.localPosition = new Vector3(-0.5f, 0, 0);
			// Each room is the only source for its call, so GenerateRandomRoom has to place
			// exactly that room.
			loc.sourceRooms = new List<Room> { rooms[i] };
			loc.GenerateRandomRoom();
		}
		for (int i = 1; i < 3; i++) {
			Vector3 a = rooms[i - 1].Exit.transform.position, b = rooms[i].Enter.transform.position;
			// Only x and z must meet, within 0.01; height is not compared.
			Assert.True(Mathf.Abs(a.x - b.x) < 0.01f && Mathf.Abs(a.z - b.z) < 0.01f, "room " + i + ": exit at " + a + ", enter at " + b);
		}
		NoErrors();
	}

	[Fact]
	public void Rule_RoomPool_AtMostThreeActiveOldestRecycled() {
		Run("frames 2");
		GeneratorLocation loc = S.loc;
		Room first = Level(0);
		// After startup the list holds one room. Entries are nulled, not removed, so the list
		// grows by one per call: 1 + 4 calls gives the 5 entries checked below, of which 3 are
		// active.
		loc.GenerateRandomRoom();
		loc.GenerateRandomRoom();
		Assert.False(loc.sourceRooms.Contains(first));
		loc.GenerateRandomRoom();
		// The third call switches the oldest room off, nulls its entry and returns it alone to
		// sourceRooms.
		Assert.Null(loc.currentLevel[0]);
		Assert.False(first.gameObject.activeSelf);
		Assert.Equal(new[] { first }, loc.sourceRooms);
		Assert.Equal(3, loc.currentLevel.Count(r => r != null && r.gameObject.activeSelf));
		Room second = Level(1);
		loc.GenerateRandomRoom();
		Assert.Null(loc.currentLevel[1]);
		Assert.Equal(new[] { second }, loc.sourceRooms);
		Assert.Equal(5, loc.currentLevel.Count);
		Assert.Equal(3, loc.currentLevel.Count(r => r != null && r.gameObject.activeSelf));
		NoErrors();
	}

	[Theory]
	[InlineData(prm.GameMode.standard, 3, 0f, "x1.2")]
	[InlineData(prm.GameMode.standard, 3, 5f, "x2.4")]
	[InlineData(prm.GameMode.munchkin, 3, 5f, "x4")]
	public void Rule_Multiplier_NormalDiscoAndMunchkin(prm.GameMode mode, int room, float disco, string label) {
		// Standard mode gives 1 + 0.1 for each room after the first: room 3 is x1.2, and disco
		// with discocount 2 doubles it to x2.4. Munchkin shows munchkinNumberOfRoom (x4), and
		// disco leaves it unchanged.
		Run("frames 2");
		prm.currentGameMode = mode;
		prm.currentNumberOfRoom = room;
		prm.munchkinNumberOfRoom = 4;
		prm.disco = disco;
		prm.discocount = 2;
		S.UpdateMultiplayer();
		Assert.Equal(label, S.MultiplayerLabel.text);
	}

	// The entry's neighbour is the previous room: cleared means a new room, otherwise a revisit.
	[Theory]
	[InlineData(true, 1, 2)]
	[InlineData(false, 3, 2)]
	[InlineData(false, 1, 1)]
	public void Rule_Munchkin_NewRoomCountsUpRevisitDown(bool cleared, int before, int after) {
		Play("Level Standard");
		prm.currentGameMode = prm.GameMode.munchkin;
		prm.munchkinNumberOfRoom = before;
		if (cleared) foreach (Stuff s in Level(0).allStuff) s.gameObject.SetActive(false);
		// If room 0 was cleared, the count goes up (1 → 2). Otherwise it goes down (3 → 2), but it
		// does not drop below 1.
		S.CheckRoomForMunchkin(Level(1));
		Assert.Equal(after, prm.munchkinNumberOfRoom);
		Assert.Equal("x" + after, S.MultiplayerLabel.text);
		NoErrors();
	}

	[Theory]
	[InlineData(125.7f, "2:05")]
	[InlineData(70.5f, "1:10")]
	[InlineData(0f, "0:00")]
	public void Rule_FloatToTime_TimerLabel(float seconds, string label) {
		Run("frames 2");
		S.TimeToEnd = seconds;
		// The label reads minutes, then seconds as two digits without fraction: 125.7 s shows
		// "2:05". The four frames take about 0.13 s, which does not change these labels.
		Run("frames 4");
		Assert.Equal(label, S.timerLabel.text);
	}

	// The record is checked on the round's score before the money is banked and both are zeroed.
	[Theory]
	[InlineData(false, 50, false)]
	[InlineData(true, 10, true)]
	public void Rule_RoundEnd_RecordCheckThenBankThenZero(bool viaPause, int saved, bool record) {
		// The round's 7 coins are banked onto the saved 400, giving 407, by either the results
		// path or the pause path. A 30 beats a saved 10 but not a saved 50.
		PlayerPrefs.SetInt("SmashMoney", 400);
		PlayerPrefs.SetInt("SmashHighScore", saved);
		Play("Level Standard");
		S.UpdateScore(30);
		S.UpdateMoney(7);
		if (viaPause) {
			Run("send Smash StopGame");
			Run("send Smash GUI_FromPauseToGeneral");
			Run("frames 40");
		} else {
			S.ShowResults();
		}
		Assert.Equal(record, S.newRecord.enabled);
		Assert.Equal(record ? 30 : saved, prm.HighScore);
		Assert.Equal(record ? 30 : saved, PlayerPrefs.GetInt("SmashHighScore"));
		Assert.Equal(407, prm.AllMoney);
		Assert.Equal(407, PlayerPrefs.GetInt("SmashMoney"));
		Assert.Equal(0, S.money);
		Assert.Equal(0, S.score);
		Assert.Equal("407", S.GeneralMoneyLabel.text);
		Assert.Equal("0", S.scoreLabel.text);
		NoErrors();
	}
}
