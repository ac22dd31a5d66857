/*
 * Shows the settings panel and handles its buttons: a sound toggle, and a sensitivity slider whose
 * value goes into GameData at once and is saved on close. ShowSetting records the current game
 * state so that CloseBtn can reopen the store in that state.
 */
using UnityEngine;

public class SettingC : MonoBehaviour {
	
	public GameObject setting;
	
	public GameObject musicOff;
	public GameObject musicOn;
	
	public UISlider sensitivity;
	
	GameState preState;
	
	// Use this for initialization
	void Start () {
		Messenger<string>.AddListener("SettingBtnResponse", SettingBtnResponse);
		Messenger.AddListener("ShowSetting", ShowSetting);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void ShowSetting()
	{
		sensitivity.sliderValue = GameData.sensitivityValue;
		preState = GameData.gameState;
		GameData.gameState = GameState.GAMESETTING;
		setting.SetActiveRecursively(true);
		
		if(GameData.isSound)
		{
			musicOff.SetActiveRecursively(false);
			musicOn.SetActiveRecursively(true);
		}
		else
		{
			musicOff.SetActiveRecursively(true);
			musicOn.SetActiveRecursively(false);
		}
	}
	
	/// <summary>
	/// Copies the slider value into GameData only; it is saved in the CloseBtn branch.
	/// </summary>
	public void OnSensitivity()
	{
		GameData.sensitivityValue = sensitivity.sliderValue;
	}
	
	public void SettingBtnResponse(string btnname)
	{
		if("CloseBtn".Equals(btnname))
		{
			setting.SetActiveRecursively(false);
			
			GameData.saveSensitivityValue(GameData.sensitivityValue);
			
			// Returns to the store with the state captured when the panel opened.
			Messenger<GameState>.Broadcast("ShowStore", preState);
		}
		else if("MusicOnBtn".Equals(btnname))
		{
			// The visible button shows the current setting, so pressing MusicOnBtn turns sound off
			// and swaps the pair.
			musicOff.SetActiveRecursively(true);
			musicOn.SetActiveRecursively(false);
			
			GameData.isSound = false;
		}
		else if("MusicOffBtn".Equals(btnname))
		{
			GameData.isSound = true;
			
			musicOff.SetActiveRecursively(false);
			musicOn.SetActiveRecursively(true);
		}
	}
}
