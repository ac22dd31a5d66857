/*
 * Drives the in-game HUD: the minimap marker, scope controls, item counts, timer and cooldown
 * overlays. It answers the ShowPlay, updatePlayData and ResponsePlayBtn messages. Update does its
 * work only in GAMEPLAY, apart from copying the camera slider value during GAMEOVER. Button
 * presses set flags on Player, broadcast weapon switches, spend items or buy more through
 * GameData.Buy, and then call updatePlayData to refresh the labels.
 */
using UnityEngine;

public class PlayLineFire : MonoBehaviour {
	
	public GameObject playObj;
	public UISlider cameraFovS;//view
	private float preCameraFovSV;
	
	public GameObject backObj;
	public GameObject switchObj;
	public GameObject hideObj;
	public GameObject nohideObj;
	
	public UILabel gunClip;
	public UILabel medicalCount;
	public UILabel coinsCount;
	public UILabel eggCount;
	public UISlider bloodValue;
	public UILabel gCount;
	/// <summary>
	/// Public static and not written in this class; the initial -100 puts any early Time.time well
	/// past the 10 s window, so no grenade cooldown shows at start.
	/// </summary>
	public static float gStartCoolTime = -100f;
	public static float gCoolTime = 10f;
	public UILabel killCount;
	public UILabel rounds;
	public UILabel pastTime;
	
	private Player playerScript;
	public UISlicedSprite medicalSS;
	public UISlicedSprite clipSS;
	public UISlicedSprite gSS;
	public UISlicedSprite eggSS;
	private float blinkTime = 0f;
	private float switchWTime = 0f;
	private float eggStartCoolTime = -100f;
	private float eggCoolTime = 20f;
	/// <summary>
	/// Holds 1/eggCoolTime so Update can multiply rather than divide; it must be changed together
	/// with eggCoolTime.
	/// </summary>
	private float eggCoolTime2 = 0.05f; //1/eggCoolTime
	private float gCoolTime2 = 0.1f; //1/gCoolTime
	
	public GameObject enemypoint;
	public GameObject playerpoint;
	public static Vector2 mapRBPos;
	public static float yDistance;
	public static float xDistance;
	private Transform player;
	public GameObject[] maps;
	
	public GameObject soulStoneDlg;
	public GameObject egg;
	
	public UISlider sjSlider;
	public UISprite eggCool;
	public UISprite gCool;
	
	public GameObject eggObj;//zombie mode egg
	
	public GameObject noRadar;
	
	void Start () {
		Messenger<bool>.AddListener("ShowPlay", ShowPlay);
		Messenger.AddListener("updatePlayData", updatePlayData);
		
		Messenger<string>.AddListener("ResponsePlayBtn", ResponsePlayBtn);
		this.preCameraFovSV = cameraFovS.sliderValue;
		GameData.fov = cameraFovS.sliderValue * (GameData.fovmax - GameData.fovmin) + GameData.fovmin;
		// The gap between the two marker positions in the editor is used as the on-screen size of
		// the map. The player marker's starting position becomes the reference corner for every
		// later placement.
		yDistance = playerpoint.transform.localPosition.y - enemypoint.transform.localPosition.y;
		xDistance = playerpoint.transform.localPosition.x - enemypoint.transform.localPosition.x;
		
		mapRBPos.x = playerpoint.transform.localPosition.x;
		mapRBPos.y = playerpoint.transform.localPosition.y;
	}
	
