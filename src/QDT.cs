/*
 * Drives short-lived gameplay HUD elements: enemy health bars, a sliding wave banner, round and
 * warning banners, a head-shot flash, a floating coin gain and the win or fail result. Awake
 * publishes the instance through the static qdt field and subscribes four handlers to Messenger
 * events, so some of these displays can be triggered by broadcasts as well as by direct calls.
 * Timed hides use two mechanisms: Invoke schedules the round, warning and head-shot hides, while
 * Update checks the start times stored by showEnemyBlood and showWave, and does so only while the
 * game state is GAMEPLAY. Screen-size factors computed in Awake scale the banner and coin movement
 * speeds.
 */
using UnityEngine;
using System.Collections;

public class QDT : MonoBehaviour 
{
	public UISlider enemyBlood;
	public UISlider enemyBloodS;

		/// <summary>
		/// Time.time of the last showEnemyBlood call; Update hides both bars once more than 2
		/// seconds have passed since it.
		/// </summary>
		private float showBloodSTime;
		private bool bShowBlood;

		private float showMsgSTime;

		private bool bShowMsg;

		public UILabel wave;

		private bool bShowWave;

		private float showWaveSTime;

		private Vector3 moveVec3;
		private Vector3 moveWave;
		private Vector3 preMsgPos;
		private Vector3 preMsgSPos;

		private Vector3 preWavePos;

		public TweenAlpha headShot;

		public TweenPosition rounds;
		public UILabel roundCount;

		public TweenAlpha warning;

		public UISprite result;
		public GameObject resultBg;

		public TweenScale resultTS;
		
		/// <summary>
		/// Set in Awake, so it refers to the most recently awakened QDT.
		/// </summary>
		public static QDT qdt;

	public UILabel coinsLabel;
	private float curTime;
	/// <summary>
	/// Upward speed of the coin label in local units per second; Awake multiplies it by
	/// Screen.height / 480, so on a 960-pixel-high screen it becomes 140.
	/// </summary>
	private float moveSpeed = 70.0f;
	
	public void ShowResult(bool bShow, bool bWin){
		if(bShow){
			result.gameObject.SetActive(true);
			
			if(bWin){
				resultBg.SetActive(true);
				result.spriteName = "success1";
			}else{
				resultBg.SetActive(false);
				result.spriteName = "fail";
			}
			// Rewinding before playing restarts the scale animation even if it already ran for an
			// earlier result.
			resultTS.ResetToBeginning();
			resultTS.PlayForward();
		}else{
			result.gameObject.SetActive(false);
		}
	}
	
	public void ShowRounds(string str){
		rounds.gameObject.SetActive(true);
		rounds.ResetToBeginning();
		rounds.Play();
		roundCount.text = str;
		
		// HideRounds is found by name here, so renaming that method would stop the banner from
		// being hidden after its 5 seconds.
		Invoke("HideRounds", 5.0f);
	}
	
	void HideRounds(){
		rounds.gameObject.SetActive(false);
	}
	

	void Awake(){
		qdt = this;
		Messenger<float>.AddListener("showEnemyBlood", showEnemyBlood);
		Messenger.AddListener("ShowHeadShot", ShowHeadShot);
		Messenger<string>.AddListener("ShowRounds", ShowRounds);
		Messenger<string>.AddListener("showWave", showWave);
		moveVec3.x = moveVec3.z = 0.0f;
		moveVec3.y = 100 * Screen.height / 480.0f;
		moveWave.y = moveWave.z = 0.0f;
		// Speed of the wave banner slide in units per second, scaled to screen width: 480 on an
		// 800-wide screen, 960 on a 1600-wide one.
		moveWave.x = 480 * Screen.width / 800.0f;;
		
		moveSpeed = moveSpeed * Screen.height / 480.0f;
		
		// Captured once so that each showWave can return the banner to its start before it slides
		// again.
		preWavePos = wave.gameObject.transform.position;
	}
	
	public void ShowWarning(){
		warning.gameObject.SetActive(true);
		warning.ResetToBeginning();
		warning.Play();
		GameSoundResPlayR.gameSoundResPlayR.PlayWarning();
		
		Invoke("HideWarning", 4.0f);
	}
	
	public void HideWarning(){
		warning.gameObject.SetActive(false);
	}
	
	public void ShowHeadShot(){
		headShot.gameObject.SetActive(true);
		headShot.Play(true);
		
		Invoke("HideHeadShot", 3.0f);
	}
	
