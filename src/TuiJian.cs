/*
 * Drives a recommendation popup that offers one still-locked weapon from a fixed list and, when
 * the current map's hit damage is high against the saved defense, a panel that points the player
 * toward defense upgrades. Messenger events open it ("ShowTuiJian"), route its buttons
 * ("TuiJianBtnResponse") and unlock the chosen weapon ("UnlockTjGun"). ShowTuiJian picks the
 * weapon into tjIndex and saves the previous game state; the button handler and UnlockTjGun then
 * act on that same tjIndex. Closing broadcasts "ShowStore" with either the saved state or the
 * profile state.
 */
using UnityEngine;
using System.Collections;

public class TuiJian : MonoBehaviour {
	
	public GameObject tjObj;//推荐武器对象
	public GameObject rObj;//右
	public GameObject addDefenseObj;//左
	
	public GameObject unlockBtn;
	public GameObject unlockBtn2;
	public GameObject equiped;
	
	public UILabel addDefenseText;
	public UILabel addDefenseText2;
	
	public UILabel reloadTime;
	public UILabel shootTime;
	public UILabel clipSize;
	public UILabel attaceForce;
	public UISlider attaceSlider;
	
	public UISprite tjGun;
	
	public UILabel rGunText;
	
	/// <summary>
	/// Game state captured when the popup opens, handed back through "ShowStore" when it is closed.
	/// </summary>
	GameState preState;
	
	/// <summary>
	/// Ratios of the weapon sprite's local scale to the pixel size of the "ak47_gold" sprite, set
	/// in Start and used to resize every later sprite at the same scale per pixel.
	/// </summary>
	float sXScale = 0;
	float sYScale = 0;
	
	/// <summary>
	/// Weapon indices into the GameData arrays that the popup may recommend; only entries whose
	/// gunBActivate flag is false are offered.
	/// </summary>
	int[] tjGuns = new int[]{2,3,12,18,0,1};
	int tjIndex = 2;
	
	//没有解锁的枪支 显示的推荐价格
	public UILabel gunPrice;
	
