/*
 * Drives a pre-match loadout panel that shows the equipped main and sub guns, the selected props
 * with their counts, and one randomly chosen locked gun offered for sale. Start registers three
 * Messenger listeners and measures scale factors from the "ak47_gold" sprite. ShowRecommend fills
 * the panel, and RecommendBtnResponse sends each button name to a purchase, an equip, another
 * screen or the match start. The buy, payment and equip branches all act on recommandGunIndex,
 * which is whatever recommandNextGun last chose. A purchase swaps the buy buttons for the equip
 * button, and equipping picks a new offer.
 */
using UnityEngine;
using System.Collections;

public class RecommendC : MonoBehaviour {
	
	public GameObject recommendObj;
	
	public UISprite mainGun;
	public UISprite subGun;
	public UISprite armor;
	public UISprite gloves;
	public UISprite grenade;
	public UISprite medical;
	public UISprite decoy;
	
	public UISprite recommand;

	public UILabel recommandPrice;
	public UILabel soulStonePrice;
	public UILabel mainGunLabel;
	public UILabel subGunLabel;
	
	public UILabel[] armorLabel;
	public UILabel[] glovesLabel;
	public UILabel[] grenadeLabel;
	public UILabel[] medicalLabel;
	public UILabel[] decoyLabel;
	
	public UILabel coins;
	public UILabel soulStone;
	
	public GameObject buyWP;
	public GameObject buyWP2;
	public GameObject buyWP3;
	public GameObject equip;
	
	/// <summary>
	/// Index of the offered gun in the GameData gun arrays. It is set only by recommandNextGun and
	/// read by the buy, payment and equip branches.
	/// </summary>
	int recommandGunIndex;
	
	GameState preState;
	
	/// <summary>
	/// Scale per sprite pixel for the main gun slot, so any gun sprite is drawn at the same pixel
	/// density as the reference sprite. The sub gun slot uses the same factors.
	/// </summary>
	float sXScale;
	float sYScale;
	
	/// <summary>
	/// The same factors for the recommended gun slot, measured from that slot's own starting scale.
	/// </summary>
	float sXScale2;
	float sYScale2;
	
	/// <summary>
	/// Parent of the decoy display, hidden outside zombie mode.
	/// </summary>
	public GameObject decoyObj;
		