	private float showMapTime;
	private void ShowMap(){
		if(!GameData.bRadar){
			if(playerpoint.active){ playerpoint.SetActiveRecursively(false); }
			return;
		}
		
		if(!playerpoint.active){
			playerpoint.SetActiveRecursively(true);
		}
		
		// The marker is repositioned at most once every 0.1 s; its visibility still follows bRadar
		// every frame.
		if(Time.time - showMapTime <= 0.1f){ return; }
		showMapTime = Time.time;
		
		Vector2 mapCenter = new Vector2();
		mapCenter.x = GameData.mapWH[GameData.curMap - 1, 0];
		mapCenter.y = GameData.mapWH[GameData.curMap - 1, 1];
		
		// curMap is 1-based. Column 0 of mapWH is the world width and column 1 the depth, and
		// column 3 shifts the centre along world z.
		mapCenter.x = GameData.mapWH[GameData.curMap - 1, 0] * 0.5f;
		mapCenter.y = -GameData.mapWH[GameData.curMap - 1, 1] * 0.5f + GameData.mapWH[GameData.curMap - 1, 3];
		
		
		if(!player){
			player = GameObject.Find("_Player").transform;
		}
		
		Vector3 playerPos = player.position;
		Vector2 offset = new Vector2();
		offset.x = mapCenter.x - playerPos.x;
		// The world offset from the map centre is scaled into marker units. For a width of 200, a
		// player at x 50 is 50 from the centre, giving 50/200 = 0.25 of xDistance. World z drives
		// the marker's y.
		offset.y = playerPos.z - mapCenter.y;
		
		Vector2 mapOffset = new Vector2();
		mapOffset.x = offset.x / GameData.mapWH[GameData.curMap - 1, 0] * xDistance;
		mapOffset.y = offset.y / GameData.mapWH[GameData.curMap - 1, 1] * yDistance;
		
		Vector3 markerPos = new Vector3();
		markerPos.x = mapRBPos.x - mapOffset.x;
		markerPos.y = mapRBPos.y - mapOffset.y;
		markerPos.z = playerpoint.transform.localPosition.z;
		playerpoint.transform.localPosition = markerPos;
		
		Vector3 v3Rotation = player.eulerAngles;
		// The marker's z rotation is the negated world yaw of the player; its own x and y angles
		// are kept.
		v3Rotation.z = -v3Rotation.y;
		v3Rotation.x = playerpoint.transform.eulerAngles.x;
		v3Rotation.y = playerpoint.transform.eulerAngles.y;
		playerpoint.transform.eulerAngles = v3Rotation;
	}
	
