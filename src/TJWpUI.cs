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
		// Scale factors are measured against ak47_gold, so every gun keeps that sprite's on-screen
		// ratio.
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
						// A pay item name means a paid purchase; null means the weapon is bought
						// with coins.
						string payid = GameR.weaponManager.getPayItemName((GUNS)curTjWeapon);
						if (payid != null)
						{
							// On success, the pay layer calls UnlockWeaponCallback2 by name on
							// this object.
							U3dCallAndroid.openPay(payid,gameObject,"UnlockWeaponCallback2");
							
						}else
						{
							WeaponR wr = GameR.weaponManager.GetWeapon(curTjWeapon);
							// Only a positive result counts as a purchase. Otherwise the dialog
							// stays open.
							if (Shop.Buy(1, wr.price ) > 0)
							{
								wr.setActive(true, false);
								
								GameR.weaponManager.SwitchWeapon (curTjWeapon);
								
								CloseRecommandUI();
							}
							
						}
			}
	}
	
	public void ShowRecommandWp(int twp)
	{
		tJWpUI.SetActive(true);
		preState = GameR.gameState;
		GameR.SetGameState(GameState.WPTJ);
		curTjWeapon = twp;
		
		WeaponR wr = GameR.weaponManager.GetWeapon(curTjWeapon);
		gunName.text = wr.name;
		gunSprite.spriteName = wr.spriteName;
		gunName.transform.parent.gameObject.SetActive(true);	

		string payid = GameR.weaponManager.getPayItemName((GUNS)curTjWeapon);
		
		{
			// Example: if ak47_gold is 200 wide and shown at 100, a 300-wide sprite gets width
			// 150.
			gunSprite.width = (int)(wpScaleX * gunSprite.atlas.GetSprite( gunSprite.spriteName).width);
			gunSprite.height = (int)(wpScaleY * gunSprite.atlas.GetSprite( gunSprite.spriteName).height);
		}
		
      if (GameR.weaponManager.getPayItemName((GUNS)curTjWeapon) == null)
      {
       price.text = wr.price + GameStringR.coins;
      }
      else
      {
        price.text = wr.rmb + GameStringR.yuan;
      }
	}
	/**解锁武器之后的回调**/
    public void UnlockWeaponCallback2()
    {
        GameR.weaponManager.SwitchWeapon (curTjWeapon);
			CloseRecommandUI();
    }

	private void CloseRecommandUI()
	{
		tJWpUI.SetActive(false);
		PlayUI.playUIScript.ShowPlay(true);
	}
}