	// Use this for initialization
	void Start () {
		// These events are how the panel is shown, how its button presses arrive, and how the
		// offered gun gets marked as bought.
		Messenger<string>.AddListener("RecommendBtnResponse", RecommendBtnResponse);
		Messenger.AddListener("ShowRecommend", ShowRecommend);
		Messenger.AddListener("UnlockRecommendGunSuccess", UnlockRecommendGunSuccess);
		
		// Divides the slot's authored scale by the reference sprite's inner size. Example: a scale
		// of 200 over a width of 100 gives 2, so a sprite 60 wide later gets a scale of 120.
		sXScale = mainGun.gameObject.transform.localScale.x / mainGun.atlas.GetSprite("ak47_gold").inner.width;
    	sYScale = mainGun.gameObject.transform.localScale.y / mainGun.atlas.GetSprite("ak47_gold").inner.height;
		
		sXScale2 = recommand.gameObject.transform.localScale.x / recommand.atlas.GetSprite("ak47_gold").inner.width;
    	sYScale2 = recommand.gameObject.transform.localScale.y / recommand.atlas.GetSprite("ak47_gold").inner.height;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void updateRecommend()
	{
		// Concatenating with string.Empty turns the numbers into text. Index 6 of mineralCount
		// feeds the soulStone label.
		coins.text = string.Empty + GameData.coinCount;
		soulStone.text = string.Empty + GameData.mineralCount[6];
	}
	
	/// <summary>
	/// Matches the button name against the branches in order, and only the first match runs. The
	/// navigation branches hide this panel before broadcasting the event for the next screen.
	/// </summary>
	public void RecommendBtnResponse(string btnname)
	{
		if("PlayBtn".Equals(btnname))
		{
			// Zombie mode goes to level selection first. Other modes build the map, switch to
			// gameplay and start straight away.
			if(GameData.curMode == GameMode.ZombieMode)
			{
				recommendObj.SetActiveRecursively(false);
				Messenger.Broadcast("ShowZombieLevel");
				
			}
			else
			{
				Messenger.Broadcast("CreateMap");
				GameData.gameState = GameState.GAMEPLAY;
				Messenger<bool>.Broadcast("ShowPlay", true);
				Messenger.Broadcast("startGame");
				Messenger.Broadcast("updatePlayData");
				recommendObj.SetActiveRecursively(false);
			}
		}
		else if("BuyArmor".Equals(btnname))
		{
			recommendObj.SetActiveRecursively(false);
			Messenger<GameState, EQUIPEDType>.Broadcast("ShowStoreEx", GameState.GAMEEQUIP, EQUIPEDType.ARMOR);
			Debug.Log("BuyArmor");
		}
		else if("BuyMedical".Equals(btnname))
		{
			recommendObj.SetActiveRecursively(false);
			Messenger<GameState, EQUIPEDType>.Broadcast("ShowStoreEx", GameState.GAMEEQUIP, EQUIPEDType.MEDICAL);
		}
		else if("BuyGrenade".Equals(btnname))
		{
			recommendObj.SetActiveRecursively(false);
			Messenger<GameState, EQUIPEDType>.Broadcast("ShowStoreEx", GameState.GAMEEQUIP, EQUIPEDType.GRENADE);
		}
		else if("BuyGloves".Equals(btnname))
		{
			recommendObj.SetActiveRecursively(false);
			Messenger<GameState, EQUIPEDType>.Broadcast("ShowStoreEx", GameState.GAMEEQUIP, EQUIPEDType.GLOVES);
		}
		else if("BuyDecoy".Equals(btnname))
		{
			recommendObj.SetActiveRecursively(false);
			Messenger<GameState, EQUIPEDType>.Broadcast("ShowStoreEx", GameState.GAMEEQUIP, EQUIPEDType.DECOY);
		}
		else if("ChangeMainGun".Equals(btnname))
		{
			recommendObj.SetActiveRecursively(false);
			Messenger<WPType>.Broadcast("ShowStoreEquipedWeapon", WPType.MAINGUN);
		}
		else if("ChangeSubGun".Equals(btnname))
		{
			recommendObj.SetActiveRecursively(false);
			Messenger<WPType>.Broadcast("ShowStoreEquipedWeapon", WPType.SUBGUN);
		}
		else if("AddCoinsBtn".Equals(btnname))
		{
			recommendObj.SetActiveRecursively(false);
			Messenger<GameState>.Broadcast("ShowStore", GameState.GAMESHOP);
		}
		else if("AddSTBtn".Equals(btnname))
		{
			recommendObj.SetActiveRecursively(false);
			Messenger.Broadcast("ShowLuckySpinner");
		}
		else if("BuyWPBtn".Equals(btnname))
		{
			// A positive return from GameData.Buy counts as success and reuses the same unlock
			// path as the UnlockRecommendGunSuccess event.
			if(GameData.Buy(1, GameData.gunsPrice[recommandGunIndex]) > 0)
			{
				UnlockRecommendGunSuccess();
			}
		}
		else if("BuyWPBtn2".Equals(btnname))
		{
			// The soul stone purchase repeats the unlock steps inline instead of calling
			// UnlockRecommendGunSuccess, so keep the two in step when changing either.
			if(GameData.BuyByST(1, GameData.gunsPriceByST[recommandGunIndex]) > 0)
			{
				GameData.saveGunBActivate(recommandGunIndex, true);
				
				updateRecommend();
				buyWP.SetActiveRecursively(false);
				buyWP2.SetActiveRecursively(false);
				buyWP3.SetActiveRecursively(false);
				equip.SetActiveRecursively(true);
			}
		}
		else if("Equip".Equals(btnname))
		{
			// The gun counts as a main gun only if its index appears in StoreC.mainGunIndex;
			// otherwise it is saved as the sub gun.
			bool isMainGun = false;
			
			foreach(int i in StoreC.mainGunIndex)
			{
				if(recommandGunIndex == i)
				{
					isMainGun = true;
				}
			}
			
			if(isMainGun)
			{
				GameData.saveCurSelectedMainGun(recommandGunIndex);
				// Only the main gun path also sets curSelectedGun.
				GameData.curSelectedGun = recommandGunIndex;
			}
			else
			{
				GameData.saveCurSelectedSubGun(recommandGunIndex);
			}
			
			// Redraws the equipped slots, then offers another gun. The gun just equipped was
			// unlocked, so it can't be offered again.
			updateMainSubGun();
			recommandNextGun();
		}
		else if("BackBtn".Equals(btnname) || Input.GetKeyDown(KeyCode.Escape))
		{
			recommendObj.SetActiveRecursively(false);
			Messenger<GameState>.Broadcast("ShowStore", GameState.GAMESWITCHWEAPONS);
		}
		else if("BuyWPBtn3".Equals(btnname))
		{
			// Indices 0, 1, 2 and 18 open the Android payment with a PAYITEM id converted to text,
			// and any other index does nothing. This matches recommandNextGun, which shows buyWP3
			// only for these four.
			switch(recommandGunIndex)
			{
			case 2:
				U3dCallAndroid.openPay(PAYITEM.m134gold+string.Empty);
				break;
			case 18:
				U3dCallAndroid.openPay(PAYITEM.starheavy+string.Empty);
				break;
				
			case 0:
				U3dCallAndroid.openPay(PAYITEM.akgold+string.Empty);
				break;
				
			case 1:
				U3dCallAndroid.openPay(PAYITEM.m4yin+string.Empty);
				break;
				
			default:
				break;
			}
		}
	}
	
	/// <summary>
	/// Marks the offered gun as owned, refreshes the balances, and hides all three buy buttons in
	/// favour of the equip button. It runs after a coin purchase and on the
	/// UnlockRecommendGunSuccess event.
	/// </summary>
	public void UnlockRecommendGunSuccess()
	{
		GameData.saveGunBActivate(recommandGunIndex, true);

		updateRecommend();
		buyWP.SetActiveRecursively(false);
		buyWP2.SetActiveRecursively(false);
		buyWP3.SetActiveRecursively(false);
		equip.SetActiveRecursively(true);
	}
	
	public void ShowRecommend()
	{
		preState = GameData.gameState;
		
		GameData.gameState = GameState.GAMERECOMMAND;
		
		recommendObj.SetActiveRecursively(true);
		
		updateMainSubGun();
		
		// Sprite names are the PropsClassify value plus the selected level counted from 1, and
		// medical and decoy always use level 1. The curSelectedProps slots are 0 gloves, 1 armor,
		// 2 medical, 3 grenade and 4 decoy, matching the noPropsStr indices below.
		armor.spriteName = string.Empty + PropsClassify.Armor + (GameData.curSelectedProps[1]+1);
		gloves.spriteName = string.Empty + PropsClassify.Gloves + (GameData.curSelectedProps[0]+1);
		grenade.spriteName = string.Empty + PropsClassify.Grenade + (GameData.curSelectedProps[3]+1);
		medical.spriteName = string.Empty + PropsClassify.Medical + (1);
		decoy.spriteName = string.Empty + PropsClassify.Decoy + (1);
		
		
		// Row 0 of each count table holds the stock per level. A count of zero or less hides the
		// icon and shows the noPropsStr text in label [1], while label [0] still shows the count.
		int armorCount = GameData.ArmorCP[0, GameData.curSelectedProps[1]];
		
		armorLabel[0].text = "X"+armorCount;
		
		if(armorCount <= 0)
		{
			armorLabel[1].text = GameData.noPropsStr[1];
			
			armorLabel[1].gameObject.SetActiveRecursively(true);
			armor.gameObject.SetActiveRecursively(false);
		}
		else
		{
			armor.gameObject.SetActiveRecursively(true);
			armorLabel[1].gameObject.SetActiveRecursively(false);
		}
		
		
		int glovesCount = GameData.GlovesCP[0, GameData.curSelectedProps[0]];
		
		glovesLabel[0].text = "X"+glovesCount;
		
		if(glovesCount <= 0)
		{
			glovesLabel[1].text = GameData.noPropsStr[0];
			
			glovesLabel[1].gameObject.SetActiveRecursively(true);
			gloves.gameObject.SetActiveRecursively(false);
			
			// Sets FingerEvent.lSize as a side effect: 15 times AdjustGui.xScale without gloves,
			// or else row 2 of GlovesCP for the selected gloves. Example: a row value of 20 with
			// an xScale of 1.5 gives 30.
			FingerEvent.lSize = 15 * AdjustGui.xScale;
		}
		else
		{
			gloves.gameObject.SetActiveRecursively(true);
			glovesLabel[1].gameObject.SetActiveRecursively(false);
			
			FingerEvent.lSize = GameData.GlovesCP[2, GameData.curSelectedProps[0]] * AdjustGui.xScale;
		}
		
		
		int grenadeCount = GameData.GrenadeCP[0, GameData.curSelectedProps[3]];
		
		grenadeLabel[0].text = "X"+grenadeCount;
		
		if(grenadeCount <= 0)
		{
			grenadeLabel[1].text = GameData.noPropsStr[3];
			
			grenadeLabel[1].gameObject.SetActiveRecursively(true);
			grenade.gameObject.SetActiveRecursively(false);			
		}
		else
		{
			grenade.gameObject.SetActiveRecursively(true);
			grenadeLabel[1].gameObject.SetActiveRecursively(false);
		}
		
		
		int medicalCount = GameData.MedicalCP[0, GameData.curSelectedProps[2]];
		
		medicalLabel[0].text = "X"+medicalCount;
		
		if(medicalCount <= 0)
		{
			medicalLabel[1].text = GameData.noPropsStr[2];
			
			medicalLabel[1].gameObject.SetActiveRecursively(true);
			medical.gameObject.SetActiveRecursively(false);
		}
		else
		{
			medical.gameObject.SetActiveRecursively(true);
			medicalLabel[1].gameObject.SetActiveRecursively(false);
		}
		
		// Decoy counts are refreshed only in zombie mode; in other modes the whole decoy group is
		// hidden.
		if(GameData.curMode == GameMode.ZombieMode)
		{
			int decoyCount = GameData.DecoyCP[0, GameData.curSelectedProps[4]];
			decoyLabel[0].text = "X"+decoyCount;
			if(decoyCount <= 0)
			{
				decoyLabel[1].text = GameData.noPropsStr[4];
				decoyLabel[1].gameObject.SetActiveRecursively(true);
				decoy.gameObject.SetActiveRecursively(false);
			}
			else
			{
				decoy.gameObject.SetActiveRecursively(true);
				decoyLabel[1].gameObject.SetActiveRecursively(false);
			}
		}
		else
		{
			decoyObj.SetActiveRecursively(false);
		}
		
		// A new random offer is chosen every time the panel opens.
		recommandNextGun();
		
		updateRecommend();
	}
	
	void equipProp()
	{
	}
	
	
	
	void updateMainSubGun()
	{
		// Each slot is rescaled to its new sprite's inner size times the factors from Start, so
		// sprites of different sizes keep one pixel density.
		mainGun.spriteName = GameData.wpSpriteNames[GameData.curSelectedMainGun];
		mainGunLabel.gameObject.SetActiveRecursively(false);
		
		Vector3 scale;

		scale.x = mainGun.atlas.GetSprite(mainGun.spriteName).inner.width * sXScale;
		scale.y = mainGun.atlas.GetSprite(mainGun.spriteName).inner.height * sYScale;
		scale.z = mainGun.transform.localScale.z;
		mainGun.transform.localScale = scale;
		
		// -1 means no sub gun: the sprite name is cleared, the sprite is hidden, and subGunLabel
		// is shown in its place.
		if(GameData.curSelectedSubGun == -1)
		{
			subGun.spriteName = string.Empty;	
			subGunLabel.gameObject.SetActiveRecursively(true);	
			subGun.gameObject.SetActiveRecursively(false);
		}
		else
		{
			subGun.spriteName = GameData.wpSpriteNames[GameData.curSelectedSubGun];
			subGunLabel.gameObject.SetActiveRecursively(false);
			subGun.gameObject.SetActiveRecursively(true);
			
			scale.x = subGun.atlas.GetSprite(subGun.spriteName).inner.width * sXScale;
			scale.y = subGun.atlas.GetSprite(subGun.spriteName).inner.height * sYScale;
			scale.z = subGun.transform.localScale.z;
			subGun.transform.localScale = scale;
		}
	}
	
	void recommandNextGun()
	{
		// Collects every index whose gunBActivate entry is false. The ArrayList stores them boxed,
		// which is why the pick below casts back to int.
		ArrayList lockedGuns = new ArrayList();
		
		for(int i=0;i<GameData.gunBActivate.Length;i++)
		{
			if(GameData.gunBActivate[i] == false)
			{
				lockedGuns.Add(i);
			}
		}
		
		if(lockedGuns.Count > 0)
		{
			// Picks one locked gun with equal odds. Random.Range with int arguments excludes the
			// upper bound, so every index in lockedGuns can be chosen.
			recommandGunIndex = (int)lockedGuns[Random.Range(0, lockedGuns.Count)];		

			recommand.spriteName = GameData.wpSpriteNames[recommandGunIndex];
			recommandPrice.text = string.Empty + GameData.gunsPrice[recommandGunIndex];
			soulStonePrice.text = string.Empty + GameData.gunsPriceByST[recommandGunIndex];
			
			// Indices 0, 1, 2 and 18 hide the coin button and show the payment button; all others
			// show the coin button and hide the payment one. The soul stone button shows in both
			// cases.
			switch(recommandGunIndex)
			{
			case 0:
			case 1:
			case 2:
			case 18:
				buyWP.SetActiveRecursively(false);
				buyWP2.SetActiveRecursively(true);
				buyWP3.SetActiveRecursively(true);
				break;
			default:
				buyWP.SetActiveRecursively(true);
				buyWP2.SetActiveRecursively(true);
				buyWP3.SetActiveRecursively(false);
				break;
			}
			
			equip.SetActiveRecursively(false);
						
			Vector3 scale;

			scale.x = recommand.atlas.GetSprite(recommand.spriteName).inner.width * sXScale2;
			scale.y = recommand.atlas.GetSprite(recommand.spriteName).inner.height * sYScale2;
			scale.z = recommand.transform.localScale.z;
			recommand.transform.localScale = scale;
		}
		else
		{
			// Once every gun is unlocked, the offer slot and all buy and equip buttons are hidden.
			// recommandGunIndex keeps its last value.
			recommand.gameObject.SetActiveRecursively(false);
			buyWP.SetActiveRecursively(false);
			buyWP2.SetActiveRecursively(false);
			buyWP3.SetActiveRecursively(false);
			equip.SetActiveRecursively(false);
		}
	}
}