	void HideHeadShot(){
		headShot.gameObject.SetActive(false);
	}
	
		// Update is called once per frame
		void Update()
		{
			// Outside GAMEPLAY, any shown bar or banner is hidden, and the timers below are not
			// checked.
			if(GameData.gameState != GameState.GAMEPLAY){
				if(bShowBlood){
					enemyBlood.gameObject.SetActiveRecursively(false);
					enemyBloodS.gameObject.SetActiveRecursively(false);
					bShowBlood = false;
				}
			
				if(bShowWave){
					wave.gameObject.SetActiveRecursively(false);
					bShowWave = false;
				}
			
				return;
			}
			
			if(bShowBlood && (Time.time - showBloodSTime) > 2.0f){
				enemyBlood.gameObject.SetActiveRecursively(false);
				enemyBloodS.gameObject.SetActiveRecursively(false);
				bShowBlood = false;
			}
			
			// While shown, the banner moves by moveWave scaled by the frame time, so over its 5
			// seconds it travels about five times moveWave.x.
			if(bShowWave){
				if((Time.time - showWaveSTime) > 5.0f){
					wave.gameObject.SetActiveRecursively(false);
					bShowWave = false;
				}else{
					wave.gameObject.transform.Translate(moveWave * Time.deltaTime);
				}
			}
		}
	
		public void showEnemyBlood(float val)
		{
			// A zero value hides both bars at once without touching the timer or bShowBlood.
			if (val == 0)
			{
				enemyBlood.gameObject.SetActiveRecursively(false);
				enemyBloodS.gameObject.SetActiveRecursively(false);
				
				return;
			}
			
			// Player.bSight picks which of the two sliders shows the value, and the other one is
			// hidden so only one bar is visible.
			if(Player.bSight){
				enemyBloodS.gameObject.SetActiveRecursively(true);
				enemyBloodS.sliderValue = val;
				
				enemyBlood.gameObject.SetActiveRecursively(false);
			}else{
				enemyBloodS.gameObject.SetActiveRecursively(false);
				
				enemyBlood.gameObject.SetActiveRecursively(true);
				enemyBlood.sliderValue = val;
			}
				
			// Each call restarts the 2-second window that Update checks.
			showBloodSTime = Time.time;
			bShowBlood = true;
		}
	
		public void changeColor(){
			// Any color other than green, including the label's starting color, turns green first.
			if(wave.color == Color.green){
				wave.color = Color.red;	
			}else{
				wave.color = Color.green;	
			}
			
			// The flash reschedules itself every 0.3 seconds until Update clears bShowWave; the
			// step after that deactivates the banner.
			if(bShowWave){
				Invoke("changeColor", 0.3f);	
			}else{
				wave.gameObject.SetActiveRecursively(false);
			}
		}
	
		public void showWave(string str){
			wave.text = str;
			wave.gameObject.transform.position = preWavePos;
			bShowWave = true;
			
			showWaveSTime = Time.time;
			wave.gameObject.SetActiveRecursively(true);
			
			Invoke("changeColor", 0.3f);
		}
	
	public void ShowCoins(int coins)
    {
        coinsLabel.gameObject.SetActive(true);
        coinsLabel.text = "+" + coins + " Coins";
        Vector3 vec = Vector3.zero;
        vec.y = 67.3f;
        // Each call puts the label back at its starting height before the coroutine moves it up.
        coinsLabel.transform.localPosition = vec;
        curTime = Time.time;
        // Stopping by name ends a move begun by an earlier call, so only one coroutine moves the
        // label; a name-based stop only matches coroutines started with the string form used on
        // the next line.
        StopCoroutine("ShowCoinsMove");
        StartCoroutine("ShowCoinsMove");
	}
	
	public IEnumerator ShowCoinsMove()
	{
	    float gtime = Time.time; 
		// The loop runs until about 2 seconds after curTime; on the frame that reaches that mark
		// the label is hidden, and the next check ends the loop.
		while(curTime+2f>=gtime)
		{
			gtime = Time.time;
			Vector3 vec = Vector3.zero;
			// Scaling by the frame time makes the speed independent of frame rate: at 70 units per
			// second and 60 fps the label rises about 1.17 units per frame.
			vec.y = moveSpeed*Time.deltaTime;
			coinsLabel.transform.localPosition = coinsLabel.transform.localPosition + vec;
			if (curTime+2f <= gtime)
				coinsLabel.gameObject.SetActive(false);
			yield return new WaitForEndOfFrame();
		}
	}
	
}
