/*
 * Plays whole matches through a GameHost, then checks the screen text it returns and the game's
 * static state. Each test starts from TestGame.Fresh, often fixes Random.seed, enters a mode and
 * map with TestGame.Match, and moves time on with host.Do commands ("wait", "press", "click",
 * "drag", "show") or host.Frames. KillAll aims the player's controller at enemies and holds the
 * fire button, and LookUp points the controller straight up so shots go into the air. Spawn and
 * GiveSkill put a paused enemy into a chosen AI state through reflection, and Slots reads the
 * gangster slot counters. Most of what the tests touch is static (GameData, Player, the managers'
 * counters), so steps run in a fixed order and some cases reset a flag or counter before the next
 * one.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MatchTests
{
	/// <summary>Holds the fire button on the living enemies of the tags, aiming at one (head or body) every frame,
	/// until none is left (with waves: until play ends); returns the kinds aimed at.</summary>
	static string KillAll(GameHost host, bool head, bool waves, params string[] tags)
	{
		var kinds = new System.Collections.Generic.List<string>();
		// Stops after 3000 passes, or as soon as the game leaves GAMEPLAY, so a match that ends or
		// an enemy that never dies cannot hang the test.
		for (int i = 0; i < 3000 && GameData.gameState == GameState.GAMEPLAY; i++)
		{
			// The tags are searched in the order given and the first living match is taken, so
			// with "Gangsters", "Zombie" every gangster is aimed at before any zombie.
			GameObject e = tags.SelectMany(GameObject.FindGameObjectsWithTag).FirstOrDefault();
			if (e == null && !waves) break;
			if (e != null)
			{
				// A head shot aims 0.14 above the child named "head", a body shot 0.9 above the
				// enemy's root. The point is worked out again on every pass, so a moving enemy
				// stays in the sights.
				GameSniper.playerController.LookAt(head ? e.transform.Find("head").position + Vector3.up * 0.14f : e.transform.position + Vector3.up * 0.9f);
				// Each name is kept once, in the order first seen, so the result reads like
				// "zombie(Clone) sangshi(Clone)" however many of each died.
				if (!kinds.Contains(e.name)) kinds.Add(e.name);
			}
			// The button is only pressed or released when its state has to change: held while a
			// target exists, let go when none is left (between waves, when waves are on).
			// Otherwise one frame passes with the button as it is.
			if ((e != null) != Player.bPressedFireBtn) host.Do(e != null ? "press FireBtn" : "release FireBtn");
			else host.Frames(1);
		}
		// Leaves the button released, so the steps after KillAll start from a known input state.
		if (Player.bPressedFireBtn) host.Do("release FireBtn");
		return string.Join(" ", kinds);
	}

	static void LookUp() => GameSniper.playerController.LookAt(GameSniper.playerController.position + Vector3.up);

	/// <summary>Places a copy of the enemy prefab at the given offset from the player, facing the player, runs its
	/// Start with the game paused, so its AI has not moved yet, and puts it in the given state.</summary>
	static MonoBehaviour Spawn(GameHost host, GameObject prefab, float ahead, string state)
	{
		Transform player = GameObject.Find("PlayerObj").transform;
		// The copy is placed `ahead` units along world +z (Vector3.forward) from the player. A
		// negative value, such as -20, puts it behind the player.
		GameObject e = (GameObject)Object.Instantiate(prefab, player.position + Vector3.forward * ahead, Quaternion.identity);
		// Turns in yaw only, by looking at the player's position moved to the enemy's own height.
		e.transform.LookAt(new Vector3(player.position.x, e.transform.position.y, player.position.z));
		// The frame runs while the game is paused, so the new copy gets its Start call without
		// acting. Callers set GAMEPLAY again when they want the AI to move.
		GameData.gameState = GameState.GAMEPAUSE;
		host.Frames(1);
		// Type.GetField with just a name finds public fields only, so a script counts as the AI
		// when it has a public zState or is a GangsterCS. First throws if a prefab has neither.
		MonoBehaviour ai = e.GetComponents<MonoBehaviour>().First(c => c.GetType().GetField("zState") != null || c is GangsterCS);
		// The state name is parsed against the field's own enum type, so names such as "Hide" or
		// "Fighting" work for every kind whose enum defines them, and throw for any kind whose
		// enum lacks them.
		var f = ai.GetType().GetField(ai is GangsterCS ? "gState" : "zState");
		f.SetValue(ai, System.Enum.Parse(f.FieldType, state));
		return ai;
	}

	/// <summary>Gives a fighter its ranged skill, where its kind has one.</summary>
	static void GiveSkill(MonoBehaviour ai)
	{
		// Looks up zSkill whether public or not. A kind without it gets null, so the ?. leaves it
		// unchanged. Otherwise the field is set to the enum value named "skill".
		var skill = ai.GetType().GetField("zSkill", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
		skill?.SetValue(ai, System.Enum.Parse(skill.FieldType, "skill"));
	}

	/// <summary>
	/// The fighting, hide and random-walk counters, in that order, so a test can compare all three
	/// in one tuple.
	/// </summary>
	static (int, int, int) Slots() => (GangsterCS.hasFightingGCount, GangsterCS.hasHideGCount, GangsterCS.hasRandomWalkGCount);

	[Fact]
	public void ZombieLevelIsWonByKillingTheNeededCount()
	{
		GameHost host = TestGame.Fresh();
		// A fixed seed makes the match's random choices repeat on every run, which the player
		// position, kill count and enemy kinds asserted below depend on.
		Random.seed = 1;
		ZombieLevelC.curSelectLevel = 1;
		TestGame.Match(host, GameMode.ZombieMode, 2);
		Vector3 at = GameObject.Find("PlayerObj").transform.position;
		Assert.Contains(GameObject.FindGameObjectsWithTag("PlayerPos2"), p => p.transform.position == at);
		Assert.Equal(3, ZombieModeManager.needKillCount);
		// After 18 seconds the test expects two zombies alive and the crystal already damaged.
		host.Do("wait 18");
		Assert.Equal(2, GameObject.FindGameObjectsWithTag("Zombie").Length);
		Assert.True(ZombieModeManager.crystalBlood < ZombieModeManager.fullCrystalBlood);
		// Two shots of time, fired straight up, all miss; they happen before the aimed kills
		// below.
		LookUp();
		host.Do("press FireBtn");
		host.Do("wait 0.7");
		host.Do("release FireBtn");
		// Waves are on here, so the loop keeps going until play ends. It takes all three needed
		// kills across waves and reports each kind once.
		Assert.Equal("zombie(Clone) sangshi(Clone)", KillAll(host, true, true, "Zombie"));
		string screen = host.Do("wait 8");
		Assert.Contains("kills=\"3\"", screen);
		Assert.Contains("getScore=\"C\"", screen);
		// Reloads the saved data, so the asserts below check what the match wrote to storage, not
		// only the live statics.
		GameData.Load();
		Assert.Equal(2, GameData.mapLv[1]);
		Assert.Equal(2, GameData.getMapRank(2, 1));
		// The coin total is 2000 plus the match's reward.
		Assert.Equal(2000 + ZombieModeManager.totalRewardCoins, GameData.coinCount);
	}

	[Fact]
	public void MixedAndCompetitiveMatchesSaveTheirStatistics()
	{
		GameHost host = TestGame.Fresh();
		Random.seed = 2;
		// Asks for four enemies in the mixed match. The loop below then sees three kinds and ends
		// on wave 4.
		GameData.saveMixedModeGCount(4);
		TestGame.Match(host, GameMode.MixedMode, 1);
		string wave = host.Do("wait 4.2");
		Assert.Contains("roundCount=\"1\"", wave);
		Assert.DoesNotContain("<enemypoint>", wave);  // no radar, no markers
		Assert.Equal("ganster(Clone) zombie1(Clone) zombie2(Clone)", KillAll(host, false, true, "Gangsters", "Zombie"));
		Assert.Equal(4, MixedModeManager.curWave);
		string screen = host.Do("wait 6");
		Assert.Contains("kills=\"4\"", screen);
		Assert.Contains("resultSS2=<success>", screen);
		host.Do("click CBtn");
		TestGame.Match(host, GameMode.CompetitiveMode, 1);
		Player.lifeValue = 10;  // one hit from the end
		// Waits up to 60 seconds, in one-second steps, for an enemy hit to end the competitive
		// match.
		for (int i = 0; i < 60 && !Player.bGameOver; i++) host.Do("wait 1");
		Assert.Contains("resultSS2=<fail>", host.Do("wait 4"));
		GameData.Load();
		// The saved mixed and competitive statistics must match these arrays entry by entry, after
		// both matches.
		Assert.Equal(new[] { 1, 0, 4, 0 }, GameData.mixedMode);
		Assert.Equal(new[] { 0, 1, 0, 0 }, GameData.competitiveMode);
	}

	[Fact]
	public void AimedShotsDamageKillAndPayAndTheClipReloads()
	{
		GameHost host = TestGame.Fresh();
		Random.seed = 11;
		TestGame.Match(host, GameMode.ZombieMode, 1);
		LookUp();
		host.Do("wait 1");
		// Holds fire, advancing one frame at a time, until the counter at index 7 reaches zero;
		// the screen then shows an empty clip, 0/5.
		host.Do("press FireBtn");
		while (GameData.gunBullets[7] > 0) host.Frames(1);
		Assert.Contains("gunClip=\"0/5\"", host.Do("release FireBtn"));
		// A press on an empty clip is followed by a reload: after 1.2 s the display goes from 0/5
		// to 30/4, one spare clip used.
		host.Do("press FireBtn");
		host.Do("release FireBtn");
		Assert.Contains("gunClip=\"30/4\"", host.Do("wait 1.2"));
		GameObject zombie = GameObject.FindGameObjectWithTag("Zombie");
		GameSniper.playerController.LookAt(zombie.transform.position + Vector3.up * 0.9f);
		// One press aimed at the body is expected to count three hits and leave the enemy's bar at
		// 0.28.
		int hits = GameData.shoothited;
		string screen = host.Do("press FireBtn");
		host.Do("release FireBtn");
		Assert.Contains("enemyBlood=0.28", screen);
		Assert.Equal(hits + 3, GameData.shoothited);
		KillAll(host, true, true, "Zombie");
		Assert.Equal(1, ZombieModeManager.headshots);
		Assert.Equal(24, ZombieModeManager.totalRewardCoins);  // 20 coins for a level-0 zombie, 1.2 times for the headshot
		host.Do("wait 4");
		// 2000 + 24 once the match has ended.
		Assert.Equal(2024, GameData.coinCount);
	}

	[Fact]
	public void HudButtonsWorkThePlayer()
	{
		GameHost host = TestGame.Fresh();
		Random.seed = 3;
		// Makes the AWP the sub gun, so SwitchBtn has a gun to switch to.
		GameData.saveCurSelectedSubGun((int)GUNS.awp);
		GameSniper sniper = host.Get<GameSniper>();
		sniper.AddPointsByPay("" + PAYITEM.coins1w);
		host.Do("click CloseBtn");
		TestGame.Match(host, GameMode.ZombieMode, 1);
		Messenger<int>.AddListener("switchWeapon", sniper.switchWeapon);  // GameSniper.Start's listener, behind the check
		host.Do("wait 1");
		host.Do("click SwitchBtn");
		Assert.Equal((int)GUNS.awp, GameData.curSelectedGun);
		host.Do("wait 1");
		LookUp();
		// ShootBtn and HideBtn replace each other on screen. ShootBtn sets the controller's local
		// height to 1, and HideBtn, below, sets it back to 1.6.
		Assert.Contains("HideBtn", host.Do("click ShootBtn"));
		Assert.Equal(1f, GameSniper.playerController.localPosition.y, 3);
		// Raising the scope hides HideBtn and SwitchBtn. Its slider at 1 gives a 45 degree field
		// of view, and lowering the scope brings the buttons back.
		string s = host.Do("click SlightBtn");
		Assert.Contains("cameraFovS=0.50", s);
		Assert.DoesNotContain("HideBtn", s);
		Assert.DoesNotContain("SwitchBtn", s);
		host.Do("slide cameraFovS 1");
		Assert.Equal(45f, Camera.main.fov);
		Assert.Contains("SwitchBtn BackBtn HideBtn", host.Do("click SlightBtn"));
		Assert.Contains("ShootBtn", host.Do("click HideBtn"));
		Assert.Equal(1.6f, GameSniper.playerController.localPosition.y, 3);
		host.Do("press FireBtn");
		// One AWP shot leaves 4 of 5. The reload refills the clip from a spare (5/4), and ClipBtn
		// adds five spares (5/9).
		Assert.Contains("gunClip=\"4/5\"", host.Do("release FireBtn"));
		host.Do("click ReloadBtn");
		Assert.Contains("gunClip=\"5/4\"", host.Do("wait 1"));
		Assert.Contains("gunClip=\"5/9\"", host.Do("click ClipBtn"));
		host.Do("click GenageBtn");
		Assert.Equal((int)GUNS.grenade, GameData.curSelectedGun);
		host.Do("wait 1");
		LookUp();
		host.Do("press FireBtn");
		s = host.Do("release FireBtn");
		// A throw leaves two grenades and starts the cool-down; the next GenageBtn buys five more,
		// giving seven.
		Assert.Contains(" gCount=\"X2\" gCool=<cooldown>", s);
		Assert.Contains(" gCount=\"X7\"", host.Do("click GenageBtn"));
		// From 50 life the bar reads 0.90, then full after the second kit. The third press is
		// expected to leave five kits.
		Player.lifeValue = 50;
		Assert.Contains("bloodValue=0.90", host.Do("click MedicalBtn"));
		Assert.Contains("bloodValue=1.00", host.Do("click MedicalBtn"));
		Assert.Contains("medicalCount=\"X5\"", host.Do("click MedicalBtn"));
		// Over three presses only one egg is used: the count stays at 4 while the cool-down runs,
		// and the SangShi enemy switches to finding the egg.
		host.Do("click EggBtn");
		s = host.Do("click EggBtn");
		Assert.Contains("eggCount=\"X4\" eggCool=<cooldown>", s);
		Assert.True(Egg.bHasEgg);
		Assert.Equal(SangShiState.FindingEggObj, host.Get<SangShiForZombieMode>().zState);
		Assert.Contains("eggCount=\"X4\"", host.Do("click EggBtn"));
		Assert.Equal(10000 + 2000 - 125 - 200 - 250 - 1500, GameData.coinCount);
		// BackBtn pauses the game. After CBtn, AddRadarBtn opens the equip screen, and a simulated
		// radar purchase makes the next match show the radar.
		Assert.Contains("state: GAMEPAUSE", host.Do("click BackBtn"));
		host.Do("click CBtn");
		Assert.Contains("state: GAMEEQUIP", host.Do("click AddRadarBtn"));
		sniper.AddPointsByPay("" + PAYITEM.radar);
		TestGame.Match(host, GameMode.ZombieMode, 1);
		Vector3 at = GameSniper.player.position;
		Assert.Contains("radarMap1=<radar1>", host.Do("wait 0.2"));
		Assert.Equal(new Vector3(at.x, at.z - 10, 0), host.Find("playerpoint").transform.localPosition);  // map 1 is 120 x 120 around z -50
	}

	[Fact]
	public void DefaultModeWavesComeFromGangsterManager()
	{
		GameHost host = TestGame.Fresh();
		Random.seed = 2;
		TestGame.Match(host, GameMode.ZombieMode, 1);
		host.Get<ZombieModeManager>().CancelInvoke();  // startGame has no default mode: its zombie wave is called off
		// Starts the waves through the gangster manager's message instead.
		Messenger.Broadcast("makeGangsters");
		Assert.Contains("wave=\"Wave 1\"", host.Do("wait 4.2"));
		GameObject zombie = GameObject.FindGameObjectWithTag("Zombie");
		Assert.NotNull(zombie.GetComponent<Zombie>());
		// Without waves the loop ends as soon as no zombie is left.
		KillAll(host, true, false, "Zombie");
		Assert.Equal(1, GameData.gCountKilled_DefaultMode);
		Assert.Equal(2026, GameData.coinCount);  // 20 coins at the default intelligence, 1.3 times for the headshot
		Assert.Contains("wave=\"Wave 2\"", host.Do("show"));
	}

	[Fact]
	public void DragAimsAndTheCrosshairSpreadsWhileMovingOrFiring()
	{
		GameHost host = TestGame.Fresh();
		TestGame.Match(host, GameMode.ZombieMode, 1);
		float yaw = GameSniper.player.eulerAngles.y;
		host.Do("drag 40 10");
		// 40 pixels across gives 40 * 60 * 0.0167 * 0.5 = 20.04 degrees of yaw. The 10 pixels up
		// tilt the controller 5.01 degrees, which eulerAngles reports as 360 - 5.01 = 354.99.
		Assert.Equal(yaw + 40 * 60 * 0.0167f * 0.5f, GameSniper.player.eulerAngles.y, 2);  // fov 60, sensitivity 0.5
		Assert.Equal(360 - 10 * 60 * 0.0167f * 0.5f, GameSniper.playerController.eulerAngles.x, 2);
		float Spread() { return host.Get<FingerEvent>().arms[0].pixelInset.y - 248; }  // the top arm rests at y 248
		Input.mousePosition = new Vector3(120, 90);  // the joystick, off its centre
		Input.SetMouseButtonDown(0);
		host.Do("wait 1");
		Assert.True(Player.moveSpeed > 0);
		// Moving opens the crosshair by 15 pixels; a second after release it has closed to 0.
		Assert.Equal(15f, Spread(), 1);
		Input.SetMouseButtonUp(0);
		host.Do("wait 1");
		Assert.Equal(0f, Spread(), 1);
		host.Do("press FireBtn");
		Assert.True(Spread() > 10);
		host.Do("release FireBtn");
		// With one pair of gloves saved, the next match's moving spread is 12 instead of 15.
		GameData.savePropCount((int)PropsClassify.Gloves, 0, 1, true);
		Messenger.Broadcast("ShowRecommend");
		TestGame.Match(host, GameMode.ZombieMode, 1);
		Input.SetMouseButtonDown(0);
		host.Do("wait 1");
		Input.SetMouseButtonUp(0);
		Assert.Equal(12f, Spread(), 1);
		// Once FingerMoveDisable has run, a drag leaves the player's yaw exactly as it was.
		host.Get<FingerEvent>().FingerMoveDisable();
		yaw = GameSniper.player.eulerAngles.y;
		host.Do("drag 40 10");
		Assert.Equal(yaw, GameSniper.player.eulerAngles.y);
	}

	[Fact]
	public void NoticesShowDuringPlayAndHideOutsideIt()
	{
		GameHost host = TestGame.Fresh();
		TestGame.Match(host, GameMode.ZombieMode, 1);
		// Raises every notice at once; a single "show" must then contain each of them.
		Messenger<string>.Broadcast("showWave", "Wave 2");
		Messenger.Broadcast("ShowHeadShot");
		Messenger<float>.Broadcast("showEnemyBlood", 0.4f);
		QDT.qdt.ShowCoins(30);
		QDT.qdt.ShowWarning();
		QDT.qdt.ShowResult(true, true);
		string s = host.Do("show");
		foreach (string shown in new[] { "roundCount=\"1\"", "wave=\"Wave 2\"", "headShot=<headshot>", "enemyBlood=0.40", "coinsLabel=\"+30 Coins\"", "warning=<warning>", "result=<success1>" })
			Assert.Contains(shown, s);
		// With the scope up, the enemy bar appears only in its scoped form, enemyBloodS.
		host.Do("click SlightBtn");
		Messenger<float>.Broadcast("showEnemyBlood", 0.3f);
		s = host.Do("show");
		Assert.Contains("enemyBloodS=0.30", s);
		Assert.DoesNotContain("enemyBlood=", s);
		host.Do("click SlightBtn");
		// Leaving play through BackBtn removes the scoped bar and the wave label at once. The
		// timed notices are gone 5 seconds later.
		s = host.Do("click BackBtn");
		Assert.DoesNotContain("enemyBloodS=", s);
		Assert.DoesNotContain("wave=", s);
		s = host.Do("wait 5");
		foreach (string hidden in new[] { "roundCount=", "headShot=", "coinsLabel=", "warning=" })
			Assert.DoesNotContain(hidden, s);
	}

	[Fact]
	public void CrystalBarFollowsTheCrystalAndItsFallLosesOnce()
	{
		GameHost host = TestGame.Fresh();
		TestGame.Match(host, GameMode.ZombieMode, 1);
		int overs = 0;
		// Counts showGameOver messages, to prove a loss is announced once per match.
		Messenger.AddListener("showGameOver", () => overs++);
		// A crystal at 250 shows as 0.25 on its bar.
		ZombieModeManager.crystalBlood = 250;
		Assert.Contains("sjSlider=0.25", host.Do("wait 0.1"));
		// Below zero, the fail result shows within 0.1 s; after 4 s more the final fail screen and
		// the GAMEOVER state follow.
		ZombieModeManager.crystalBlood = -1;
		Assert.Contains("resultSS=<fail>", host.Do("wait 0.1"));
		Assert.True(Player.bGameOver);
		Assert.False(GameOverC.bWin);
		string s = host.Do("wait 4");
		Assert.Contains("resultSS2=<fail>", s);
		Assert.Contains("state: GAMEOVER", s);
		Assert.Equal(1, overs);
		// A second match can lose again and brings the count to 2, so the once-only guard covers
		// one match, not the whole run.
		TestGame.Match(host, GameMode.ZombieMode, 1);
		host.Do("wait 0.1");
		ZombieModeManager.crystalBlood = -1;
		host.Do("wait 0.1");
		Assert.Equal(2, overs);
	}

	[Fact]
	public void RecommendedWeaponPopupSellsCoinAndPayGuns()
	{
		GameHost host = TestGame.Fresh();
		GameSniper sniper = TestGame.Match(host, GameMode.ZombieMode, 1);
		Messenger<int>.AddListener("switchWeapon", sniper.switchWeapon);
		// The AWP costs 1000 coins. Buying it from 2000 leaves 1000, switches to the gun and
		// returns to play.
		TJWpUI.tJWpUIScript.ShowRecommandWp((int)GUNS.awp);
		Assert.Contains("gunName=\"AWP\" gunSprite=<awp> price=\"1000 coins\"", host.Do("show"));
		string s = host.Do("click Unlock");
		Assert.True(GameData.gunBActivate[(int)GUNS.awp]);
		Assert.Equal(1000, GameData.coinCount);
		Assert.Equal((int)GUNS.awp, GameData.curSelectedGun);
		Assert.DoesNotContain("TJWp:", s);
		Assert.Contains("state: GAMEPLAY", s);
		Assert.Contains("Play:", s);
		// The gold AK is priced in money, not coins. With the payment unpaid, the gun stays locked
		// and the popup stays until OK.
		TJWpUI.tJWpUIScript.ShowRecommandWp((int)GUNS.ak47_gold);
		Assert.Contains("price=\"6 yuan\"", host.Do("show"));
		s = host.Do("click Unlock");
		Assert.Contains("payment asked: akgold (unpaid)", s);
		Assert.Contains("TJWp:", s);
		Assert.False(GameData.gunBActivate[(int)GUNS.ak47_gold]);
		s = host.Do("click OK");
		Assert.DoesNotContain("TJWp:", s);
		Assert.Contains("state: GAMEPLAY", s);
	}

	[Fact]
	public void MoveRPlacesTheJoystickTurnsTheViewAndDrivesArmR()
	{
		// Empties the engine and the message listeners, then builds only the objects MoveR and
		// ArmR need, in GAMEPLAY.
		TestGame.Fresh();
		Engine.Reset();
		Messenger.Cleanup();
		GameData.gameState = GameState.GAMEPLAY;
		GUITexture Tex(string name, float x, float y, float size)
		{
			var t = new GameObject(name).AddComponent<GUITexture>();
			t.pixelInset = new Rect(x, y, size, size);
			return t;
		}
		var arms = new GameObject("Arms");
		arms.tag = "Games";
		ArmR arm = arms.AddComponent<ArmR>();
		// Four arm textures; the first rests at y 248, the value that Spread subtracts.
		arm.arms = new[] { Tex("a0", 398, 248, 4), Tex("a1", 398, 216, 4), Tex("a2", 376, 238, 4), Tex("a3", 408, 238, 4) };
		MoveR move = new GameObject("MoveR").AddComponent<MoveR>();
		// A 100 px background at (40, 40), with a 30 px stick centred in it at (75, 75).
		move.joyStickBg = Tex("bg", 40, 40, 100);
		move.joyStick = Tex("stick", 75, 75, 30);
		move.leftJoystick = move.joyStick.gameObject.AddComponent<Joystick>();
		var player = new GameObject("_Player");
		player.tag = "Player";
		player.AddComponent<Player>();
		GameSniper.playerController = new GameObject("PlayerController").transform;
		GameSniper.playerController.parent = player.transform;
		var cam = new GameObject("Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.transform.parent = GameSniper.playerController;
		float Spread() { return arm.arms[0].pixelInset.y - 248; }
		void Step(int n) { for (int i = 0; i < n; i++) Engine.Step(GameHost.Dt); }
		// Mouse input is used under the editor platform and touches under Android; the finally
		// puts Android back even if an assert fails.
		Application.platform = RuntimePlatform.WindowsEditor;
		try
		{
			// Pressing at (100, 100) centres the 100 px background on that point, so its inset
			// becomes (50, 50, 100, 100).
			Input.mousePosition = new Vector3(100, 100);
			Input.SetMouseButtonDown(0);
			Step(1);
			Assert.Equal(new Rect(50, 50, 100, 100), move.joyStickBg.pixelInset);
			// Moving 15 px to the right is expected to give 0.5 on the joystick's x, and a
			// crosshair spread of 20.
			Input.mousePosition = new Vector3(115, 100);
			Step(30);
			Assert.Equal(0.5f, move.leftJoystick.position.x, 3);
			Assert.Equal(20f, Spread(), 1);
			Input.SetMouseButtonUp(0);
			Step(30);
			Assert.Equal(0f, Spread(), 1);
			Player.bPressedFireBtn = true;
			Step(15);
			Assert.True(Spread() > 15);
			Player.bPressedFireBtn = false;
			GameData.sensitivityValue = 0.25f;
			// At sensitivity 0.25, a 40 px drag turns the controller 40 * 60 * 0.0167 * 0.25 =
			// 10.02 degrees.
			move.FingerGestures_OnFingerMove(new DragGesture { Position = new Vector2(600, 240), DeltaMove = new Vector2(40, 0), State = GestureRecognitionState.InProgress, ElapsedTime = 0.3f });
			Assert.Equal(40 * 60 * 0.0167f * 0.25f, GameSniper.playerController.eulerAngles.y, 2);
			Step(30);
			Assert.True(Spread() > 15);  // held open while the drag goes on
			Application.platform = RuntimePlatform.Android;
			// A touch that begins at (200, 120) centres the background there: (150, 70, 100, 100).
			Input.SetTouches(new Touch(0, new Vector2(200, 120), TouchPhase.Began));
			Step(1);
			Assert.Equal(new Rect(150, 70, 100, 100), move.joyStickBg.pixelInset);
		}
		finally
		{
			Application.platform = RuntimePlatform.Android;
		}
	}

	[Fact]
	public void ArmorAndDefenceSoftenHitsAndNoHealthLosesOnce()
	{
		GameHost host = TestGame.Fresh();
		GameData.saveDefensePower(2000);  // every hit divided by 0.0005 * 2000 + 1 = 2
		GameData.savePropCount((int)PropsClassify.Armor, 0, 1, true);
		TestGame.Match(host, GameMode.ZombieMode, 1);
		Assert.Equal(120f, Player.lifeValue);
		Assert.Equal(0.5f, ZombieModeManager.crystalDefense);
		int overs = 0;
		Messenger.AddListener("showGameOver", () => overs++);
		// Halved by the defence, 30 becomes 15, and 120 - 15 = 105.
		GameSniper.player.SendMessage("ApplyDamage", 30f);
		Assert.Equal(105f, Player.lifeValue);
		// Each 400 hit is 200 after defence. The first already empties the 105 left, and life
		// stops at 0, not below, after the second.
		GameSniper.player.SendMessage("ApplyDamage", 400f);
		GameSniper.player.SendMessage("ApplyDamage", 400f);
		Assert.Equal(0f, Player.lifeValue);
		Assert.True(Player.bGameOver);
		Assert.False(GameOverC.bWin);
		Assert.Contains("resultSS2=<fail>", host.Do("wait 4"));
		Assert.Equal(1, overs);
		GameData.Load();
		Assert.Equal(2, GameData.ArmorCP[3, 0]);  // one of the vest's three matches used
	}

	[Fact]
	public void WavesNeverSpawnMoreThanTheKillsStillNeeded()
	{
		GameHost host = TestGame.Fresh();
		Random.seed = 5;  // three enemies a wave
		TestGame.Match(host, GameMode.ZombieMode, 1);  // level 0: one kill
		host.Do("wait 4");
		Assert.Single(GameObject.FindGameObjectsWithTag("Zombie"));
		Messenger.Broadcast("CreateZombieEx");  // a wave asked while that one still lives
		host.Do("wait 4.2");
		Assert.Single(GameObject.FindGameObjectsWithTag("Zombie"));
		// Asks for one mixed-mode enemy, so the first wave may show only one of either tag.
		GameData.saveMixedModeGCount(1);
		TestGame.Match(host, GameMode.MixedMode, 1);
		host.Do("wait 4.2");
		Assert.Single(GameObject.FindGameObjectsWithTag("Gangsters").Concat(GameObject.FindGameObjectsWithTag("Zombie")));
	}

	[Fact]
	public void PropsAreRefusedWithoutStockCoinsOrCoolDown()
	{
		GameHost host = TestGame.Fresh();
		GameData.saveCoinCount(100);
		GameSniper sniper = TestGame.Match(host, GameMode.ZombieMode, 1);
		Messenger<int>.AddListener("switchWeapon", sniper.switchWeapon);
		host.Do("click MedicalBtn");
		Assert.Equal(2, GameData.MedicalCP[0, 0]);  // not used at full health
		host.Do("click GenageBtn");
		host.Do("wait 1");
		LookUp();
		host.Do("press FireBtn");
		host.Do("wait 1");
		Assert.Contains(" gCount=\"X2\"", host.Do("release FireBtn"));  // one throw per cool-down
		GameData.savePropCount((int)PropsClassify.Grenade, 0, 0, true);
		host.Do("wait 10");
		int shots = GameData.shootCount;
		host.Do("press FireBtn");
		host.Do("release FireBtn");
		Assert.Equal(shots, GameData.shootCount);
		string s = host.Do("click GenageBtn");  // five for 200 coins
		Assert.Contains("message: Not enough coins.", s);
		Assert.Equal(0, GameData.GrenadeCP[0, 0]);
		Assert.Equal(100, GameData.coinCount);
	}

	[Fact]
	public void MixedModeEnemiesMoveTheirSlotWhenShotOrReached()
	{
		GameHost host = TestGame.Fresh();
		TestGame.Match(host, GameMode.MixedMode, 1);
		MixedModeManager mm = host.Get<MixedModeManager>();
		// Every mixed-mode prefab, plus the gangster manager's zombie.
		foreach (GameObject prefab in new[] { mm.boss, mm.zombie1, mm.zombie2, mm.ganster, host.Get<GangsterManagerS>().zombie })
		{
			foreach (string from in new[] { "Hide", "ReadyFight", "RandomWalk", "FindingPlayer" })
			{
				MonoBehaviour ai = Spawn(host, prefab, 30, from);
				// Sets the counters as if this enemy already held the slot of its state: fighting
				// for FindingPlayer, hide for Hide and ReadyFight, walk for RandomWalk.
				GangsterCS.hasFightingGCount = from == "FindingPlayer" ? 1 : 0;
				GangsterCS.hasHideGCount = from == "Hide" || from == "ReadyFight" ? 1 : 0;
				GangsterCS.hasRandomWalkGCount = from == "RandomWalk" ? 1 : 0;
				// A hit with false, which does not kill, is expected to leave exactly one fighting
				// slot taken and the other two free.
				ai.SendMessage("ApplyDamage", false);
				// Killing hits then go on until the enemy's tag no longer equals the prefab's;
				// after that all three counters must be back at 0.
				Assert.Equal((prefab.name, from, 1, 0, 0), (prefab.name, from, GangsterCS.hasFightingGCount, GangsterCS.hasHideGCount, GangsterCS.hasRandomWalkGCount));
				while (ai.gameObject.tag == prefab.tag) ai.SendMessage("ApplyDamage", true);
				Assert.Equal((0, 0, 0), Slots());
				Player.bGameOver = false;  // the last enemy's death won the match: play on for the next case
			}
			// a fighter that the player walks up to, or that drops to its near shot, keeps its one slot
			MonoBehaviour near = Spawn(host, prefab, 1, "Fighting");
			GiveSkill(near);
			GangsterCS.hasFightingGCount = 1;
			GangsterCS.hasHideGCount = GangsterCS.hasRandomWalkGCount = 0;
			GameData.gameState = GameState.GAMEPLAY;
			// Two frames in GAMEPLAY with the fighter one unit from the player.
			host.Frames(2);
			Assert.Equal((prefab.name, 1), (prefab.name, GangsterCS.hasFightingGCount));
			// a hider that sees the player hands its hide slot over
			MonoBehaviour hider = Spawn(host, prefab, 8, "Hide");
			GangsterCS.hasFightingGCount = 0;
			GangsterCS.hasHideGCount = 1;
			GameData.gameState = GameState.GAMEPLAY;
			host.Frames(1);
			Assert.Equal((prefab.name, 1, 0), (prefab.name, GangsterCS.hasFightingGCount, GangsterCS.hasHideGCount));
			// one waiting at its hide point takes a free fighting slot and hands its hide slot back
			MonoBehaviour waiting = Spawn(host, prefab, -20, "ReadyFight");
			GangsterCS.hasFightingGCount = 0;
			GangsterCS.hasHideGCount = 1;
			GameData.gameState = GameState.GAMEPLAY;
			host.Frames(1);
			Assert.Equal((prefab.name, 1, 0), (prefab.name, GangsterCS.hasFightingGCount, GangsterCS.hasHideGCount));
			// Destroyed at the end of the frame, so the next prefab starts without these three.
			Object.Destroy(near.gameObject);
			Object.Destroy(hider.gameObject);
			Object.Destroy(waiting.gameObject);
		}
	}

	[Fact]
	public void EnemiesHideAtTheCurrentMapsPoints()
	{
		GameHost host = TestGame.Fresh();
		MixedModeManager mm = host.Get<MixedModeManager>();
		ZombieModeManager zm = host.Get<ZombieModeManager>();
		GangsterManagerS gm = host.Get<GangsterManagerS>();
		GameObject[] prefabs = { mm.boss, mm.zombie1, mm.zombie2, mm.ganster, zm.zombie, zm.sangshi, zm.boss, gm.zombie };
		foreach (int map in new[] { 1, 2 })
		{
			TestGame.Match(host, GameMode.MixedMode, map);
			// This map's hide points (GangstersHidePoint1 or GangstersHidePoint2), taken after the
			// match has loaded them.
			var hidePoints = GameObject.FindGameObjectsWithTag("GangstersHidePoint" + map).Select(p => p.transform.position).ToList();
			foreach (GameObject prefab in prefabs)
			{
				// Spawned behind the player in Hide. After one frame, its agent's destination must
				// be one of those points.
				MonoBehaviour ai = Spawn(host, prefab, -20, "Hide");
				GameData.gameState = GameState.GAMEPLAY;
				host.Frames(1);
				Assert.Contains(ai.GetComponent<NavMeshAgent>().destination, hidePoints);
				Object.Destroy(ai.gameObject);
			}
		}
	}

	[Fact]
	public void ZombieModeEnemiesCountEachFighterOnce()
	{
		GameHost host = TestGame.Fresh();
		TestGame.Match(host, GameMode.ZombieMode, 1);
		ZombieModeManager zm = host.Get<ZombieModeManager>();
		foreach (GameObject prefab in new[] { zm.zombie, zm.sangshi, zm.boss })
		{
			foreach (string from in new[] { "RandomWalk", "FindingPlayer" })
			{
				MonoBehaviour ai = Spawn(host, prefab, 30, from);
				ZombieModeManager.hasFightingPlayerCount = from == "FindingPlayer" ? 1 : 0;  // a search keeps the slot of the fight it left
				ai.SendMessage("ApplyDamage", false);
				// Killing hits then go on until the tag changes; after that the counter must be
				// back at 0.
				Assert.Equal((prefab.name, from, 1), (prefab.name, from, ZombieModeManager.hasFightingPlayerCount));
				while (ai.gameObject.tag == prefab.tag) ai.SendMessage("ApplyDamage", true);
				Assert.Equal(0, ZombieModeManager.hasFightingPlayerCount);
			}
			// a fighter that the player walks up to, or that drops to its near shot, keeps its one slot
			MonoBehaviour near = Spawn(host, prefab, 1, "Fighting");
			GiveSkill(near);
			ZombieModeManager.hasFightingPlayerCount = 1;
			GameData.gameState = GameState.GAMEPLAY;
			host.Frames(2);
			Assert.Equal((prefab.name, 1), (prefab.name, ZombieModeManager.hasFightingPlayerCount));
			// one pushed away from the crystal it attacks held no slot and frees none
			MonoBehaviour crystal = Spawn(host, prefab, 30, "FightingDestroyObj");
			ZombieModeManager.hasFightingPlayerCount = 0;
			GameData.gameState = GameState.GAMEPLAY;
			host.Frames(1);
			Assert.Equal((prefab.name, 0), (prefab.name, ZombieModeManager.hasFightingPlayerCount));
			// Removed so the next prefab's cases start without them.
			Object.Destroy(near.gameObject);
			Object.Destroy(crystal.gameObject);
		}
	}
}
