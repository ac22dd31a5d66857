/*
 * xUnit tests that play the game's menus through a GameHost, sending text commands such as click,
 * type, slide, key, wait and show, and matching the returned screen text. Each test starts from
 * TestGame.Fresh (Fresh(false) leaves the tutorial on), chains commands with Run so that every
 * step acts on the screen the previous one left, and sets shared static state such as GameData,
 * Messenger broadcasts or GameOverC.bWin directly. Most tests end with GameData.Load so that the
 * last checks read the saved values rather than in-memory ones.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class MenuTests
{
	/// <summary>Runs commands split by ';' and returns the last screen; no command may fail.</summary>
	static string Run(GameHost host, string commands)
	{
		// Split always returns at least one piece, so the loop runs at least once and an empty
		// command string still sends one empty command.
		string screen = null;
		foreach (string c in commands.Split(';'))
		{
			// Collapses a newline and its following indentation into one space, so a screen field
			// that wraps over lines can be matched as one line; for example "a\n   b" becomes "a
			// b".
			screen = Regex.Replace(host.Do(c), "\n +", " ");
			// Checked after every command, not only the last, so a failure partway through a chain
			// stops the test at that step.
			Assert.DoesNotContain("error:", screen);
		}
		return screen;
	}

	/// <summary>
	/// Goes from the title to the map picker, enters the default map and closes the screen that
	/// opens after entering, which leaves the store on screen.
	/// </summary>
	const string ToStore = "click StartBtn;click EnterBtn;click CloseBtn";

	[Fact]
	public void StartButtonOpensTheMapPicker()
	{
		// A fresh game starts with 2000 coins, as checked in the shop test.
		GameHost host = TestGame.Fresh();
		string screen = Run(host, "click StartBtn");
		Assert.Contains("state: GAMEMAP", screen);
		Assert.Contains("mapName=\"Outpost\"", screen);
		Assert.DoesNotContain("First:", screen);
		Assert.NotNull(host.Find("Map/EnterBtn"));
	}

	[Fact]
	public void MapPickerShowsNamesAndLocksAndAsksThePayment()
	{
		GameHost host = TestGame.Fresh();
		// Locks the first map so that its unlock button can be used below.
		GameData.saveMapBActivate(0, false);
		Run(host, "click StartBtn");
		for (int m = 1; m <= GameData.MapCount; m++)
		{
			// Buttons are numbered from 1 and mapNames from 0, so button m shows mapNames[m - 1].
			Assert.Contains("selectedMap=<map" + m + "> mapName=\"" + GameData.mapNames[m - 1] + "\"", Run(host, "click mapBtn" + m));
			Assert.NotNull(host.Find("Map/UnlockBtn"));
		}
		// The first map is unlocked at once, with no payment request.
		string s = Run(host, "click mapBtn1;click UnlockBtn");
		Assert.Contains("message: Map unlocked!", s);
		Assert.DoesNotContain("payment asked", s);
		// A second message is broadcast over the open one, and a single CloseBtn still has to
		// return to GAMEMAP.
		Messenger<string>.Broadcast("showMsg", GameData.noCoins);  // a second message over the open one
		Assert.Contains("state: GAMEMAP", Run(host, "click CloseBtn"));
		Assert.Null(host.Find("Map/UnlockBtn"));
		// The fourth map asks for a payment that stays unpaid, so it stays locked; mapBActivate[3]
		// is checked as false after reloading.
		Assert.Contains("payment asked: mapdust (unpaid)", Run(host, "click mapBtn4;click UnlockBtn"));
		Assert.Contains("payment asked: allmaps (unpaid)", Run(host, "click UnlockAllMapBtn"));
		Assert.NotNull(host.Find("Map/UnlockBtn"));
		Assert.Contains("Store:", Run(host, "click EnterBtn"));
		GameData.Load();
		Assert.True(GameData.mapBActivate[0]);
		Assert.False(GameData.mapBActivate[3]);
	}

	[Fact]
	public void EscapeGoesBackFromEveryMenuState()
	{
		GameHost host = TestGame.Fresh();
		// Confirms the current state with show before pressing Escape, so a wrong starting state
		// fails here and not at the Escape check.
		void Esc(string from, string to)
		{
			Assert.Contains("state: " + from, Run(host, "show"));
			Assert.Contains("state: " + to, Run(host, "key Escape"));
		}
		Run(host, "click StartBtn");
		// Escape on the map picker leaves the state unchanged.
		Esc("GAMEMAP", "GAMEMAP");
		Run(host, "click EnterBtn;click CloseBtn;click SettingBtn");
		Esc("GAMESETTING", "GAMESWITCHWEAPONS");
		Run(host, "click ModeBtn");
		Esc("GAMEMODE", "GAMESWITCHWEAPONS");
		Run(host, "click PlayBtn");
		Esc("GAMERECOMMAND", "GAMESWITCHWEAPONS");
		Esc("GAMESWITCHWEAPONS", "GAMEMAP");
		// The tab button name EuipedBtn is spelled as the game's UI names it.
		foreach (var (tab, state) in new[] { ("ShopBtn", "GAMESHOP"), ("EuipedBtn", "GAMEEQUIP"), ("ProfileBtn", "GAMEPROFILE") })
		{
			Run(host, "click EnterBtn;click CloseBtn;click " + tab);
			Esc(state, "GAMEMAP");
		}
		// PlayBtn twice passes the loadout and the level select, and StartBtn enters play.
		Run(host, "click EnterBtn;click CloseBtn;click PlayBtn;click PlayBtn;click StartBtn");
		Esc("GAMEPLAY", "GAMEPAUSE");
		Esc("GAMEPAUSE", "GAMEPLAY");
		// Sets a loss before opening the game over screen.
		GameOverC.bWin = false;
		Messenger.Broadcast("showGameOver");
		// Escape is ignored while the game over screen is still showing its results.
		Esc("GAMEOVER", "GAMEOVER");
		// After six seconds Escape leaves game over for GAMETUIJIAN, whose close leads on to the
		// store.
		Run(host, "wait 6");
		Esc("GAMEOVER", "GAMETUIJIAN");
		Assert.Contains("Store:", Run(host, "show"));
	}

	[Fact]
	public void WeaponsTabPagesUnlocksEquipsAndBuysClips()
	{
		GameHost host = TestGame.Fresh();
		// Item2Btn opens a weapon page on Barrett; preBtn wraps round to AWP, and four nextBtn
		// clicks cycle Barrett, SVD, M24, AWP, so the page holds four guns and wraps both ways.
		Assert.Contains("gunName=\"Barrett\"", Run(host, ToStore + ";click Item2Btn"));
		Assert.Contains("gunName=\"AWP\"", Run(host, "click preBtn"));
		foreach (string name in new[] { "Barrett", "SVD", "M24", "AWP" })
			Assert.Contains("gunName=\"" + name + "\"", Run(host, "click nextBtn"));
		// Unlocking AWP takes 2000 coins down to 1000.
		Assert.Contains("coins=\"1000\"", Run(host, "click UnlockBtn"));
		Assert.Contains("equiped=\"Equipped\"", Run(host, "click EquipBtn"));
		// Two nextBtn clicks from AWP wrap to SVD, which costs soul stones the player has none of.
		Assert.Contains("message: Not enough soul stones.", Run(host, "click nextBtn;click nextBtn;click UnlockBtn2"));
		// CloseBtn closes the message and nextBtn moves on to M24, which 1000 coins cannot unlock.
		Assert.Contains("gunName=\"M24\"", Run(host, "click CloseBtn;click nextBtn"));
		Assert.Contains("message: Not enough coins.", Run(host, "click UnlockBtn"));
		GameData.saveMineralCount((int)MineralClassify.SoulStone, 20);
		// With 20 soul stones, unlocking M24 by stones leaves 6, the count later found at
		// mineralCount[6].
		Assert.Contains("soulStone=\"6\"", Run(host, "click CloseBtn;click UnlockBtn2"));
		Assert.Contains("gunName=\"AK47\"", Run(host, "click Item3Btn;click nextBtn;click UnlockBtn;click EquipBtn"));
		// Buying clips for the equipped AK47 shows a clip count of 10.
		Assert.Contains("cip=\"10\"", Run(host, "click BulletBtn"));
		Assert.Contains("state: GAMECOMPOSE", Run(host, "click LvUpGradeBtn"));
		GameData.Load();
		// From 2000 coins, 1000 went on AWP, so AK47 and its clips took the other 675, leaving
		// 325.
		Assert.Equal((6, 4, 325, 6, 10), (GameData.curSelectedMainGun, GameData.curSelectedSubGun, GameData.coinCount, GameData.mineralCount[6], GameData.gunsBulletsClip[6]));
		Assert.True(GameData.gunBActivate[4] && GameData.gunBActivate[17] && GameData.gunBActivate[6]);
		// Index 16 stays locked, as SVD failed for lack of soul stones.
		Assert.False(GameData.gunBActivate[16]);
	}

	[Fact]
	public void ShopSellsBundlesForCoinsAndAsksForCoinPacks()
	{
		GameHost host = TestGame.Fresh();
		// The coin pack request stays unpaid, so the coins stay at 2000.
		Assert.Contains("payment asked: coins4w (unpaid)", Run(host, ToStore + ";click ShopBtn;click CBuyBtn3"));
		Assert.Equal(2000, GameData.coinCount);
		Assert.Contains("suitePrice2=\"2000 coins\"", Run(host, "click item1"));
		// Suite 3 costs the whole 2000 coins, so suite 1 is refused afterwards.
		Assert.Contains("coins=\"0\"", Run(host, "click suite3BuyBtn"));
		Assert.Contains("message: Not enough coins.", Run(host, "click suite1BuyBtn"));
		GameData.Load();
		Assert.Equal(0, GameData.coinCount);
		// Counts of the five kinds of prop after buying suite 3, read from the reloaded save.
		Assert.Equal((8, 2, 2, 2, 7), (GameData.GrenadeCP[0, 0], GameData.ArmorCP[0, 0], GameData.GlovesCP[0, 0], GameData.DecoyCP[0, 0], GameData.MedicalCP[0, 0]));
	}

	[Fact]
	public void EquipmentTabListsBuysAndEquipsProps()
	{
		GameHost host = TestGame.Fresh();
		string s = Run(host, ToStore + ";click EuipedBtn");
		// Slots with nothing equipped show an empty label, while medical and grenade slots start
		// filled.
		Assert.Contains("emptyLabel0=\"No gloves\" emptyLabel1=\"No armor\" equipedSprite2=<Medical1> equipedSprite3=<Grenade1> emptyLabel4=\"No decoys\"", s);
		Assert.Contains("emptyLabel7=\"No radar\"", s);
		Assert.Contains("pCount2=\"Owned: 0\" pPrice2=\"750\"", s);
		Assert.Contains("pName0=\"Cloth Gloves\"", Run(host, "click Item1Btn"));
		// Buying cloth gloves for 300 coins also equips them in slot 0.
		s = Run(host, "click BuyBtn1");
		Assert.Contains("equipedSprite0=<Gloves1>", s);
		Assert.Contains("pCount0=\"Owned: 1\" pPrice0=\"300\"", s);
		// Equipping gloves the player does not own is refused, and the selected gloves index stays
		// 0.
		Assert.Contains("message: You have no Grip Gloves", Run(host, "click EquipBtn2"));
		Run(host, "click CloseBtn");
		Assert.Equal(0, GameData.curSelectedProps[(int)PropsClassify.Gloves]);
		// Buying grenade pack 3 for 750 coins raises its owned count to 5.
		Assert.Contains("pCount2=\"Owned: 5\"", Run(host, "click Item4Btn;click BuyBtn3"));
		Assert.Contains("equipedSprite3=<Grenade3>", Run(host, "click EquipBtn3"));
		Assert.Contains("pName0=\"Light Vest\" pDesc0=\"+20 life at the start of a match.\" pCount0=\"Owned: 0\" pPrice0=\"500\"", Run(host, "click Item2Btn"));
		Assert.Contains("pName0=\"Decoy\"", Run(host, "click Item5Btn"));
		// The medical page holds one item; its owned count goes from 2 to 7 for 250 coins.
		s = Run(host, "click Item3Btn;click BuyBtn1");
		Assert.Contains("pCount0=\"Owned: 7\" pPrice0=\"250\"", s);
		Assert.DoesNotContain("pName1", s);
		Assert.Contains("pName0=\"Radar\" pDesc0=\"Shows your position on the minimap.\" pCount0=\"Owned: 0\"", Run(host, "click Item8Btn"));
		// Radar needs a payment, which stays unpaid, so bRadar is still false after reloading.
		Assert.Contains("payment asked: radar (unpaid)", Run(host, "click BuyBtn1"));
		Run(host, "click PlayBtn");
		GameData.Load();
		// Coins are 2000 - 300 - 750 - 250 = 700, and the grenade index 2 matches the Grenade3
		// equipped above.
		Assert.Equal((2, 2000 - 300 - 750 - 250, false), (GameData.curSelectedProps[(int)PropsClassify.Grenade], GameData.coinCount, GameData.bRadar));
	}

	[Fact]
	public void ProfileShowsStatisticsAndBuysDefence()
	{
		GameHost host = TestGame.Fresh();
		// Arguments are wins, losses, kills and headshots, in the order shown in the competitive
		// line.
		GameData.saveCompetitiveMode(1, 0, 12, 3);
		// Map index 2 is the third map in the zombie line, Storehouse, shown at level 4.
		GameData.saveMapLevel(2, 4);
		string s = Run(host, ToStore + ";click ProfileBtn");
		Assert.Contains("defense=\"0\" defenseInput=\"500\"", s);
		Assert.Contains("competitiveMode=\"Wins: 1 Losses: 0 Kills: 12 Headshots: 3\"", s);
		Assert.Contains("zombieMode=\"Outpost Lv.1 City Lv.1 Storehouse Lv.4 / Desert Lv.1 Wharf Lv.1\"", s);
		// The default amount of 500 is turned into defense, taking the coins from 2000 to 1500.
		s = Run(host, "click AddDefenseBtn");
		Assert.Contains("message: 500 coins turned into defense.", s);
		Assert.Contains("coins=\"1500\"", s);
		Assert.Contains("you take 12.5 after defense.", s);
		Assert.Contains("state: GAMEPROFILE", Run(host, "click CloseBtn"));
		GameData.Load();
		Assert.Equal((500, 1500), (GameData.defensePower, GameData.coinCount));
	}

	[Fact]
	public void ProfileRefusesBadDefenceAmounts()
	{
		GameHost host = TestGame.Fresh();
		Run(host, ToStore + ";click ProfileBtn");
		// Each input is paired with the message at the same index: not a number, two amounts not
		// above zero, and 2001, more than the 2000 coins.
		string[] inputs = { "abc", "0", "-5", "2001" };
		string[] messages = { GameData.enterNumbers, GameData.greaterZero, GameData.greaterZero, GameData.noCoins };
		for (int i = 0; i < inputs.Length; i++)
		{
			Assert.Contains("message: " + messages[i], Run(host, "type defenseInput " + inputs[i] + ";click AddDefenseBtn"));
			// Closing each message returns to the profile, so the next input starts from the same
			// screen.
			Assert.Contains("state: GAMEPROFILE", Run(host, "click CloseBtn"));
		}
		// None of the refused amounts changed defense or coins.
		Assert.Equal((0, 2000), (GameData.defensePower, GameData.coinCount));
	}

	[Fact]
	public void ComposeUpgradesAGunWithThreeOres()
	{
		GameHost host = TestGame.Fresh();
		// Item6Btn and preBtn select the glock, and LvUpGradeBtn opens the compose screen for it.
		string s = Run(host, ToStore + ";click Item6Btn;click preBtn;click LvUpGradeBtn");
		Assert.Contains("gunSprite=<glock>", s);
		Assert.Contains("message: " + GameData.noOre, Run(host, "click ComposeBtn"));
		// Closes the message and then the compose screen before ores are added.
		Run(host, "click CloseBtn;click CloseBtn");
		// Ore indexes paired with the count each one needs; every ore gets one more than it needs,
		// so one of each is left after composing.
		int[] ores = { 2, 4, 0 };
		int[] needs = { 2, 1, 1 };
		for (int k = 0; k < 3; k++)
			GameData.saveMineralCount(ores[k], needs[k] + 1);
		s = Run(host, "click LvUpGradeBtn;click ComposeBtn");
		Assert.Contains("message: " + GameData.upgradeSuccess, s);
		Assert.Contains("upgrade=\"Upgrade to Lv.2\"", s);
		GameData.Load();
		// The glock's level is stored at index 20 and rises from 0 to 1, shown as an upgrade to
		// Lv.2.
		Assert.Equal(1, GameData.LV[20]);
		Assert.Equal((1, 1, 1), (GameData.mineralCount[2], GameData.mineralCount[4], GameData.mineralCount[0]));
	}

	[Fact]
	public void LuckySpinnerTakesCoinsAndStopsOnTheDrawnBox()
	{
		GameHost host = TestGame.Fresh();
		GameData.saveCoinCount(3300);
		Run(host, ToStore + ";click LuckySpinnerBtn");
		string[] prizes = { "coins", "SoulStone", "IronOre", "AluminumOre", "Manganeseore", "GoldOre", "TitaniumOre", "BloodDiamond", "Gloves3", "Grenade3", "Medical1", "Armor2", "Decoy1" };
		LuckySpinnerC spinner = host.Get<LuckySpinnerC>();
		// Coins count once and every ore or prop counts 10000, so a prize of coins and a prize of
		// items change the sum by different amounts.
		int Worth() => GameData.coinCount + 10000 * (GameData.mineralCount.Sum() + GameData.GlovesCP[0, 2] + GameData.GrenadeCP[0, 2] + GameData.MedicalCP[0, 0] + GameData.ArmorCP[0, 1] + GameData.DecoyCP[0, 0]);
		int Spins(string button, int price)
		{
			// gap counts frames since the box last moved, firstGap keeps the first such interval,
			// and lastGap the latest one.
			int spins = 0, gap = 0, firstGap = 0, lastGap = 0, worth = Worth() - price;
			// The price has to leave the coins at once, before any prize is given.
			Assert.Contains("coins=\"" + (GameData.coinCount - price) + "\"", Run(host, "click " + button));
			Vector3 at = spinner.luckyBox.transform.position;
			// Watches up to 400 frames; f is reset after each prize, so the loop ends only once
			// 400 frames pass without a result dialog.
			for (int f = 0; f < 400; f++, gap++)
			{
				host.Frames(1);
				if (spinner.luckyBox.transform.position != at)
					(at, firstGap, lastGap, gap) = (spinner.luckyBox.transform.position, firstGap == 0 ? gap : firstGap, gap, 0);
				if (!spinner.luckyDlgObj.activeInHierarchy)
					continue;
				// The prize sprite names the box, and the label such as "X5" gives the amount
				// after the X is removed.
				int box = Array.IndexOf(prizes, spinner.luckyObj.spriteName), count = int.Parse(spinner.luckyCountText.text.TrimStart('X'));
				// The box must stop on the prize box, and its last step must take longer than its
				// first, so the spinner slows down before stopping.
				Assert.True(spinner.boxs[box].transform.position == at && lastGap > firstGap);
				Assert.Equal(worth + (box == 0 ? count : 10000 * count), Worth());
				// OK closes the result; the counters restart for the next spin of the same
				// purchase.
				Run(host, "click OKBtn");
				(spins, f, firstGap, gap, worth, at) = (spins + 1, 0, 0, 0, Worth(), spinner.luckyBox.transform.position);
			}
			return spins;
		}
		// One purchase can give several spins: 1 for 250 coins, 5 for 800 and 11 for 2000.
		Assert.Equal(1, Spins("BXBtn1", 250));
		Assert.Equal(5, Spins("BXBtn2", 800));
		GameData.saveCoinCount(1999);
		// 1999 coins is one short of the 2000 price, so nothing is taken.
		Assert.Contains("message: " + GameData.noCoins1, Run(host, "click BXBtn3"));
		Assert.Equal(1999, GameData.coinCount);
		GameData.saveCoinCount(2000);
		Run(host, "click CloseBtn");
		Assert.Equal(11, Spins("BXBtn3", 2000));
	}

	[Fact]
	public void ModePanelKeepsCountsInRangeAndSavesOnClose()
	{
		GameHost host = TestGame.Fresh();
		string s = Run(host, ToStore + ";click ModeBtn");
		Assert.Contains("popUpList=\"Zombie Mode\"", s);
		Assert.Contains("zombieModeDesc=\"Outpost Map Lv.1", s);
		Assert.Contains("cTCount=\"10\"", Run(host, "select popUpList Competitive Mode"));
		// Starting at 10, 45 increments would reach 55, but the count stops at 50.
		for (int i = 0; i < 45; i++)
			Run(host, "click AddBtn");
		Assert.Contains("cTCount=\"50\"", Run(host, "show"));
		Assert.Contains("ctAi=\"Terrorist AI:51\"", Run(host, "slide ctUISlider 0.5"));
		Run(host, "select popUpList Mixed Mode");
		// Twelve decrements stop the count at 1.
		for (int i = 0; i < 12; i++)
			Run(host, "click ReduceBtn1");
		Assert.Contains("mTCount=\"1\"", Run(host, "show"));
		Assert.Contains("mtAi=\"Enemy AI:26\"", Run(host, "slide mtUISlider 0.25"));
		// CloseBtn saves the chosen mode, counts and AI values, which the reload below checks.
		Assert.Contains("state: GAMESWITCHWEAPONS", Run(host, "click CloseBtn"));
		Assert.Contains("ssMode=<modem>", Run(host, "show"));
		GameData.Load();
		Assert.Equal((GameMode.MixedMode, 50, 1), (GameData.curMode, GameData.competitiveModeGCount, GameData.mixedModeGCount));
		Assert.Equal((51f, 26f), (GameData.terroristsIntelligent, GameData.mixedIntelligent));
	}

	[Fact]
	public void SettingsAndPauseSetSoundAndSensitivity()
	{
		GameHost host = TestGame.Fresh();
		Assert.Contains("MusicOnBtn", Run(host, ToStore + ";click SettingBtn"));
		// The button shown flips to MusicOffBtn as sound is turned off.
		Assert.Contains("MusicOffBtn", Run(host, "click MusicOnBtn"));
		Assert.False(GameData.isSound);
		Assert.Contains("state: GAMESWITCHWEAPONS", Run(host, "slide sensitivity 0.8;click CloseBtn"));
		// The slider value is saved when the settings close.
		Assert.Equal(0.8f, PreviewLabs.PlayerPrefs.GetFloat("sensitivityValue"));
		// Goes through loadout, level select and play, then pauses with BackBtn; the pause screen
		// shows the saved 0.80.
		string s = Run(host, "click PlayBtn;click PlayBtn;click StartBtn;click BackBtn");
		Assert.Contains("state: GAMEPAUSE", s);
		Assert.Contains("sensitivity=0.80", s);
		Assert.Contains("MusicOnBtn", Run(host, "click MusicOffBtn"));
		Assert.True(GameData.isSound);
		// CBtn resumes play and saves the new sensitivity.
		Assert.Contains("state: GAMEPLAY", Run(host, "slide sensitivity 0.3;click CBtn"));
		Assert.Equal(0.3f, PreviewLabs.PlayerPrefs.GetFloat("sensitivityValue"));
		// Exit from pause returns to the store, and the play and pause sections are gone from the
		// screen.
		s = Run(host, "click BackBtn;click ExitBtn");
		Assert.Contains("Store:", s);
		Assert.DoesNotContain("Play:", s);
		Assert.DoesNotContain("Pause:", s);
	}

	[Fact]
	public void LoadoutShowsGearAndSellsTheOfferedGun()
	{
		GameHost host = TestGame.Fresh();
		for (int g = 0; g < GameData.GunCount; g++)
			GameData.saveGunBActivate(g, g != 8);
		string s = Run(host, "click StartBtn;click EnterBtn;click PlayBtn");
		Assert.Contains("state: GAMERECOMMAND", s);
		Assert.Contains("decoyLabel1=\"No decoys\" armorLabel0=\"X0\" armorLabel1=\"No armor\"", s);
		Assert.Contains("grenadeLabel0=\"X3\" medicalLabel0=\"X2\" mainGun=<m4a1> subGun=<glock>", s);
		Assert.Contains("recommand=<famas>", s);
		Assert.Contains("recommandPrice=\"2000\"", s);
		// The offered gun costs all 2000 coins.
		Assert.Contains("coins=\"0\"", Run(host, "click BuyWPBtn"));
		Assert.True(GameData.gunBActivate[8]);
		// Equip makes it the main gun and removes the offer.
		s = Run(host, "click Equip");
		Assert.Contains("mainGun=<famas>", s);
		Assert.DoesNotContain("recommand=", s);
		// In competitive mode the loadout shows no decoy labels.
		s = Run(host, "click BackBtn;click ModeBtn;select popUpList Competitive Mode;click CloseBtn;click PlayBtn");
		Assert.DoesNotContain("decoyLabel", s);
		s = Run(host, "click PlayBtn");
		Assert.Contains("state: GAMEPLAY", s);
		Assert.DoesNotContain("Recommend:", s);
		Assert.DoesNotContain("EggBtn", s);
		GameData.Load();
		Assert.Equal(8, GameData.curSelectedMainGun);
	}

	[Fact]
	public void LoadoutShowsASubGunEquippedIntoTheEmptySlot()
	{
		GameHost host = TestGame.Fresh();
		for (int g = 0; g < GameData.GunCount; g++)
			GameData.saveGunBActivate(g, g != 4);
		// -1 leaves the sub gun slot empty, so the loadout shows no subGun.
		GameData.saveCurSelectedSubGun(-1);
		GameData.saveCoinCount(50000);
		string s = Run(host, "click StartBtn;click EnterBtn;click PlayBtn");
		Assert.DoesNotContain("subGun=", s);
		// Buying the offered gun 4 and equipping it fills the empty sub gun slot.
		s = Run(host, "click BuyWPBtn;click Equip");
		Assert.Contains("subGun=<" + GameData.wpSpriteNames[4] + ">", s);
		Assert.DoesNotContain("subGunLabel=", s);
	}

	[Fact]
	public void RecommendationPopupSellsAGunAndSuggestsDefence()
	{
		GameHost host = TestGame.Fresh();
		foreach (int g in new[] { 0, 1, 2, 12, 18 })
			GameData.saveGunBActivate(g, true);
		GameData.saveMapLevel(0, 2);
		GameData.saveCoinCount(12500);
		// With these guns owned and 12500 coins, entering the map opens GAMETUIJIAN instead of the
		// store.
		string s = Run(host, "click StartBtn;click EnterBtn");
		Assert.Contains("state: GAMETUIJIAN", s);
		Assert.Contains("gunPrice=\"12000\" tjGun=<m249> attaceForce=\"35\"", s);
		Assert.Contains("addDefenseText=\"on Outpost level 2 a zombie hit deals 32.5 damage. with your defense of 0 you take 32.5.\"", s);
		Assert.Contains("equiped=\"Equipped\"", Run(host, "click BuyWPBtn2"));
		// 12500 - 12000 leaves 500, and the bought gun becomes main gun 3.
		Assert.Equal((500, 3), (GameData.coinCount, GameData.curSelectedMainGun));
		// The defense suggestion leads to the profile and closes the popup.
		Assert.Contains("state: GAMEPROFILE", Run(host, "click AddDefenseBtn"));
		Assert.DoesNotContain("TuiJian:", Run(host, "show"));
	}

	[Fact]
	public void LevelSelectPagesShowsRanksAndTheKillTarget()
	{
		GameHost host = TestGame.Fresh();
		GameData.saveMapLevel(0, 10);
		GameData.saveMapRank(1, 1, 4);
		GameData.saveMapRank(1, 2, 1);
		string s = Run(host, ToStore + ";click PlayBtn;click PlayBtn");
		// Ranks are saved for map 1 on levels 1 and 2 below; level 10 reached on map index 0 is
		// shown here.
		Assert.Contains("LevelBtn2=<levelbox3> level1=\"10\"", s);
		Assert.Contains("LevelBtn3=<levelbox1> level2=\"11\"", s);
		Assert.Contains("task=\"Kill 21 zombies to clear this level.\"", s);
		s = Run(host, "click preBtn");
		// Saved rank 4 shows as A and rank 1 as D.
		Assert.Contains("LevelBtn1=<levelbox2> level0=\"1\" rank0=\"A\" LevelBtn2=<levelbox2> level1=\"2\" rank1=\"D\"", s);
		Assert.Contains("task=\"Kill 7 zombies", Run(host, "click LevelBtn3"));
		// preBtn on the first page stays there.
		Assert.Contains("level0=\"1\"", Run(host, "click preBtn"));
		s = Run(host, "click nextBtn;click nextBtn;click LevelBtn3");
		Assert.Contains("level0=\"9\"", s);
		Assert.Contains("task=\"Kill 7 zombies", s);
		Assert.Contains("state: GAMEPLAY", Run(host, "click StartBtn"));
		// curSelectLevel holds the level button last clicked.
		Assert.Equal(3, ZombieLevelC.curSelectLevel);
	}

	[Fact]
	public void MessageBoxOpensAndRestoresTheState()
	{
		GameHost host = TestGame.Fresh();
		Run(host, "click StartBtn");
		Messenger<string>.Broadcast("showMsg", "Hello there");
		string s = Run(host, "show");
		Assert.Contains("state: GAMEMSG", s);
		Assert.Contains("message: Hello there", s);
		// Uses host.Do directly, as Run would fail on the reply to a covered click.
		Assert.Contains("covered by the Msg dialog", host.Do("click EnterBtn"));
		s = Run(host, "click CloseBtn");
		Assert.Contains("state: GAMEMAP", s);
		// Closing the message restores the map state and clears the message line.
		Assert.DoesNotContain("message:", s);
	}

	[Fact]
	public void GameOverShowsStatisticsGradeAndSavesProgress()
	{
		GameHost host = TestGame.Fresh();
		Run(host, ToStore + ";click PlayBtn;click PlayBtn;click StartBtn");
		(ZombieModeManager.killedCount, ZombieModeManager.headshots, ZombieModeManager.totalRewardCoins) = (3, 1, 150);
		// Play time is 42.5 seconds, shown truncated as 42.
		ZombieModeManager.playTime = Time.time - 42.5f;
		(GameData.shootCount, GameData.shoothited) = (10, 9);
		GameOverC.bWin = true;
		Messenger.Broadcast("showGameOver");
		string s = Run(host, "show");
		Assert.Contains("state: GAMEOVER", s);
		Assert.Contains("resultSS=<success>", s);
		// Statistics appear after about three seconds, when the play screen is already gone.
		s = Run(host, "wait 3.2");
		Assert.Contains("kills=\"3\"", s);
		Assert.Contains("headShots=\"1\"", s);
		Assert.Contains("time=\"42\"", s);
		Assert.Contains("reward=\"150\"", s);
		// A win raises the level from 1 to 2.
		Assert.Contains("level=\"2\"", s);
		Assert.DoesNotContain("Play:", s);
		Assert.Contains("getScore=\"A\"", Run(host, "wait 4"));
		Assert.Contains("Store:", Run(host, "click CBtn"));
		GameData.Load();
		// Saved afterwards: level 2, 2000 + 150 = 2150 coins, and rank 4 for map 1 level 1, the
		// rank that shows as A.
		Assert.Equal((2, 2150, 4), (GameData.mapLv[0], GameData.coinCount, GameData.getMapRank(1, 1)));
	}

	[Fact]
	public void TutorialPointerFollowsTheStepsAndIsSavedAtTheEnd()
	{
		GameHost host = TestGame.Fresh(false);
		Lead lead = host.Lead;
		Assert.Contains("tutorial: click StartBtn", Run(host, "show"));
		Assert.True(lead.lead1.gameObject.activeSelf);
		// Clicking mapBtn2 off the script still moves the pointer to index 1, which asks for
		// mapBtn1.
		Run(host, "click StartBtn;click mapBtn2");
		Assert.Equal(1, lead.leadIndex);
		string steps = "mapBtn1 EnterBtn EuipedBtn Item7Btn UnlockBtn EquipBtn Item4Btn BuyBtn1 ProfileBtn AddDefenseBtn CloseBtn PlayBtn PlayBtn StartBtn SlightBtn SlightBtn ReloadBtn GenageBtn SwitchBtn ClipBtn";
		foreach (string step in steps.Split(' '))
		{
			Assert.Contains("tutorial: click " + step, Run(host, "show"));
			// The lead0 pointer shows only on the SlightBtn and GenageBtn steps.
			Assert.Equal(step.EndsWith("lightBtn") || step == "GenageBtn", lead.lead0.gameObject.activeSelf);
			Run(host, "click " + step);
		}
		Assert.True(lead.lead2.gameObject.activeSelf);
		// After touching the screen and waiting, the next pointer appears; after dragging, the
		// tutorial asks for BackBtn.
		Run(host, "touch 130 90;wait 4");
		Assert.True(lead.lead3.gameObject.activeSelf);
		Run(host, "drag 40 10;wait 4");
		Assert.Contains("tutorial: click BackBtn", Run(host, "show"));
		Assert.Contains("message: " + GameData.leadOver, Run(host, "click BackBtn"));
		// Passes true as the default, so a missing key would fail the check.
		Assert.False(PreviewLabs.PlayerPrefs.GetBool("BLEAD", true));
		// After exiting, a second tutorial part points at ModeBtn.
		Assert.Contains("tutorial: click ModeBtn", Run(host, "click CloseBtn;click ExitBtn"));
		Assert.Contains("tutorial: click CloseBtn", Run(host, "click ModeBtn;select popUpList Mixed Mode"));
		Assert.Contains("message: " + GameData.leadOver, Run(host, "click CloseBtn"));
		GameData.Load();
		Assert.False(Lead.bLead || Lead.bLead2);
		// The mode stays ZombieMode even though Mixed Mode was picked during the tutorial.
		Assert.Equal(GameMode.ZombieMode, GameData.curMode);
	}

	[Fact]
	public void PaymentAndAdResultsGiveWhatTheyName()
	{
		GameHost host = TestGame.Fresh();
		GameSniper sniper = host.Get<GameSniper>();
		for (int g = 0; g < GameData.GunCount; g++)
			GameData.saveGunBActivate(g, g != 18);
		Assert.Contains("payment asked: mapstorehouse", Run(host, "click StartBtn;click mapBtn3;click UnlockBtn"));
		// "" + enum gives the item's name, the string AddPointsByPay receives.
		sniper.AddPointsByPay("" + PAYITEM.mapstorehouse);
		Assert.Contains("message: Map unlocked!", Run(host, "show"));
		// The storehouse payment unlocks map index 2 only, not index 1.
		Assert.Equal((true, false), (GameData.mapBActivate[2], GameData.mapBActivate[1]));
		Run(host, "click CloseBtn");
		sniper.AddPointsByPay("" + PAYITEM.allmaps);
		Assert.Contains("message: All maps unlocked!", Run(host, "show"));
		Assert.Contains("payment asked: starheavy", Run(host, "click CloseBtn;click EnterBtn;click BuyWPBtn"));
		// Paying for the gun also makes it the main gun.
		sniper.AddPointsByPay("" + PAYITEM.starheavy);
		Assert.Equal((true, 18), (GameData.gunBActivate[18], GameData.curSelectedMainGun));
		// Relocks gun 0 so that the loadout offers it for payment.
		GameData.saveGunBActivate(0, false);
		Assert.Contains("payment asked: akgold", Run(host, "click CloseBtn;click PlayBtn;click BuyWPBtn3"));
		sniper.AddPointsByPay("" + PAYITEM.akgold);
		Assert.True(GameData.gunBActivate[0]);
		Assert.NotNull(host.Find("Recommend/Equip"));
		// Relocks gun 1 so that the store weapon page asks for its payment.
		GameData.saveGunBActivate(1, false);
		Assert.Contains("payment asked: m4yin", Run(host, "click BackBtn;click UnlockBtn"));
		sniper.AddPointsByPay("" + PAYITEM.m4yin);
		Assert.True(GameData.gunBActivate[1]);
		Assert.NotNull(host.Find("Store/Weapons/EquipBtn"));
		// Each coin pack opens a message, closed before the next pack.
		foreach (PAYITEM pack in new[] { PAYITEM.coins1w, PAYITEM.coins25w, PAYITEM.coins4w, PAYITEM.coins68w, PAYITEM.coins105w })
		{
			sniper.AddPointsByPay("" + pack);
			Run(host, "click CloseBtn");
		}
		Assert.Contains("coins=\"250000\"", Run(host, "show"));
		sniper.AddPointsByPay("" + PAYITEM.radar);
		Assert.Contains("pName0=\"Radar\" pDesc0=\"Shows your position on the minimap.\" pCount0=\"Owned: 1\"", Run(host, "show"));
		// Ad rewards add the given amount to the coins.
		sniper.AddPointsByAds("300");
		Assert.Contains("message: Get 300 coins", Run(host, "show"));
		GameData.Load();
		Assert.Equal((250300, true), (GameData.coinCount, GameData.bRadar));
		// allmaps has left every map unlocked.
		Assert.All(GameData.mapBActivate, Assert.True);
	}

	[Fact]
	public void NewPlayerReachesTheHudAndProgressIsKept()
	{
		GameHost host = TestGame.Fresh(false);
		string s = Run(host, "click StartBtn;click mapBtn2;click UnlockBtn");
		Assert.Contains("payment asked: mapcity (unpaid)", s);
		// The unpaid map request leaves the tutorial still pointing at mapBtn1.
		Assert.Contains("tutorial: click mapBtn1", s);
		foreach (string step in "mapBtn1 EnterBtn EuipedBtn Item7Btn UnlockBtn EquipBtn Item4Btn BuyBtn1 ProfileBtn".Split(' '))
		{
			Assert.Contains("tutorial: click " + step, s);
			s = Run(host, "click " + step);
		}
		Assert.Contains("message: " + GameData.enterNumbers, Run(host, "type defenseInput ten;click AddDefenseBtn"));
		// The tutorial purchases leave 800 coins, so 900 is refused and 100 leaves 700.
		Assert.Contains("message: " + GameData.noCoins, Run(host, "click CloseBtn;type defenseInput 900;click AddDefenseBtn"));
		Assert.Contains("message: 100 coins turned into defense.", Run(host, "click CloseBtn;type defenseInput 100;click AddDefenseBtn"));
		s = Run(host, "click CloseBtn;click PlayBtn");
		Assert.Contains("tutorial: click PlayBtn", s);
		Assert.Contains("subGun=<awp>", s);
		Assert.Contains("tutorial: click StartBtn", Run(host, "click PlayBtn"));
		s = Run(host, "click StartBtn");
		Assert.Contains("state: GAMEPLAY", s);
		Assert.Contains("tutorial: click SlightBtn", s);
		// The saved prefs file lists each key as a tab-separated name, type and value.
		Assert.Contains("coinCount\tint\t700", File.ReadAllText(Environment.GetEnvironmentVariable("PLAYERPREFS_FILE")));
		// Starts a new host reading the saved data, to check the progress is kept.
		host = GameHost.Start();
		s = Run(host, "click StartBtn;click mapBtn1;click EnterBtn;click EuipedBtn");
		Assert.Contains("coins=\"700\"", s);
		Assert.Contains("equipedSprite6=<awp>", s);
		Assert.Equal((100, 8), (GameData.defensePower, GameData.GrenadeCP[0, 0]));
	}

	[Fact]
	public void ProfileDefenceLineKeepsAMapNameWithACapitalC()
	{
		GameHost host = TestGame.Fresh();
		Run(host, "click StartBtn;click mapBtn2");
		host.Get<GameSniper>().AddPointsByPay("" + PAYITEM.mapcity);
		string s = Run(host, "click CloseBtn;click mapBtn2;click EnterBtn;click CloseBtn;click ProfileBtn");
		// "City" keeps its capital C inside the defense line for map 2.
		Assert.Contains("defense2=\"City level 1: a zombie hit deals 15.625 damage, you take 15.625 after defense.\"", s);
	}
}
