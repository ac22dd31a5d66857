/*
 * Shows a paged level-select screen for the current map: ShowZombieLevel opens it on the last page
 * with the highest unlocked level selected, buttons move between pages or select a level, and
 * "StartBtn" builds the map and starts play. ShowLevel redraws one page of eight boxes with lock
 * state, selection, rank letters and the kill target.
 */
using UnityEngine;

public class ZombieLevelC : MonoBehaviour {
	
	public GameObject zombieLevelObj;//僵尸关卡对象
	public UISlicedSprite[] levelBoxs;
	public UILabel[] levels;
	public UILabel[] ranks;
	public UILabel task;
	public UILabel reward;
	public UISlicedSprite map;
	public UILabel mapName;
	
	public static int curSelectLevel = 0;//当前选中关卡
	/// <summary>
	/// Pages are numbered from 1.
	/// </summary>
	int curPage = 0;
	int pageCount = 0;
	int maxLevel = 0;
	int onePageLevel = 8;
	
	
	// Use this for initialization
	void Start () {
	  	Messenger<string>.AddListener("ZombieLevelBtnResponse", ZombieLevelBtnResponse);
		Messenger.AddListener("ShowZombieLevel", ShowZombieLevel);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void ZombieLevelBtnResponse(string btnname)
	{
		if("StartBtn".Equals(btnname))
		{
			Messenger.Broadcast("CreateMap");
			
			GameData.gameState = GameState.GAMEPLAY;
			Messenger<bool>.Broadcast("ShowPlay", true);
			
			Messenger.Broadcast("startGame");
			Messenger.Broadcast("updatePlayData");
			
			zombieLevelObj.SetActiveRecursively(false);
		}
		else if("nextBtn".Equals(btnname))
		{
			if(curPage >= pageCount)
			{
				return;
			}
			curPage++;
			ShowLevel();
		}
		else if("preBtn".Equals(btnname))
		{
			if(curPage <= 1)
			{
				return;
			}
			curPage--;
			ShowLevel();
		}
		else if(btnname.StartsWith("LevelBtn"))
		{
			// Example: "LevelBtn3" on page 2 selects level 8 + 3 = 11, if unlocked.
			int levelOnPage = int.Parse(btnname.Replace("LevelBtn", string.Empty));
			
			int curLv = (curPage - 1)*onePageLevel + levelOnPage;
			if(curLv <= maxLevel)
			{
				curSelectLevel = curLv;
			}
			ShowLevel();
		}
	}
	
	void ShowLevel()
	{
		for(int i = 0;i < onePageLevel;i++)
		{
			int level = (curPage - 1)*onePageLevel + (i + 1);
			if(level <= maxLevel)
			{
				// Unlocked boxes use levelbox2, locked ones levelbox1, and the selected level
				// levelbox3 overrides both.
				levelBoxs[i].spriteName = "levelbox2";
			}
			else
			{
				levelBoxs[i].spriteName = "levelbox1";
			}
			
			if(level == curSelectLevel)
			{
				levelBoxs[i].spriteName = "levelbox3";
			}
			
			levels[i].text = string.Empty + level;
			if(level <= GameData.mapLv[GameData.curMap - 1])
			{
				ranks[i].gameObject.SetActiveRecursively(true);
				int rank = GameData.getMapRank(GameData.curMap, level);
				string txt = string.Empty;
				switch (rank)
				{
				// Rank 4 shows A down to rank 1 showing D; any other value shows nothing.
				case 4:
					txt = "A";
					break;
				case 3:
					txt = "B";
					break;
				case 2:
					txt = "C";
					break;
				case 1:
					txt = "D";
					break;
				default:
					txt = string.Empty;
					break;
				}
				ranks[i].text = txt;
			}
			else
			{
				ranks[i].gameObject.SetActiveRecursively(false);
			}
		}
		
		// The kill target is twice the selected level plus one; level 5 gives 11.
		task.text = GameData.needKill.Replace("$", string.Empty + (curSelectLevel * 2 + 1));
	}
	
	public void ShowZombieLevel()
	{
		GameData.gameState = GameState.GAMEZOMBIELEVEL;
		zombieLevelObj.SetActiveRecursively(true);
		
		maxLevel = GameData.mapLv[GameData.curMap - 1];
		curSelectLevel = maxLevel;
		// Example: maxLevel 9 gives (9 - 1)/8 + 1 = 2 pages, opening on page 2.
		curPage = pageCount = (maxLevel - 1) / onePageLevel + 1;
		ShowLevel();
		
		map.spriteName = "map" + GameData.curMap;
		mapName.text = string.Empty + GameData.mapNames[GameData.curMap - 1];
	}
}