	void Update () {
		if(GameData.gameState != GameState.GAMEPLAY) {
			if(GameData.gameState == GameState.GAMEOVER){
				sjSlider.sliderValue = TargetCamera.sliderValue;
			}
			return;
		}
		
		ShowMap();
		// While the player is aiming, the zoom slider replaces the switch and back buttons.
		if(Player.bSight){
			if(!cameraFovS.gameObject.active){
				cameraFovS.gameObject.SetActiveRecursively(true);
				switchObj.gameObject.SetActiveRecursively(false);
				backObj.gameObject.SetActiveRecursively(false);
			}
		}
		else{
			if(cameraFovS.gameObject.active){
				cameraFovS.gameObject.SetActiveRecursively(false);
				switchObj.gameObject.SetActiveRecursively(true);
				backObj.gameObject.SetActiveRecursively(true);
			}
		}
		
		SSColor(this.medicalSS, GameData.MedicalCP[0, 0]);
		SSColor(this.eggSS, GameData.DecoyCP[0, 0]);
		
		// Only the slot in hand blinks for ammo: the grenade count when grenades are selected,
		// otherwise the gun's clip count.
		if(GameData.curSelectedGun == GameData.GrenadeSlot){
			SSColor(this.gSS, GameData.GrenadeCP[0, GameData.curSelectedProps[3]]);
		}
		else{
			SSColor(this.clipSS, GameData.gunsBulletsClip[GameData.curSelectedGun]);
		}
		
		switch(GameData.curMode){
		case GameMode.CompetitiveMode:
		case GameMode.MixedMode:
			pastTime.text = GameData.time + (int)(Time.time - MixedModeManager.playTime);
			if(sjSlider.enabled){
				sjSlider.gameObject.SetActiveRecursively(false);
			}
			break;
		case GameMode.ZombieMode:
			pastTime.text = GameData.time + (int)(Time.time - ZombieModeManager.playTime);
			if(!sjSlider.enabled){
				sjSlider.gameObject.SetActiveRecursively(true);
			}
			
			sjSlider.sliderValue = TargetCamera.sliderValue;
			break;
		}	
		
		if (Time.time - gStartCoolTime <= gCoolTime)
		{
			if(!gCool.gameObject.active){
				gCool.gameObject.SetActiveRecursively(true);
			}
			// The fill runs from 1 down to 0 over the cooldown; 4 s after the start it is 1 - 4 ×
			// 0.1 = 0.6.
			gCool.fillAmount = 1f - (Time.time - gStartCoolTime) * gCoolTime2;
		}
		else if(gCool.gameObject.active){
			gCool.gameObject.SetActiveRecursively(false);
		}
		
		if (Time.time - eggStartCoolTime <= eggCoolTime)
		{
			if(!eggCool.gameObject.active){
				eggCool.gameObject.SetActiveRecursively(true);
			}
			
			eggCool.fillAmount = 1f - (Time.time - eggStartCoolTime) * eggCoolTime2;
		}
		else if(eggCool.gameObject.active){
			eggCool.gameObject.SetActiveRecursively(false);
		}
		
	}
	
	
	/// <summary>
	/// An empty count (0 or less) flips the sprite between white and red. blinkTime is shared by
	/// every sprite, so in one pass only the first empty sprite checked after the 0.5 s gap changes
	/// colour.
	/// </summary>
	public void SSColor(UISlicedSprite ss, int count){
		
		if(count <= 0){
			if(Time.time - blinkTime > 0.5f){
				blinkTime = Time.time;
				if(ss.color == Color.white){
					ss.color = Color.red;
				}
				else{
					ss.color = Color.white;
				}
			}
		}
		else{
			// blinkTime stays 0 until some sprite has blinked, so no colour reset happens before then.
			if(blinkTime != 0){
				ss.color = Color.white;
			}
		}
	}
	
	
	public void ResponsePlayBtn(string btnname){
		
		// This check stands apart from the else-if chain below: it clears the level, hides the HUD
		// and opens the store on the radar equip page.
		if("AddRadarBtn".Equals(btnname)){		
			GameData.ClearAll();
			
			GameData.ClearEffect();
			ShowPlay(false);
			Messenger<GameState, EQUIPEDType>.Broadcast("ShowStoreEx", GameState.GAMEEQUIP, EQUIPEDType.RADAR);
			
		}
		
		if("ReloadBtn".Equals(btnname)){
			Player.bPressedReloadBtn = true;
		}
		else if("JumpBtn".Equals(btnname)){
			Player.bPressedJumpBtn = true;
		}
		else if("SlightBtn".Equals(btnname)){
			Player.bPressedSightBtn = true;
			
			// Only sniper guns affect the hide and shoot buttons. While aiming, they follow the
			// player's squat state; otherwise both buttons are hidden.
			bool bSniperGun = false;
			for(int i = 0; i < StoreC.wpSniperIndex.Length; i++){
				if(GameData.curSelectedGun == StoreC.wpSniperIndex[i]){
					bSniperGun = true;
				}
			}
			
			if(bSniperGun){
				if(Player.bSight){
					if(!playerScript){
						playerScript = GameObject.Find("_Player").GetComponent<Player>();
					}
					if(playerScript.bSquat){
						hideObj.SetActiveRecursively(true);
						nohideObj.SetActiveRecursively(false);
					}
					else{
						hideObj.SetActiveRecursively(false);
						nohideObj.SetActiveRecursively(true);
					}
				}
				else{
					hideObj.SetActiveRecursively(false);
					nohideObj.SetActiveRecursively(false);
				}
			}
		}
		else if("BackBtn".Equals(btnname)){
			// Bullets are saved before pausing, and presses outside GAMEPLAY are ignored.
			if(GameData.gameState == GameState.GAMEPLAY){
				GameData.saveGunBullets();
				Messenger.Broadcast("ShowPause");
			}
		}
		else if("HideBtn".Equals(btnname)){
			hideObj.SetActiveRecursively(false);
			nohideObj.SetActiveRecursively(true);
			if(!playerScript){
				playerScript = GameObject.Find("_Player").GetComponent<Player>();
			}
			if(playerScript){
				playerScript.DoNoHide();
			}
		}
		else if("ShootBtn".Equals(btnname)){
			hideObj.SetActiveRecursively(true);
			nohideObj.SetActiveRecursively(false);
			if(!playerScript){
				playerScript = GameObject.Find("_Player").GetComponent<Player>();
			}
			if(playerScript){
				playerScript.DoHide();
			}	
		}
		else if("SwitchBtn".Equals(btnname)){
			// Presses less than 1 s apart, or after game over, are ignored. From grenades or the
			// sub gun the player goes to the main gun; from the main gun, to the sub gun.
			if(Time.time - switchWTime <= 1.0f){
				return;
			}
			if(Player.bGameOver) return;
			switchWTime = Time.time;
			hideObj.SetActiveRecursively(false);
			nohideObj.SetActiveRecursively(true);
			if(GameData.curSelectedGun == GameData.GrenadeSlot){
				Messenger<int>.Broadcast("switchWeapon", GameData.curSelectedMainGun);
			}
			else{
				bool bMainGun = false;
				foreach(int mainGunIndex in StoreC.mainGunIndex){
					if(GameData.curSelectedGun == mainGunIndex){
						bMainGun = true;
					}
				}
				
				if(bMainGun){
					Messenger<int>.Broadcast("switchWeapon", GameData.curSelectedSubGun);
				}
				else{
					Messenger<int>.Broadcast("switchWeapon", GameData.curSelectedMainGun);
				}
			}
			
			updatePlayData();
		}
		else if("ClipBtn".Equals(btnname)){
			if(GameData.curSelectedGun != GameData.GrenadeSlot){
				// A nonzero amount from Buy is added to the stored clip count.
				int change = GameData.Buy(5, GameData.gunsBulletsPrice[GameData.curSelectedGun]);
				if(change != 0){
					GameData.saveGunBulletsClip(GameData.curSelectedGun, GameData.gunsBulletsClip[GameData.curSelectedGun] + change);
					updatePlayData();
				}
			}
			else{
				int g = GameData.curSelectedProps[3];
				int change = GameData.Buy(5, GameData.GrenadeCP[1, g]);
				if(change != 0){
					GameData.savePropCount(3, g, GameData.GrenadeCP[0, g] + change, true);
					updatePlayData();
				}	
			}
			
		}
		else if("MedicalBtn".Equals(btnname)){
			Debug.Log(Player.lifeValue);
			if(GameData.MedicalCP[0, 0] > 0){
				
				if(Player.lifeValue >= 100){
					return;
				}
				
				Messenger.Broadcast("DrinkMedkitSound");
			
				// Each kit restores 40, capped at 100: 75 becomes 115, then 100. At 100 or more
				// the press does nothing and no kit is used.
				Player.lifeValue += 40;
				
				if(Player.lifeValue > 100){
					Player.lifeValue = 100;
				}
				
				// The -= lowers the in-memory count before the same value is saved.
				GameData.savePropCount(2, 0, GameData.MedicalCP[0, 0] -= 1, true);
			}
			else{
				int change = GameData.Buy(5, GameData.MedicalCP[1, 0]);
				if(change != 0){
					GameData.savePropCount(2, 0, GameData.MedicalCP[0, 0] + change, true);
				}
			}
			
			updatePlayData();
			
		}
		else if("GenageBtn".Equals(btnname)){
			// The first press switches to grenades; pressing again while grenades are selected
			// buys more.
			if(GameData.curSelectedGun != GameData.GrenadeSlot){
				Messenger<int>.Broadcast("switchWeapon", GameData.GrenadeSlot);
				updatePlayData();
			}
			else{
				int g = GameData.curSelectedProps[3];
				int change = GameData.Buy(5, GameData.GrenadeCP[1, g]);
				if(change != 0){
					GameData.savePropCount(3, g, GameData.GrenadeCP[0, g] + change, true);
					updatePlayData();
				}			
			}
		}
		else if("EggBtn".Equals(btnname)){
			if(GameData.DecoyCP[0, 0] > 0){
				// The 20 s cooldown starts before the Egg.bHasEgg check, so a press while an egg
				// exists still restarts the cooldown without throwing.
				if(Time.time - eggStartCoolTime <= eggCoolTime){return;}
				
				
				eggStartCoolTime = Time.time;
				
				if(!Egg.bHasEgg){
					Vector3 throwAngles = GameSniper.playerController.eulerAngles;
					// Only the player's yaw is kept, so the egg is thrown level in the facing
					// direction.
					throwAngles.z = throwAngles.x = 0;
					GameObject go = Instantiate(egg, GameSniper.playerController.position, Quaternion.Euler(throwAngles.x, throwAngles.y, throwAngles.z )) as GameObject;
					go.rigidbody.AddForce(go.transform.forward * 2500);
					GameData.savePropCount(4, 0, GameData.DecoyCP[0, 0] -= 1, true);
					updatePlayData();
				}
			}
			else{
				int change = GameData.Buy(5, GameData.DecoyCP[1, 0]);
				if(change != 0){
					GameData.savePropCount(4, 0, GameData.DecoyCP[0, 0] + change, true);
					updatePlayData();
				}
			}
		}

	}
	