	// Use this for initialization
	void Start () {
	    Messenger<string>.AddListener("TuiJianBtnResponse", TuiJianBtnResponse);
		Messenger.AddListener("ShowTuiJian", ShowTuiJian);
		Messenger.AddListener("UnlockTjGun", UnlockTjGun);
		
		// Example: a local x scale of 200 over an inner width of 100 gives 2, so a sprite 150 wide
		// is later scaled to 300.
		sXScale = tjGun.gameObject.transform.localScale.x / tjGun.atlas.GetSprite("ak47_gold").inner.width;
		sYScale = tjGun.gameObject.transform.localScale.y / tjGun.atlas.GetSprite("ak47_gold").inner.height;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void ShowTuiJian()
	{
		// No popup at all while either Lead flag is set.
		if(Lead.bLead || Lead.bLead2)
		{
			return;
		}
		
		ArrayList lockedGuns = new ArrayList();
		for(int i = 0; i < tjGuns.Length; i++)
		{
			if(!GameData.gunBActivate[tjGuns[i]])
				lockedGuns.Add(tjGuns[i]);
		}
		
		//防御力显示
		float hitDamage = 2.5f *(GameData.mapLv[GameData.curMap - 1] *GameData.mapLv[GameData.curMap - 1] *2.25f + 4);
		float damageTaken = hitDamage/(0.0005f*GameData.defensePower + 1);	
		// Nothing to show when every listed weapon is unlocked and damage taken is at most 20, so
		// the state is left unchanged.
		if(lockedGuns.Count <= 0 && damageTaken <= 20)
		{
			return;
		}
		
		preState = GameData.gameState;
		GameData.gameState = GameState.GAMETUIJIAN;
		tjObj.SetActiveRecursively(true);
		if(lockedGuns.Count > 0)//显示枪支
		{
			rObj.SetActiveRecursively(true);
			equiped.SetActiveRecursively(false);
			// Random.Range with int bounds excludes the upper bound, so every locked entry can be
			// chosen.
			tjIndex = (int)lockedGuns[Random.Range(0, lockedGuns.Count)];
			
			switch (tjIndex)
			{
			// Indices 3 and 12 are bought with in-game currency, so the second button and the
			// price are shown; the other entries use the first button, which opens a payment item
			// in TuiJianBtnResponse.
			case 3:
				unlockBtn.SetActiveRecursively(false);
				unlockBtn2.SetActiveRecursively(true);
				gunPrice.text = "" + GameData.gunsPrice[tjIndex];
				break;
			case 12:
				unlockBtn.SetActiveRecursively(false);
				unlockBtn2.SetActiveRecursively(true);
				gunPrice.text = "" + GameData.gunsPrice[tjIndex];
				break;
			default:
				unlockBtn.SetActiveRecursively(true);
				unlockBtn2.SetActiveRecursively(false);
				break;
			}
			
			reloadTime.text = string.Empty + GameData.RELOAD[tjIndex]+"S";
			shootTime.text = string.Empty + GameData.FRATES[tjIndex];
			clipSize.text = string.Empty + GameData.gunsBulletsPerClip[tjIndex] + GameData.fa;
			attaceForce.text = string.Empty + GameData.gunsAttackPower[tjIndex];
			// The bar is full when attack power is twice the gunsAttackPowerPre value; for example
			// 60 against 40 gives 0.75.
			attaceSlider.sliderValue = GameData.gunsAttackPower[tjIndex] / (2 * GameData.gunsAttackPowerPre[tjIndex]);
			
			tjGun.spriteName = GameData.wpSpriteNames[tjIndex];
			
			// Resize the sprite so its scale matches its own pixel size times the ratios from
			// Start, keeping the z scale.
			Vector3 size = Vector3.zero;
			size.x = tjGun.atlas.GetSprite(tjGun.spriteName).inner.width * sXScale;
			size.y = tjGun.atlas.GetSprite(tjGun.spriteName).inner.height * sYScale;
			size.z = tjGun.transform.localScale.z;
			tjGun.transform.localScale = size;
		}
		else
		{
			rObj.SetActiveRecursively(false);
		}
		
		if(damageTaken > 20)//显示防御力
		{
			addDefenseObj.SetActiveRecursively(true);
			// Placeholders in the template are replaced in turn; the map name goes in last, so
			// letters A, B or C inside it are left untouched.
			addDefenseText.text = GameData.adddefense.Replace("$", string.Empty + GameData.mapLv[GameData.curMap - 1]);
			addDefenseText.text = addDefenseText.text.Replace("A", string.Empty + hitDamage);
			addDefenseText.text = addDefenseText.text.Replace("B", string.Empty + GameData.defensePower);
			addDefenseText.text = addDefenseText.text.Replace("C", string.Empty + damageTaken);
			// Example: hitDamage 32.5 gives (32.5/15 - 1) * 2000, about 2333.
			float money = (hitDamage/15 - 1) * 2000;
			addDefenseText2.text = GameData.adddefense0.Replace("D", string.Empty + money);
			addDefenseText2.text = addDefenseText2.text.Replace("X", string.Empty + 15);
			addDefenseText.text = addDefenseText.text.Replace("S", GameData.mapNames[GameData.curMap - 1]);
		}
		else
		{
			addDefenseObj.SetActiveRecursively(false);
		}
		
	}
	
	public void UnlockTjGun()
	{
		// Persists the unlock, then swaps the buttons for the equipped marker.
		GameData.saveGunBActivate(tjIndex, true);
		
		equiped.SetActiveRecursively(true);
		unlockBtn.SetActiveRecursively(false);
		unlockBtn2.SetActiveRecursively(false);
		
		bool isMainGun = false;
		// A weapon listed in StoreC.mainGunIndex becomes the selected main gun and also
		// curSelectedGun, whose attack power enemies read when hit; any other weapon is saved as
		// the sub gun.
		foreach(int i in StoreC.mainGunIndex)
		{
			if(tjIndex == i)
				isMainGun = true;
		}
		if(isMainGun)
		{
			GameData.saveCurSelectedMainGun(tjIndex);
			GameData.curSelectedGun = tjIndex;
		}
		else
		{
			GameData.saveCurSelectedSubGun(tjIndex);
		}
	}
	
	public void TuiJianBtnResponse(string btnname)
	{
		if("CloseBtn".Equals(btnname))
		{
			tjObj.SetActiveRecursively(false);
			Messenger<GameState>.Broadcast("ShowStore", preState);
		}
		else if("AddDefenseBtn".Equals(btnname))
		{
			tjObj.SetActiveRecursively(false);
			Messenger<GameState>.Broadcast("ShowStore", GameState.GAMEPROFILE);
		}
		else if("BuyWPBtn".Equals(btnname))
		{
			// Only indices 2, 18, 0 and 1 map to a payment item; these are the indices that show
			// the first button.
			switch (tjIndex)
			{
			case 2:
				U3dCallAndroid.openPay("" + PAYITEM.m134gold);
				break;
			case 18:
				U3dCallAndroid.openPay("" + PAYITEM.starheavy);
				break;
			
			case 0:
				U3dCallAndroid.openPay("" + PAYITEM.akgold);
				break;
			case 1:
				U3dCallAndroid.openPay("" + PAYITEM.m4yin);
				break;
			}
		}
		else if("BuyWPBtn2".Equals(btnname))//金币兑换解锁
		{
			switch (tjIndex)
			{
			case 3:
				// Unlocks only when GameData.Buy returns a positive value.
				if(GameData.Buy(1, GameData.gunsPrice[tjIndex]) > 0)
				{
					UnlockTjGun();
				}
				break;
			case 12:
				if(GameData.Buy(1, GameData.gunsPrice[tjIndex]) > 0)
				{
					UnlockTjGun();
				}
				break;
			}
		}
	}
}
