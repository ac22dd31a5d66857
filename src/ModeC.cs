/*
 * Runs the game-mode settings panel, opened and driven through Messenger events rather than direct
 * calls. ShowMode copies the stored mode, round counts and AI levels from GameData into the popup,
 * labels and sliders. It then remembers the current game state, switches to GAMEMODE and shows the
 * panel. The buttons and sliders edit the GameData values in memory, and CloseBtn saves them all
 * and hands the remembered state back to the store screen.
 */
using UnityEngine;

public class ModeC : MonoBehaviour {
	
	public GameObject mode;
	private GameState preState;
	public UIPopupList popUpList;
	
	public GameObject cMode;//coin
	public GameObject zMode;//zombie
	public GameObject mMode;//mix
	
	public UILabel cTCount;//coin:time
	public UILabel mTCount;//mix:time
	
	public UILabel ctAi;//coin:ai
	public UILabel mtAi;//mix:ai
	
	public UISlider ctUISlider;
	public UISlider mtUISlider;
	
	public UILabel zombieModeDesc;
	
	void Start () {
		Messenger<string>.AddListener("ModeBtnResponse", ModeBtnResponse);
		Messenger.AddListener("ShowMode", ShowMode);
	}
	
	
	void Update () {
	
	}		
	
	/// <summary>
	/// Maps the popup text to a mode and shows only that mode's settings group. A string matching
	/// none of the three mode names leaves curMode and the groups as they were.
	/// </summary>
	public void OnSelectionChange(string item)
	{
		if(GameData.cMode.Equals(item)){
			GameData.curMode = GameMode.CompetitiveMode;
			cMode.SetActiveRecursively(true);
			zMode.SetActiveRecursively(false);
			mMode.SetActiveRecursively(false);
		}
		else if(GameData.zMode.Equals(item)){
			GameData.curMode = GameMode.ZombieMode;
			cMode.SetActiveRecursively(false);
			zMode.SetActiveRecursively(true);
			mMode.SetActiveRecursively(false);
		}
		else if(GameData.mMode.Equals(item)){
			GameData.curMode = GameMode.MixedMode;
			cMode.SetActiveRecursively(false);
			zMode.SetActiveRecursively(false);
			mMode.SetActiveRecursively(true);
		}
	}
	
	public void ModeBtnResponse(string btnname)
	{
		if("CloseBtn".Equals(btnname)){
			GameData.saveTerroristsIntelligent(GameData.terroristsIntelligent);
			GameData.saveMixedIntelligent(GameData.mixedIntelligent);
			GameData.saveCompetitiveModeGCount(GameData.competitiveModeGCount);
			GameData.saveMixedModeGCount(GameData.mixedModeGCount);
			// While Lead.bLead2 is set, zombie mode is saved whatever was selected, though curMode
			// in memory keeps the selection.
			if(Lead.bLead2){
				GameData.saveCurMode(GameMode.ZombieMode);	
			}
			else{
				GameData.saveCurMode(GameData.curMode);
			}
			
			mode.SetActiveRecursively(false);
			Messenger<GameState>.Broadcast("ShowStore", preState);
		}
		else if("AddBtn".Equals(btnname)){
			// Each count stays within 1 to 50; a press at either bound returns before the label is
			// touched.
			if(GameData.competitiveModeGCount >= 50){
				return;
			}
			GameData.competitiveModeGCount++;
			cTCount.text = string.Empty + GameData.competitiveModeGCount;
		}
		else if("ReduceBtn".Equals(btnname)){
			if(GameData.competitiveModeGCount <= 1){
				return;
			}
			
			GameData.competitiveModeGCount--;
			cTCount.text = string.Empty + GameData.competitiveModeGCount;
		}
		else if("AddBtn1".Equals(btnname)){
			if(GameData.mixedModeGCount >= 50){
				return;
			}
			
			GameData.mixedModeGCount++;
			mTCount.text = string.Empty + GameData.mixedModeGCount;
		}
		else if("ReduceBtn1".Equals(btnname)){
			if(GameData.mixedModeGCount <= 1){
				return;
			}
			
			GameData.mixedModeGCount--;
			mTCount.text = string.Empty + GameData.mixedModeGCount;
		}
	}
	
	public void OnIntelligentC(){
		// Truncation gives whole levels from 1 to 101; a slider value of 0.537 gives 53.7, then
		// 53, so the level is 54.
		GameData.terroristsIntelligent = 1f + (int)(ctUISlider.sliderValue * 100f);
		ctAi.text = GameData.gAi + GameData.terroristsIntelligent;
	}
	
	public void OnIntelligentM(){
		GameData.mixedIntelligent = 1f + (int)(mtUISlider.sliderValue * 100f);
		mtAi.text = GameData.eAi + GameData.mixedIntelligent;
	}
	
	public void ShowMode(){
		Debug.Log(GameData.curMode);
		switch(GameData.curMode){
		case GameMode.CompetitiveMode:
			popUpList.selection = GameData.cMode;
			break;
		case GameMode.ZombieMode:
			popUpList.selection = GameData.zMode;
			break;
		case GameMode.MixedMode:
			popUpList.selection = GameData.mMode;
			break;
		default:
			
			break;
		}
		cTCount.text = string.Empty + GameData.competitiveModeGCount;
		mTCount.text = string.Empty + GameData.mixedModeGCount;
		
		ctAi.text = "Terrorist AI:" +GameData.terroristsIntelligent;
		// This reverses OnIntelligentC: level 54 puts the slider at 0.53, which maps back to 54.
		ctUISlider.sliderValue = (int)(GameData.terroristsIntelligent - 1) * 0.01f;
		mtAi.text = "Enemy AI:" + GameData.mixedIntelligent;
		mtUISlider.sliderValue = (int)(GameData.mixedIntelligent - 1) * 0.01f;
		
		// ModeBtnResponse sends this saved state with ShowStore when the panel closes.
		preState = GameData.gameState;
		GameData.gameState = GameState.GAMEMODE;
		mode.SetActiveRecursively(true);
		
		zombieModeDesc.text = GameData.mapNames[0] + " Map Lv." + GameData.mapLv[0] + "\r\n"
			+ GameData.mapNames[1] + " Map Lv." + GameData.mapLv[1] + "\r\n"
			+ GameData.mapNames[2] + " Map Lv." + GameData.mapLv[2] + "\r\n"
			+ GameData.mapNames[3] + " Map Lv." + GameData.mapLv[3] + "\r\n"
			+ GameData.mapNames[4] + " Map Lv." + GameData.mapLv[4];
		
		// Re-applies the popup selection so curMode and the visible group agree with it. If
		// curMode matched no case above, the earlier selection is used.
		OnSelectionChange(popUpList.selection);
	}
	
}
