/*
 * Shows a popup that recommends one weapon and lets the player unlock it either with in-game coins
 * or through an Android payment call. ShowRecommandWp fills in the name, sprite and price and
 * switches the game state to WPTJ; TJWpBtnResponse then handles the OK and Unlock buttons using
 * the name stored in BtnClick.btnname. A completed coin purchase and the payment callback both
 * broadcast switchWeapon with the weapon index and then close the popup, which broadcasts
 * ShowPlay.
 */
using UnityEngine;

public class TJWpUI : MonoBehaviour 
{
	public GameObject tJWpUI;
	
	public UILabel gunName;
	public UISprite gunSprite;
	public UILabel price;
	
	private int curTjWeapon;
	
	private float wpScaleX;
	private float wpScaleY;
	
	private GameState preState;
	
	public static TJWpUI tJWpUIScript;

	void Start ()
	{
		tJWpUIScript = this;
		
		tJWpUI.SetActive(false);
		// These factors convert atlas pixels to the displayed size measured on ak47_gold, so every
		// weapon sprite is drawn at that same scale: if a 100-pixel atlas sprite is shown at 200,
		// the factor is 2, and a 120-pixel sprite then becomes 240 wide.
		wpScaleX = gunSprite.localSize.x / gunSprite.atlas.GetSprite("ak47_gold").width;
		wpScaleY = gunSprite.localSize.y / gunSprite.atlas.GetSprite("ak47_gold").height;
	}
	
	void Update ()
	{
		
	}
	
	public void TJWpBtnResponse()
	{
		string name=BtnClick.btnname;
		if("OK".Equals(name))
		{
			CloseRecommandUI();
		}else if("Unlock".Equals(name))
		{
						string payid = GameData.getPayItemName((GUNS)curTjWeapon);
						if (payid != null)
						{
							// The payment result comes back through the method name
							// UnlockWeaponCallback2 on this object.
							U3dCallAndroid.openPay(payid,gameObject,"UnlockWeaponCallback2");
							
						}else
						{
							// A positive result from Buy counts as success; otherwise the popup
							// stays open.
							if (GameData.Buy(1, GameData.gunsPrice[curTjWeapon]) > 0)
							{
								GameData.saveGunBActivate(curTjWeapon, true);
								
								Messenger<int>.Broadcast("switchWeapon", curTjWeapon);
								
								CloseRecommandUI();
							}
							
						}
			}
	}
	
	public void ShowRecommandWp(int twp)
	{
		tJWpUI.SetActive(true);
		preState = GameData.gameState;
		GameData.gameState = GameState.WPTJ;
		curTjWeapon = twp;
		
		gunName.text = GameData.guns[curTjWeapon];
		gunSprite.spriteName = GameData.wpSpriteNames[curTjWeapon];
		gunName.transform.parent.gameObject.SetActive(true);	

		string payid = GameData.getPayItemName((GUNS)curTjWeapon);
		
		{
			gunSprite.width = (int)(wpScaleX * gunSprite.atlas.GetSprite( gunSprite.spriteName).width);
			gunSprite.height = (int)(wpScaleY * gunSprite.atlas.GetSprite( gunSprite.spriteName).height);
		}
		
      // Weapons with a pay item show their gunsRmb price followed by GameData.yuan, and all others
      // show their coin price.
      if (GameData.getPayItemName((GUNS)curTjWeapon) == null)
      {
       price.text = GameData.gunsPrice[curTjWeapon] + GameData.coinstr;
      }
      else
      {
        price.text = GameData.gunsRmb[curTjWeapon] + GameData.yuan;
      }
	}
	/**解锁武器之后的回调**/
    public void UnlockWeaponCallback2()
    {
        Messenger<int>.Broadcast("switchWeapon", curTjWeapon);
			CloseRecommandUI();
    }

	private void CloseRecommandUI()
	{
		tJWpUI.SetActive(false);
		Messenger<bool>.Broadcast("ShowPlay", true);
	}
}