	public void updatePlayData(){
		
		if(GameData.curSelectedGun == GameData.GrenadeSlot){
			// Grenades have no clip, so the ammo label shows 0.
			gunClip.text = string.Empty + 0;
		}
		else{
			gunClip.text = string.Empty + GameData.gunBullets[GameData.curSelectedGun] + "/" + GameData.gunsBulletsClip[GameData.curSelectedGun];
		}
		medicalCount.text = "X" + GameData.MedicalCP[0, 0];
		coinsCount.text = string.Empty + GameData.coinCount;
		eggCount.text = "X" + GameData.DecoyCP[0, 0];
		// Life is on a 0 to 100 scale, so a life of 60 fills 0.6 of the bar.
		bloodValue.sliderValue = Player.lifeValue * 0.01f;
		gCount.text = "X" + GameData.GrenadeCP[0, GameData.curSelectedProps[3]];
		switch(GameData.curMode){
		case GameMode.CompetitiveMode:
		case GameMode.MixedMode:
			killCount.text = string.Empty + MixedModeManager.killedCount + "/" + MixedModeManager.needKillCount;
			rounds.text = string.Empty + MixedModeManager.curWave;
			break;
		case GameMode.ZombieMode:
			killCount.text = string.Empty + ZombieModeManager.killedCount + "/" + ZombieModeManager.needKillCount;
			rounds.text = string.Empty + ZombieModeManager.curWave;
			break;
		}
	}
	
