/*
 * Drives the end-of-round screens. A "showGameOver" message runs showGameOver, which reads the
 * static bWin flag and turns the stored start time into elapsed play time. It then unlocks the
 * next zombie level on a win, wears down the equipped armor and gloves, and plays the result
 * banner tweens. Three seconds later, by Invoke, ShowGameOver hides the banner, fills the
 * statistics panel from the mode manager's static counters, saves stats and coins, and in zombie
 * mode grades accuracy. The back button only works once EnableBtn or showTS has set btnEnable
 * after a further delay.
 */
using UnityEngine;

public class GameOverC : MonoBehaviour
{
    public GameObject gameOver;

    public TweenScale[] result;

    public UISlicedSprite resultSS;
    public UISlicedSprite resultBg;
    public UISlicedSprite resultSS2;

    //statistics
    public UILabel kills;
    public UILabel headShots;
    public UILabel time;
    public UILabel reward;

    public GameObject levelObj;
    public UILabel level;


    public UILabel getScore;
    public TweenScale ts;

    /// <summary>
    /// Gate for the back button. It stays false until EnableBtn or showTS runs after a delay, and
    /// it is cleared on use, so early or repeated presses are ignored.
    /// </summary>
    private bool btnEnable;

    public TweenPosition[] resultItems;

