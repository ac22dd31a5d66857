/*
 * Shows an upgrade panel for one gun and, on confirmation, trades three kinds of ore for one more
 * gun level. ShowCompose runs on the "ShowCompose" message with a gun index. It saves the current
 * game state, reads the three ores and counts needed at the gun's current level, fills the
 * sliders, labels and stars, and switches to GAMECOMPOSE. ComposeBtnResponse then acts on button
 * names: closing restores the saved state, and composing checks stock, saves the reduced counts
 * and the new level, and reopens the store. Start must have run first so the gun sprite scale
 * factors exist.
 */
using UnityEngine;

public class ComposeC : MonoBehaviour {
	public GameObject gameObj;
	public GameObject[] stars;
	public GameObject[] unstars;
	
	public UISprite gunSprite;
	public UISlider dmgSlider;
	public UILabel dmgValue;
	
	public UISlider ore1Slider;
	public UILabel ore1Value;
	public UISlider ore2Slider;
	public UILabel ore2Value;
	public UISlider ore3Slider;
	public UILabel ore3Value;
	
	public UISprite ore1Sprite;
	public UISprite ore2Sprite;
	public UISprite ore3Sprite;
	
	public GameObject add1Obj;
	public GameObject add2Obj;
	public GameObject add3Obj;
	
	/// <summary>
	/// Game state at the moment the panel opened; the close path and the successful compose path
	/// both write it back.
	/// </summary>
	private GameState preState;
	
	/// <summary>
	/// Local scale per texel of inner sprite size, measured once from a reference sprite;
	/// ShowCompose multiplies each gun sprite's inner size by these so all guns share one
	/// pixel-to-scale ratio.
	/// </summary>
	private float sXScale;
	private float sYScale;

	/// <summary>
	/// Each ore slot keeps a mineralCount index plus the owned and required counts captured when
	/// the panel opened.
	/// </summary>
	private int ore1HasCount;
	private int ore1NeedCount;
	private int ore1;
	
	private int ore2HasCount;
	private int ore2NeedCount;
	private int ore2;
	
	private int ore3HasCount;
	private int ore3NeedCount;
	private int ore3;
	
	private int gunIndex;
	void Start () {
		Messenger<string>.AddListener("ComposeBtnResponse",new Callback<string>(ComposeBtnResponse));
		Messenger<int>.AddListener("ShowCompose",new Callback<int>(ShowCompose));
		
		sXScale=gunSprite.gameObject.transform.localScale.x/gunSprite.atlas.GetSprite("ak47_gold").inner.width;
		sYScale=gunSprite.gameObject.transform.localScale.y/gunSprite.atlas.GetSprite("ak47_gold").inner.height;
	}
	
