using UnityEngine;

/// <summary>
/// Modal message box that restores the previous game state when closed.
/// </summary>
public class MsgC : MonoBehaviour {

	public GameObject msgObj;
	private GameState preState;
	public UILabel msg;
	void Start () {
		Messenger<string>.AddListener("MsgBtnResponse", MsgBtnResponse);
		Messenger<string>.AddListener("showMsg", ShowMsg);
	}

	void Update () {
	
	}

	public void MsgBtnResponse(string btnname)
	{
		if("CloseBtn".Equals(btnname)){
			GameData.gameState = preState;
			msgObj.SetActiveRecursively(false);
		}
	}

	public void ShowMsg(string msg){
		this.msg.text = msg;
		// A second ShowMsg while the box is open keeps the state the first one opened over.
		if(GameData.gameState != GameState.GAMEMSG)
			preState = GameData.gameState;
		GameData.gameState = GameState.GAMEMSG;
		msgObj.SetActiveRecursively(true);
	}
}
