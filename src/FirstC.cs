/*
 * Runs the title screen. Start hides every listed GUI object and shows the title panel. After
 * that, "HideAll" hides those objects again, and the start button hides the title and broadcasts
 * "ShowMap" with false.
 */
using UnityEngine;

public class FirstC : MonoBehaviour {
	public GameObject firstObj;
	public GameObject[] guiObjs;
	void Start () {
		Messenger<string>.AddListener("FirstBtnResponse",new Callback<string>(FirstBtnResponse));
		Messenger.AddListener("ShowFirst",new Callback(ShowFirst));		
		Messenger.AddListener("HideAll",new Callback(HideAll));	
		foreach(GameObject guiObj in guiObjs){
			guiObj.SetActiveRecursively(false);
		}
		ShowFirst();
	}
	void Update () {
	
	}
	public void FirstBtnResponse(string btnname){
		if("StartBtn".Equals(btnname)){
			firstObj.SetActiveRecursively(false);
			Messenger<bool>.Broadcast("ShowMap",false);
		}
	}
	public void HideAll(){
		foreach(GameObject guiObj in guiObjs){
			guiObj.SetActiveRecursively(false);
		}
	}
	public void ShowFirst(){
		GameData.gameState=GameState.GAMEFIRST;
	
		firstObj.SetActiveRecursively(true);
	}
}