	void Update () {
	
	}
	public void ComposeBtnResponse(string btnname){
		if("CloseBtn".Equals(btnname)){
			GameData.gameState=preState;
			gameObj.SetActiveRecursively(false);
		}else if("ComposeBtn".Equals(btnname)){
			// Uses the counts captured in ShowCompose, not fresh ones; all three must meet their
			// need. For example, owning 5 with 3 needed saves 2.
			if(ore1HasCount>=ore1NeedCount&&ore2HasCount>=ore2NeedCount&&ore3HasCount>=ore3NeedCount){
				GameData.gameState=preState;
				gameObj.SetActiveRecursively(false);
				GameData.saveMineralCount(ore1,ore1HasCount-ore1NeedCount);
				GameData.saveMineralCount(ore2,ore2HasCount-ore2NeedCount);
				GameData.saveMineralCount(ore3,ore3HasCount-ore3NeedCount);
				// The saved level is one above GameData.LV, so the next ShowCompose for this gun
				// reads the requirement row for the new level.
				GameData.saveGunLevel(gunIndex,GameData.LV[gunIndex]+1);
				Messenger<GameState>.Broadcast("ShowStore",preState);
				Messenger<string>.Broadcast("showMsg",GameData.upgradeSuccess);
			}else{
				Messenger<string>.Broadcast("showMsg",GameData.noOre);
			}
		}else if("add1Btn".Equals(btnname)){
			Messenger.Broadcast("HideAll");
			Messenger.Broadcast("ShowLuckySpinner");
		}else if("add2Btn".Equals(btnname)){
			Messenger.Broadcast("HideAll");
			Messenger.Broadcast("ShowLuckySpinner");
		}else if("add3Btn".Equals(btnname)){
			Messenger.Broadcast("HideAll");
			Messenger.Broadcast("ShowLuckySpinner");
		}
	}
	public void ShowCompose(int gunindex){
		gunIndex=gunindex;
		preState=GameData.gameState;
		gunSprite.spriteName=GameData.wpSpriteNames[gunindex];
		
		// Slider shows power plus 20% over twice the earlier power. With power 50 and earlier
		// power 40, that is 60 / 80 = 0.75, and the label shows 60.
		dmgSlider.sliderValue=(GameData.gunsAttackPower[gunindex]+GameData.gunsAttackPower[gunindex]*0.2f)/(GameData.gunsAttackPowerPre[gunindex]*2f);
		dmgValue.text=""+(GameData.gunsAttackPower[gunindex]+GameData.gunsAttackPower[gunindex]*0.2f);
		
		// The table value is reduced by one; the result indexes mineralCount and, cast to
		// MineralClassify, names the ore sprite.
		ore1=GameData.upgradeNeedOre[gunindex,GameData.LV[gunindex],0]-1;
		ore1HasCount=GameData.mineralCount[ore1];
		ore1NeedCount=GameData.upgradeNeedOreCount[gunindex,GameData.LV[gunindex],0];
		// Float division, so a need of zero yields infinity or NaN instead of an exception; a
		// ratio above 1 means more ore than needed.
		ore1Slider.sliderValue=(float)ore1HasCount/(float)ore1NeedCount;
		ore1Value.text=""+ore1HasCount+"/"+ore1NeedCount;
		ore1Sprite.spriteName=""+(MineralClassify)(ore1);
		
		ore2=GameData.upgradeNeedOre[gunindex,GameData.LV[gunindex],1]-1;
		ore2HasCount=GameData.mineralCount[ore2];
		ore2NeedCount=GameData.upgradeNeedOreCount[gunindex,GameData.LV[gunindex],1];
		ore2Slider.sliderValue=(float)ore2HasCount/(float)ore2NeedCount;
		ore2Value.text=""+ore2HasCount+"/"+ore2NeedCount;
		ore2Sprite.spriteName=""+(MineralClassify)(ore2);
		
		ore3=GameData.upgradeNeedOre[gunindex,GameData.LV[gunindex],2]-1;
		ore3HasCount=GameData.mineralCount[ore3];
		ore3NeedCount=GameData.upgradeNeedOreCount[gunindex,GameData.LV[gunindex],2];
		ore3Slider.sliderValue=(float)ore3HasCount/(float)ore3NeedCount;
		ore3Value.text=""+ore3HasCount+"/"+ore3NeedCount;	
		ore3Sprite.spriteName=""+(MineralClassify)(ore3);
		
		GameData.gameState=GameState.GAMECOMPOSE;
		gameObj.SetActiveRecursively(true);
		
		// Shows LV+1 stars and hides the rest; for example, LV 1 lights stars 0 and 1. stars must
		// hold at least MaxGunLevel entries.
		for(int i=0;i<GameData.MaxGunLevel;i++){
			if(i<GameData.LV[gunindex]+1){
				stars[i].SetActiveRecursively(true);
			}else{
				stars[i].SetActiveRecursively(false);
			}
		}
		
		// Resizes the gun sprite from its own inner pixel size using the factors from Start,
		// keeping z unchanged.
		Vector3 scale;
		scale.x=gunSprite.atlas.GetSprite(gunSprite.spriteName).inner.width*sXScale;
		scale.y=gunSprite.atlas.GetSprite(gunSprite.spriteName).inner.height*sYScale;
		scale.z=gunSprite.transform.localScale.z;
		gunSprite.transform.localScale=scale;
	}
}