    /// <summary>
    /// Win or loss of the round. It must be set before the "showGameOver" message arrives, since
    /// showGameOver and the delayed ShowGameOver both read it.
    /// </summary>
    public static bool bWin = false;

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
        // ShowGameOver needs no listener because showGameOver schedules it by name.
        Messenger<string>.AddListener("ResponseGameOverBtn", ResponseGameOverBtn);
        Messenger.AddListener("showGameOver", showGameOver);
    }

    
    void Update()
    {


    }

    /// <summary>
	/// Raises the game over btn response event.
	/// </summary>
	/// <param name="btnStr">Button.</param>
	public void ResponseGameOverBtn(string btnStr)
    {
        //back btn
        if ("CBtn".Equals(btnStr) && btnEnable)
        {
            // Returns to the weapon store; clearing btnEnable stops a second press from
            // broadcasting ShowStore again.
            gameOver.SetActiveRecursively(false);
			
            Messenger<GameState>.Broadcast("ShowStore", GameState.GAMESWITCHWEAPONS);
            btnEnable = false;
        }
    }

    //delay show gameover interface
    private void ShowGameOver()
    { 
        //clear
        GameData.ClearAll();

        GameData.ClearEffect ();
        for (int j = 0; j < result.Length; j++)
        {
            result[j].gameObject.SetActiveRecursively(false);
        }
        // Reset before Play so each item slides in from its start position every time, not from
        // where the last round left it.
        foreach (TweenPosition resultItem in resultItems)
        {
            resultItem.Reset();
            resultItem.Play(true);
            
        }

        if (bWin)
        {
            //win;
            resultSS2.spriteName = "success";
        }          
        else
        {
            resultSS2.spriteName = "fail";
        }


        gameOver.SetActiveRecursively(true);

        switch (GameData.curMode)
        {
           
			case GameMode.CompetitiveMode:
	        case GameMode.MixedMode:
	            // Competitive mode reads the same MixedModeManager counters as mixed mode; only
	            // the save call below differs. Time is cut to whole seconds, e.g. 85.7 shows as
	            // 85.
	            kills.text = string.Empty + MixedModeManager.killedCount;
	            headShots.text = string.Empty + MixedModeManager.headshots;
	            time.text = string.Empty + (int)MixedModeManager.playTime;
	            reward.text = string.Empty + MixedModeManager.totalRewardCoins;
	            levelObj.SetActiveRecursively(false);
	            ts.gameObject.SetActiveRecursively(false);
	            //save
                    if (GameData.curMode == GameMode.MixedMode)
                    {
                        if(bWin)
                        {
                            GameData.saveMixedMode(1, 0, MixedModeManager.killedCount, MixedModeManager.headshots);
                        }
                        else
                        {
                            GameData.saveMixedMode(0, 1, MixedModeManager.killedCount, MixedModeManager.headshots);
                        }
                    }
                    else if (GameData.curMode == GameMode.CompetitiveMode)
                    {
                        if(bWin)
                        {
                            GameData.saveCompetitiveMode(1, 0, MixedModeManager.killedCount, MixedModeManager.headshots);
                        }
                        else
                        {
                            GameData.saveCompetitiveMode(0, 1, MixedModeManager.killedCount, MixedModeManager.headshots);
                        }
                    }
	            
	
	            //reward
	            GameData.saveCoinCount(GameData.coinCount + MixedModeManager.totalRewardCoins);
	
	            ts.gameObject.SetActiveRecursively(false);
	            // These modes have no grade, so the back button is enabled after 2.5 seconds.
	            Invoke("EnableBtn", 2.5f);
	
	            break;
	        case GameMode.ZombieMode:
	            kills.text = string.Empty + ZombieModeManager.killedCount;
	            headShots.text = string.Empty + ZombieModeManager.headshots;
	            time.text = string.Empty + (int)ZombieModeManager.playTime;
	            reward.text = string.Empty + ZombieModeManager.totalRewardCoins;
	            levelObj.SetActiveRecursively(true);
	
	            //reward
	            GameData.saveCoinCount(GameData.coinCount + ZombieModeManager.totalRewardCoins);
	            // mapLv is zero-based while curMap counts from one. showGameOver ran first, so a
	            // win already shows the raised level.
	            level.text = string.Empty + GameData.mapLv[GameData.curMap - 1];
	
	            ts.gameObject.SetActiveRecursively(false);
	            //显示积提分
	
	            if (bWin)
	            {
	
	                // Share of shots that hit. For example, 30 hits from 40 shots gives 0.75,
	                // which is in the B band and earns 3 stars. The bands are: above 0.8 is A with
	                // 4 stars, above 0.65 is B with 3, 0.45 or more is C with 2, and anything
	                // lower is D with 1.
	                float hitRatio = ((float)GameData.shoothited)/((float)GameData.shootCount);
	                Debug.Log(GameData.shoothited);
	                Debug.Log(GameData.shootCount);
	                int star = 0;
	                if (hitRatio > 0.8f)
	                {
	                    star = 4;
	                    getScore.text = "A";
	                }
	                else if (hitRatio <= 0.8f && hitRatio > 0.65f)
	                { 
	                    star = 3;
	                    getScore.text = "B";
	                }
	                else if (hitRatio <= 0.65f && hitRatio >= 0.45f) { 
	                    star = 2;
	                    getScore.text = "C";
	                }
	                else{ 
	                    star = 1;
	                    getScore.text = "D";
	                }
	
	                int preLevelRank = GameData.getMapRank(GameData.curMap, ZombieLevelC.curSelectLevel);
	
	                // The stored rank only goes up; a worse grade on a replay keeps the best one.
	                if (star > preLevelRank)
	                {
	                    GameData.saveMapRank(GameData.curMap, ZombieLevelC.curSelectLevel, star);
	                }
	
	                // The grade appears after 3.5 seconds, and showTS enables the back button at
	                // that same moment.
	                Invoke("showTS", 3.5f);
	
	            }
	            else
	            {
	
	                Invoke("EnableBtn", 2.5f);
	            }
	
	            break;
        }
        Messenger<bool>.Broadcast("ShowPlay", false);
    }

    private void EnableBtn()
    {
        btnEnable = true;
    }

    private void showTS()
    {
        ts.gameObject.SetActiveRecursively(true);
        ts.Reset();
        ts.Play(true);

        btnEnable = true;
    }



    /// <summary>
    /// Raises the show game over event.
    /// </summary>
    public void showGameOver()
    {

        // On a loss the gun slides 0.6 units down over 2 seconds; an object named "_Player" with a
        // Player component must exist.
        if (!bWin)
        {
            //player killed
            GameObject _player = GameObject.Find("_Player");
            GameObject gunObj = _player.GetComponent<Player>().gunObject;
            TweenPosition tp = gunObj.AddComponent<TweenPosition>();
            tp.duration = 2;
            tp.from = gunObj.transform.localPosition;
            Vector3 to = tp.from;
            to.y -= 0.6f;
            tp.to = to;
            tp.Play(true);

        }


        GameData.gameState = GameState.GAMEOVER;


        switch (GameData.curMode)
        {
            case GameMode.CompetitiveMode:
            case GameMode.MixedMode:
                // playTime held the round's start time, so subtracting it from now gives the
                // duration. For example, a start of 10 s and a current time of 95.5 s leaves 85.5
                // s.
                MixedModeManager.playTime = Time.time - MixedModeManager.playTime;
                break;
            case GameMode.ZombieMode:
                ZombieModeManager.playTime = Time.time - ZombieModeManager.playTime;
                break;
        }

        if (bWin)
        {
            
            resultSS.spriteName = "success";
            resultBg.spriteName = "beijing2";
            // Unlocks the next level only when the level just won is the highest reached on this
            // map. For example, with level 4 reached and level 4 won, it saves 5; winning an
            // earlier level changes nothing.
            if (GameData.curMode == GameMode.ZombieMode && ZombieLevelC.curSelectLevel >= GameData.mapLv[GameData.curMap - 1])
            {
                GameData.saveMapLevel(GameData.curMap - 1, ZombieLevelC.curSelectLevel + 1);
            }
        }
        else
        {
            resultSS.spriteName = "fail";
            resultBg.spriteName = "beijing";
        }

        for (int i = 0; i < result.Length; i++)
        {
            result[i].gameObject.SetActiveRecursively(true);
            result[i].Reset();
            result[i].Play(true);

        }

        //update armor and life
        int tier = GameData.curSelectedProps[1];
        // Row 0 holds the count of the equipped tier and row 3 its remaining life. Each finished
        // round uses one life, and when life reaches zero the count drops by one. Nothing changes
        // if the count is zero.
        if (GameData.ArmorCP[0, tier] > 0)
        {
            GameData.ArmorCP[3, tier]--;
            if (GameData.ArmorCP[3, tier] <= 0)
            {
                GameData.ArmorCP[0, tier]--;
            }
            GameData.savePropCount(1, tier, GameData.ArmorCP[0, tier],false);
            GameData.savePropLife(1, tier, GameData.ArmorCP[3, tier]);
        }


        //update glove and life
        tier = GameData.curSelectedProps[0];
        // Gloves wear the same way, using the tier from curSelectedProps[0].
        if (GameData.GlovesCP[0, tier] > 0)
        {
            GameData.GlovesCP[3, tier]--;
            if (GameData.GlovesCP[3, tier] <= 0)
            {
                GameData.GlovesCP[0, tier]--;
            }
            GameData.savePropCount(0, tier, GameData.GlovesCP[0, tier],false);
            GameData.savePropLife(0, tier, GameData.GlovesCP[3, tier]);
        }

        // The string must match ShowGameOver exactly, since Invoke finds the method by name.
        Invoke("ShowGameOver", 3f);
    }

}