	public void ShowPlay(bool bShowPlay){
		if(bShowPlay){
			GameData.saveSensitivityValue(GameData.sensitivityValue);
			GameData.saveTerroristsIntelligent(GameData.terroristsIntelligent);
			GameData.gameState = GameState.GAMEPLAY;
			playObj.SetActiveRecursively(true);
			hideObj.SetActiveRecursively(false);
			nohideObj.SetActiveRecursively(true);
			
			// All map objects are hidden first, then only the current map's is shown when a radar
			// is owned; otherwise the no-radar cover shows.
			foreach(GameObject mapObj in maps){
				mapObj.SetActiveRecursively(false);
			}
			
			if(GameData.bRadar){
				maps[GameData.curMap - 1].SetActiveRecursively(true);
				noRadar.SetActiveRecursively(false);
			}
			else{
				noRadar.SetActiveRecursively(true);
			}
			
			enemypoint.SetActiveRecursively(false);
			
			if(GameData.curMode != GameMode.ZombieMode){
				eggObj.SetActiveRecursively(false);
			}
			
		}
		else{
			playObj.SetActiveRecursively(false);
		}
	}
	
	
	public void DoCameraFovS(){
		// Changes under 0.05 of the slider are ignored. Above that, the field of view is fovmin
		// plus value × 37, so 0.5 gives fovmin + 18.5.
		if(Mathf.Abs(preCameraFovSV - cameraFovS.sliderValue) >= 0.05f){
			GameData.fov = cameraFovS.sliderValue * 37f + GameData.fovmin;
			preCameraFovSV = cameraFovS.sliderValue;
			Camera.mainCamera.fov = GameData.fov;
		}
	}
	
	public void ShowSoulStoneDlg(){
		soulStoneDlg.SetActiveRecursively(true);
		
		// The dialog hides itself after 2 s.
		Invoke("HideSoulStoneDlg", 2f);
	}
	
	public void HideSoulStoneDlg(){
		soulStoneDlg.SetActiveRecursively(false);
	}
	
}
