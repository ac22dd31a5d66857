/*
 * Runs the pause overlay. ShowPause sets the GAMEPAUSE state, loads the sensitivity slider and
 * shows whichever music button matches GameData.isSound. The buttons either resume play through
 * ShowPlay, flip the sound flag, or clear the level and return to the store.
 */
using UnityEngine;

public class PauseC : MonoBehaviour {
	
	public GameObject pauseObj;
	public UISlider sensitivity;//sensitivity
	public GameObject musicOff;
	public GameObject musicOn;
	
	void Start () {
		Messenger<string>.AddListener("PauseBtnResponse", PauseBtnResponse);
		Messenger.AddListener("ShowPause", ShowPause);
	}
	
	
	void Update () {
	
	}
	
	/// <summary>
	/// Changes only the in-memory value; it is written to storage when the pause closes by either
	/// CBtn or ExitBtn.
	/// </summary>
	public void OnSensitivity2(){
		GameData.sensitivityValue = sensitivity.sliderValue;
	}
	
	public void PauseBtnResponse(string btnname)
	{
		if("CBtn".Equals(btnname)){
			pauseObj.SetActiveRecursively(false);
			GameData.saveSensitivityValue(GameData.sensitivityValue);

			Messenger<bool>.Broadcast("ShowPlay", true);
		}
		else if("MusicOnBtn".Equals(btnname)){
			// The visible button stands for the current setting, so pressing the "on" button turns
			// sound off and shows the "off" button.
			musicOff.SetActiveRecursively(true);
			musicOn.SetActiveRecursively(false);
			GameData.isSound = false;
		}
		else if("MusicOffBtn".Equals(btnname)){
			GameData.isSound = true;
			musicOff.SetActiveRecursively(false);
			musicOn.SetActiveRecursively(true);
		}
		else if("ExitBtn".Equals(btnname)){
			GameData.ClearAll();
			
			GameData.ClearEffect();
			
			pauseObj.SetActiveRecursively(false);
			GameData.saveSensitivityValue(GameData.sensitivityValue);

			// The store opens in the weapon-switch state, and the play HUD is hidden.
			Messenger<GameState>.Broadcast("ShowStore", GameState.GAMESWITCHWEAPONS);
			Messenger<bool>.Broadcast("ShowPlay", false);
		}
	}
	
	public void ShowPause(){
		sensitivity.sliderValue = GameData.sensitivityValue;
		GameData.gameState = GameState.GAMEPAUSE;
		pauseObj.SetActiveRecursively(true);
		if(GameData.isSound){
			musicOff.SetActiveRecursively(false);
			musicOn.SetActiveRecursively(true);
		}
		else{
			musicOff.SetActiveRecursively(true);
			musicOn.SetActiveRecursively(false);
		}
	}
	
}
