/*
 * Drives one enemy in mixed mode as a state machine over ZState, with a sub-enum per state that
 * picks the animation and whether to run or walk. Each Update first has DoPlay roll any unset
 * sub-state and play its animation, then DoAi assigns a role and runs that state's behaviour on
 * the NavMeshAgent. Roles are rationed through static counters in GangsterCS that count enemies
 * fighting, hiding or walking against per-role limits, so state changes adjust them in pairs.
 * Sight tests are line casts from headobj blocked by layerMask. Hits arrive through ApplyDamage,
 * and Killed lowers blood and on death updates MixedModeManager totals, then may end the game or
 * request more enemies.
 */
using UnityEngine;

public enum IDLEZ{
	None=0,
	IdleCaution,
	IdleRestless,
}
public enum DIEZ{
	None=0,
	DieFront,
	DieBackforward,
}
public enum FIGHTINGZ{
	None=0,
	walkskill,
	runskill,
	shoot1,
}
public enum FINDINGPLAYERZ{
	None=0,
	run,
	walk,
}
public enum READYFIGHTZ{
	None=0,
	IdleCombat,
	IdleAlert,
}
public enum HIDEZ{
	None=0,
	run,
	walk,
}
public enum RANDOMWALKZ{
	None=0,
	run,
	walk,
}
public enum FINDINGDESTROYOBJZ{
	None=0,
	run,
	walk,
}
public class ZombieForMixedMode : MonoBehaviour {	
	public ZState zState=ZState.None;
	public IDLEZ zIdle=IDLEZ.None;
	public FIGHTINGZ zFighting=FIGHTINGZ.None;
	private DIEZ zDie=DIEZ.None;
	public FINDINGPLAYERZ zFindingPlayer=FINDINGPLAYERZ.None;
	public READYFIGHTZ zReadyFight=READYFIGHTZ.None;
	public HIDEZ zHide=HIDEZ.None;
	public RANDOMWALKZ zRandomWalk=RANDOMWALKZ.None;
	public FINDINGDESTROYOBJZ zFindingDestroyObj=FINDINGDESTROYOBJZ.None;
	public SKILLZ zSkill=SKILLZ.None;
	/// <summary>
	/// Both distances are horizontal, measured by Distance2Pos with height ignored.
	/// </summary>
	private static float strikingDistance=2.1f;
	private static float reachTargetDistance=2.1f;
	private static float runSpeed=5.0f;
	private static float walkSpeed=2.4f;
	private NavMeshAgent man;
	private Transform moveTarget;
	private Transform hideTarget;
	private Transform randomWalkTarget;
	/// <summary>
	/// Starts at 100, so Killed can report zBlood*0.01 to the enemy blood bar as a fraction.
	/// </summary>
	private float zBlood=100;
	private float defense=1;
	private float attackforce=3;
	private int rewardCoins=0;
	private float hitPlayRandom=0.5f;
	/// <summary>
	/// Length in seconds of the current timed phase; it is rerolled from a range whenever starTime
	/// is zero, and zero means no timer is running.
	/// </summary>
	private float TIMELONG=10.5f;
	private float shootTimeInterval=1.0f;
	/// <summary>
	/// Static references and point lists are shared by every instance and filled lazily by
	/// whichever instance gets there first.
	/// </summary>
	private static GameObject playerObjForZombie;
	private float starTime;
	private float beginShootTime;
	public Transform headobj;
	private float intervalShootingTime;
	private GameObject destroyPos;
	private static Transform towardPlayer;
	/// <summary>
	/// Whether a search heads for a patrol point first instead of straight for the player.
	/// </summary>
	private bool bUseMoveTarget=true;
	private float DoPlayTime;
	private float DoNavTime;
	private bool bHited=false;
	private static GameObject[] gangsterPoints;
	private static GameObject[] hidePoints;
	private ZBSound zbSound;
	private ZombieAnim zombieAnim;
	/// <summary>
	/// Counts timed-out search rounds; once it reaches 3 (running) or 2 (walking), searching goes
	/// straight for the player.
	/// </summary>
	private int findingPlayerCount;
	private string prePlayAnimName=string.Empty;
	private CharacterController cc;
	public LayerMask layerMask;
	void Start () {
		cc=GetComponent<CharacterController>();
		// The point lists are static, so one lookup serves every instance. They are looked up
		// again for the map loaded at that time when destroyed or of another map.
		if(GameData.PointsStale(gangsterPoints, "GangstersPoint")){
			gangsterPoints=GameObject.FindGameObjectsWithTag("GangstersPoint"+GameData.curMap);
		}
		if(GameData.PointsStale(hidePoints, "GangstersHidePoint")){
			hidePoints=GameObject.FindGameObjectsWithTag("GangstersHidePoint"+GameData.curMap);
		}
		if(destroyPos==null){
			destroyPos=GameObject.FindGameObjectWithTag("DestroyObjPos"+GameData.curMap);
		}
		man=GetComponent<NavMeshAgent>();
		#region set attribute
		// Stats scale with the ai level. With ai 5: defense 0.25, attack 3*(0.75+4) = 14.25, and
		// hitPlayRandom is drawn between 0.45 and 0.325. Defense hits its 0.2 floor at ai 10, and
		// attack reaches its cap of 45 past ai 73.
		int ai=(int)MixedModeManager.ai;
		float defenseValue=0.3f-ai*0.01f;
		if(defenseValue<0.2f){
			defenseValue=0.2f;
		}
		defense=defenseValue;
		attackforce=3*(ai*0.15f+4);
		if(attackforce>45){
			attackforce=45;
		}
		float hitPlayRandomValue=0.3f+ai*0.005f;
		if(hitPlayRandomValue>0.8f)hitPlayRandomValue=0.8f;
		hitPlayRandom=Random.Range(0.45f,hitPlayRandomValue);
		#endregion
		// Lower defense gives more coins: 64 at defense 0.25 and 80 at the 0.2 floor. Killed
		// raises this by half again for a headshot.
		rewardCoins=(int)(16/defense);		
		// The integer Random.Range excludes its maximum, hence +1 so shootnear can be drawn.
		zSkill=(SKILLZ)Random.Range((int)SKILLZ.skill,(int)SKILLZ.shootnear+1);
		zbSound=GetComponent<ZBSound>();
		zombieAnim=GetComponent<ZombieAnim>();
	}
	void Update () {
		if(GameData.gameState==GameState.GAMEPAUSE)return;
		if(!playerObjForZombie){
			playerObjForZombie=GameObject.Find("_Player");
		}
		//stop any action when player dead if dont win; a fighter's slot goes back to the walk count
		if(Player.bGameOver&&!GameOverC.bWin&&zState!=ZState.Die){
			if(zState==ZState.Fighting){GangsterCS.hasFightingGCount--;GangsterCS.hasRandomWalkGCount++;}
			zState=ZState.RandomWalk;
		}
		if(!towardPlayer){
			towardPlayer=GameObject.Find("towardto").transform;
		}
		// Animation runs before AI, so a state set by DoAi this frame gets its animation on the
		// next frame.
		DoPlay();
		DoAi();
	}
	private void DoAi(){
		// A missing move target is replaced by a random point, chosen by a coin flip between
		// patrol points and hide points.
		if(!moveTarget){
			GameObject target=null;
			if(Random.value>0.5f){
				target=gangsterPoints[Random.Range(0,gangsterPoints.Length)];
			}else{
				target=hidePoints[Random.Range(0,hidePoints.Length)];
			}
			if(target){
				moveTarget=target.transform;
			}
		}
		// Role priority: a free fighting slot goes to an enemy in None or ReadyFight, and a
		// ReadyFight enemy gives up its hide slot. Otherwise a None enemy walks, else hides. If
		// all limits are full, it stays None and the switch below does nothing.
		if(GangsterCS.hasFightingGCount<GangsterCS.fightingGCount&&(zState==ZState.None||zState==ZState.ReadyFight)){
			if(zState==ZState.ReadyFight)GangsterCS.hasHideGCount--;
			zState=ZState.Fighting;
			GangsterCS.hasFightingGCount++;
		}else if(GangsterCS.hasRandomWalkGCount<GangsterCS.randomWalkGCount&&zState==ZState.None){
			zState=ZState.RandomWalk;
			GangsterCS.hasRandomWalkGCount++;
		}else if(GangsterCS.hasHideGCount<GangsterCS.hideGCount&&zState==ZState.None){
			zState=ZState.Hide;
			GangsterCS.hasHideGCount++;
		}
		switch(zState){
			case ZState.Idle:DoIdleAi();break;
			case ZState.Fighting:DoFightingAi();break;
			case ZState.FightingDestroyObj:DoFightingDestroyAi();break;
			case ZState.Hide:DoHideAi();break;
			case ZState.ReadyFight:DoReadyFightAi();break;
			case ZState.FindingPlayer:DoFindingPlayerAi();break;
			case ZState.FindingDestroyObj:DoFindingDestroyObjAi();break;
			case ZState.RandomWalk:DoRandowWalkAi();break;
		}
	}
	/// <summary>
	/// Idle turns into Fighting once the line to the player marker is clear and the marker lies in
	/// front (positive dot product).
	/// </summary>
	private void DoIdleAi(){
		if(!Physics.Linecast(headobj.position,towardPlayer.position,layerMask)){
			Vector3 forward=transform.TransformDirection(Vector3.forward);
			Vector3 toOther=towardPlayer.position-transform.position;
			if(Vector3.Dot(forward,toOther)>0.0f){
				zState=ZState.Fighting;
				GangsterCS.hasFightingGCount++;
			}
		}
	}	
	/// <summary>
	/// Heads for the destroy position at the rolled pace until FindDestroyPos reports it in reach,
	/// then attacks it.
	/// </summary>
	private void DoFindingDestroyObjAi(){
		switch(zFindingDestroyObj){
			case FINDINGDESTROYOBJZ.run:
				man.speed=runSpeed;
				man.SetDestination(destroyPos.transform.position);				
				if(FindDestroyPos(destroyPos.transform)){
					zState=ZState.FightingDestroyObj;
					zFighting=FIGHTINGZ.None;
					findingPlayerCount=0;
				}
				break;
			case FINDINGDESTROYOBJZ.walk:
				man.speed=walkSpeed;
				man.SetDestination(destroyPos.transform.position);		
				if(FindDestroyPos(destroyPos.transform)){
					zState=ZState.FightingDestroyObj;
					zFighting=FIGHTINGZ.None;
					findingPlayerCount=0;
				}
				break;
		}
	}
	private void DoFindingPlayerAi(){
		if(!playerObjForZombie){
			playerObjForZombie=GameObject.Find("_Player");
		}
	
		// Search rounds last 3–10 s. On expiry the cleared moveTarget makes DoAi pick a new point,
		// and the None pace makes DoPlay reroll pace and skill next frame.
		if(starTime==0){
			starTime=Time.time;
			TIMELONG=Random.Range(3.0f,10.0f);
		}
		if(Time.time-starTime>=TIMELONG){
			moveTarget=null;
			starTime=0.0f;	
			findingPlayerCount++;
			zFindingPlayer=FINDINGPLAYERZ.None;
		}
		switch(zFindingPlayer){
			case FINDINGPLAYERZ.run:		
				// A running search tries patrol points for three rounds and a walking one for two,
				// unless bUseMoveTarget was cleared.
				if(bUseMoveTarget&&findingPlayerCount<3){
					if(moveTarget)man.SetDestination(moveTarget.position);
				}else{
					if(playerObjForZombie)man.SetDestination(playerObjForZombie.transform.position);
				}				
				man.speed=runSpeed;
				if(FindPlayer()){
					zState=ZState.Fighting;
					zFighting=FIGHTINGZ.None;		
					findingPlayerCount=0;
				}
				break;
			case FINDINGPLAYERZ.walk:
				if(bUseMoveTarget&&findingPlayerCount<2){
					if(moveTarget)man.SetDestination(moveTarget.position);
				}else{
					if(playerObjForZombie)man.SetDestination(playerObjForZombie.transform.position);
				}
				man.speed=walkSpeed;
				if(FindPlayer()){
					zState=ZState.Fighting;
					zFighting=FIGHTINGZ.None;	
					findingPlayerCount=0;
				}
				break;
		}
	}
	/// <summary>
	/// Reaching within 2.1 horizontal units of the hide point switches to ReadyFight, and the enemy
	/// keeps its hide slot.
	/// </summary>
	private void DoHideAi(){
		if(!hideTarget){
			hideTarget=hidePoints[Random.Range(0,hidePoints.Length)].transform;
		}
		man.SetDestination(hideTarget.position);
		if(zHide==HIDEZ.run){
			man.speed=runSpeed;
		}else{
			man.speed=walkSpeed;
		}
		if(Distance2Pos(transform.position,man.destination)<=reachTargetDistance){
			zState=ZState.ReadyFight;
			hideTarget=null;
		}
		// Seeing the player overrides hiding and moves the slot from hide to fighting.
		if(bSeePlayer()){
			zState=ZState.Fighting;
			GangsterCS.hasFightingGCount++;
			GangsterCS.hasHideGCount--;
		}
	}
	/// <summary>
	/// Wandering never ends by itself: each arrival clears the target so a new point is drawn,
	/// until the player is seen.
	/// </summary>
	private void DoRandowWalkAi(){
		if(!randomWalkTarget){
			GameObject target=null;
			if(Random.value>0.5f){
				target=gangsterPoints[Random.Range(0,gangsterPoints.Length)];
			}else{
				target=hidePoints[Random.Range(0,hidePoints.Length)];
			}
			randomWalkTarget=target.transform;
		}
		man.SetDestination(randomWalkTarget.position);
		if(zRandomWalk==RANDOMWALKZ.run){
			man.speed=runSpeed;
		}else{
			man.speed=walkSpeed;
		}
		if(Distance2Pos(transform.position,man.destination)<=reachTargetDistance){
			randomWalkTarget=null;
		}
		if(bSeePlayer()){
			zState=ZState.Fighting;
			GangsterCS.hasFightingGCount++;
			GangsterCS.hasRandomWalkGCount--;
		}
	}
	/// <summary>
	/// Stands still and keeps the hide slot until the player is seen.
	/// </summary>
	private void DoReadyFightAi(){
		man.Stop();
		if(bSeePlayer()){
			zState=ZState.Fighting;
			GangsterCS.hasFightingGCount++;
			GangsterCS.hasHideGCount--;
		}
	}
	/// <summary>
	/// walkskill and runskill move to moveTarget; on arrival they switch to shoot1 with near
	/// shooting for 5.1–10.1 s. Any other value stands still, and after 5.5–10.5 s resets to None
	/// so DoPlay rerolls the fighting pose.
	/// </summary>
	private void DoFightingAi(){
		switch(zFighting){
			case FIGHTINGZ.walkskill:	
			case FIGHTINGZ.runskill:
				// moveTarget is set by DoAi earlier in the same Update whenever it was missing.
				man.SetDestination(moveTarget.position);
				if(zFighting==FIGHTINGZ.walkskill){
					man.speed=walkSpeed;
				}else{
					man.speed=runSpeed;
				}
				if(Distance2Pos(transform.position,man.destination)<=reachTargetDistance){
					zSkill=SKILLZ.shootnear;
					zFighting=FIGHTINGZ.shoot1;
					moveTarget=null;
					starTime=Time.time;
					TIMELONG=Random.Range(5.1f,10.1f);
				}
				break;
			default:
				man.Stop();
				if(starTime==0){
					starTime=Time.time;
					TIMELONG=Random.Range(5.5f,10.5f);
				}
				if(Time.time-starTime>=TIMELONG){				
					zFighting=FIGHTINGZ.None;
					starTime=0.0f;	
				}
				break;
		}
		// With the skill, an enemy within striking distance drops to near shooting; otherwise it
		// shoots whenever the line to the player is clear.
		if(zSkill==SKILLZ.skill){
			//zombie attack
			#region using skill
			if(Distance2Pos(transform.position,playerObjForZombie.transform.position)<=strikingDistance){
				zFighting=FIGHTINGZ.None;
				zSkill=SKILLZ.shootnear;
			}else{
				//zombie shooting skill
				if(FindPlayer3(towardPlayer)){
					// Shoots only when TowardPlayer reports false, that is when turning has
					// settled or its 0.8 s allowance has come round.
					if(!TowardPlayer(towardPlayer)){
						ShootGun();
					}
				}
			}
			#endregion
		}else{
			#region common attack
			// Near shooting needs both a clear line and striking distance; FindPlayer2 otherwise
			// sends the enemy back to searching.
			if(FindPlayer2(towardPlayer)){
				if(!TowardPlayer(towardPlayer)){
					ShootGun();
				}
			}
			#endregion
		}
	}
	private void DoFightingDestroyAi(){	
		//zombie attack
		if(zSkill==SKILLZ.skill){
			#region using Skill
			if(FindDestroyPos3(destroyPos.transform)){
				if(!TowardPlayer(destroyPos.transform)){
				}
			}
			#endregion
		}else{
			#region common attack
			if(FindDestroyPos2(destroyPos.transform)){
				if(!TowardPlayer(destroyPos.transform)){
				}
			}
			#endregion
		}
	}
	
	private void DoPlay(){
		switch(zState){
			case ZState.Idle:
				if(zIdle==IDLEZ.None)zIdle=(IDLEZ)Random.Range((int)IDLEZ.IdleCaution,(int)IDLEZ.IdleRestless+1);
				PlayAnim(""+zIdle);
				break;
			case ZState.FindingDestroyObj:
				if(zFindingDestroyObj==FINDINGDESTROYOBJZ.None){
					zFindingDestroyObj=(FINDINGDESTROYOBJZ)Random.Range((int)FINDINGDESTROYOBJZ.run,(int)FINDINGDESTROYOBJZ.walk+1);
				}		
				
				PlayAnim(""+zFindingDestroyObj);
				break;
			case ZState.Fighting:
				if(zFighting==FIGHTINGZ.None){
					if(zSkill==SKILLZ.skill){
						zFighting=(FIGHTINGZ)Random.Range((int)FIGHTINGZ.walkskill,(int)FIGHTINGZ.shoot1+1);
					}else{						
						zFighting=FIGHTINGZ.shoot1;
					}
				}				
				PlayAnim(""+zFighting);
				break;
			case ZState.FightingDestroyObj:
				if(zFighting==FIGHTINGZ.None){
					if(zSkill==SKILLZ.skill){
						zFighting=(FIGHTINGZ)Random.Range((int)FIGHTINGZ.walkskill,(int)FIGHTINGZ.shoot1+1);
					}else{						
						zFighting=FIGHTINGZ.shoot1;
					}
				}				
				PlayAnim(""+zFighting);
				break;
			case ZState.Die:
				if(zDie==DIEZ.None){
					zDie=(DIEZ)Random.Range((int)DIEZ.DieFront,(int)DIEZ.DieBackforward+1);
					PlayAnim(""+zDie);
				}
				break;
			case ZState.ReadyFight:
				if(zReadyFight==READYFIGHTZ.None)zReadyFight=(READYFIGHTZ)Random.Range((int)READYFIGHTZ.IdleCombat,(int)READYFIGHTZ.IdleAlert+1);
				PlayAnim(""+zReadyFight);
				break;
			case ZState.Hide:
				if(zHide==HIDEZ.None)zHide=(HIDEZ)Random.Range((int)HIDEZ.run,(int)HIDEZ.walk+1);
				PlayAnim(""+zHide);
				break;
			case ZState.FindingPlayer:
				if(zFindingPlayer==FINDINGPLAYERZ.None){
					zSkill=(SKILLZ)Random.Range((int)SKILLZ.skill,(int)SKILLZ.shootnear+1);
					zFindingPlayer=(FINDINGPLAYERZ)Random.Range((int)FINDINGPLAYERZ.run,(int)FINDINGPLAYERZ.walk+1);
				}
				PlayAnim(""+zFindingPlayer);
				break;
			case ZState.RandomWalk:
				if(zRandomWalk==RANDOMWALKZ.None)zRandomWalk=(RANDOMWALKZ)Random.Range((int)RANDOMWALKZ.run,(int)RANDOMWALKZ.walk+1);
	
				PlayAnim(""+zRandomWalk);
				break;
		}
	}	
	private void PlayAnim(string name){			
		if(zState==ZState.Die){
			zbSound.ZombieDieSound();	
		}else{
			if(zState==ZState.Fighting||zState==ZState.FightingDestroyObj){				
			}else{
				zbSound.ZombieSound();	
			}			
		}
		zombieAnim.playAnimByName(name);	
	}
	/// <summary>
	/// The first call only starts the clock. After that, damage is sent at most once per
	/// shootTimeInterval (1 s).
	/// </summary>
	private void ShootGun(){
		if(beginShootTime==0){
			beginShootTime=Time.time;
		}
		if(Time.time-beginShootTime>=shootTimeInterval){
			if(playerObjForZombie)playerObjForZombie.SendMessage("ApplyDamage",attackforce,SendMessageOptions.DontRequireReceiver);
			beginShootTime=Time.time;
		}
	}
	/// <summary>
	/// Turns toward the target at a rate of 5*deltaTime. It returns true while the yaw still
	/// changes by more than 0.1° per frame, except that once every 0.8 s it returns false so
	/// shooting can go on while turning.
	/// </summary>
	private bool TowardPlayer(Transform towardTo){
		Quaternion targetRotation=Quaternion.LookRotation(towardTo.position-transform.position,Vector3.up);
		Vector3 lastEulerAngles=transform.rotation.eulerAngles;
		transform.rotation=Quaternion.Slerp(transform.rotation,targetRotation,Time.deltaTime*5);
		lastEulerAngles-=transform.rotation.eulerAngles;
		if(Mathf.Abs(lastEulerAngles.y)>0.1f){
			if(Time.time-intervalShootingTime>0.8f){
				intervalShootingTime=Time.time;
				return false;
			}
			return true;
		}else{
			return false;
		}
	}
	/// <summary>
	/// A clear line counts as found; a blocked one returns to finding the destroy position with the
	/// pace rerolled.
	/// </summary>
	private bool FindDestroyPos3(Transform target){
		Vector3 pos=target.position;
		RaycastHit hit;
		if(!Physics.Linecast(headobj.position,pos,out hit,layerMask)){
			return true;
		}else{
			zState=ZState.FindingDestroyObj;
			zFindingDestroyObj=FINDINGDESTROYOBJZ.None;
			return false;
		}
	}
	/// <summary>
	/// Needs a clear line and striking distance to the target; otherwise it returns to finding with
	/// the pace rerolled.
	/// </summary>
	private bool FindDestroyPos2(Transform target){
		Vector3 pos=target.position;
		RaycastHit hit;
		if(!Physics.Linecast(headobj.position,pos,out hit,layerMask)){
			if(playerObjForZombie){
				if(Distance2Pos(transform.position,target.position)<=strikingDistance){
					return true;
				}
			}
			zState=ZState.FindingDestroyObj;
			zFindingDestroyObj=FINDINGDESTROYOBJZ.None;
			return false;
		}else{
			zState=ZState.FindingDestroyObj;
			zFindingDestroyObj=FINDINGDESTROYOBJZ.None;
			return false;
		}	
	}
	/// <summary>
	/// Stops the agent once the target is in sight and either the skill is held or the target is
	/// within striking distance.
	/// </summary>
	private bool FindDestroyPos(Transform target){
		Vector3 pos=target.position;
		RaycastHit hit;
		if(!Physics.Linecast(headobj.position,pos,out hit,layerMask)){
			if(zSkill==SKILLZ.skill){
				man.Stop();
				return true;
			}
			if(Distance2Pos(transform.position,target.position)<=strikingDistance){
				man.Stop();
				return true;
			}
			return false;
		}
		return false;
	}
	/// <summary>
	/// A blocked line starts a search. On map 3, Random.Range(1,100) gives 1–99, so the chance to
	/// go straight for the player is (terroristsIntelligent+50)/99, for example 70/99 at
	/// intelligence 20; on other maps it always goes straight.
	/// </summary>
	private bool FindPlayer3(Transform target){
		Vector3 pos=target.position;
		RaycastHit hit;
		if(!Physics.Linecast(headobj.position,pos,out hit,layerMask)){
			return true;
		}else{
			zState=ZState.FindingPlayer;
			zFindingPlayer=FINDINGPLAYERZ.None;
			if(GameData.curMap!=3){
				bUseMoveTarget=false;
			}else{
				if(Random.Range(1,100)<=GameData.terroristsIntelligent+50){
					bUseMoveTarget=false;
				}else{
					bUseMoveTarget=true;
				}
			}
			return false;
		}
	}
	private bool FindPlayer2(Transform target){
		Vector3 pos=target.position;
		RaycastHit hit;
		if(!Physics.Linecast(headobj.position,pos,out hit,layerMask)){
			if(playerObjForZombie){
				if(Distance2Pos(transform.position,playerObjForZombie.transform.position)<=strikingDistance){
					return true;
				}
			}
			zState=ZState.FindingPlayer;
			zFindingPlayer=FINDINGPLAYERZ.None;
			if(GameData.curMap!=3){
				bUseMoveTarget=false;
			}else{
				if(Random.Range(1,100)<=GameData.terroristsIntelligent+50){
					bUseMoveTarget=false;
				}else{
					bUseMoveTarget=true;
				}
			}
			return false;
		}else{
			zState=ZState.FindingPlayer;
			zFindingPlayer=FINDINGPLAYERZ.None;
			if(GameData.curMap!=3){
				bUseMoveTarget=false;
			}else{
				if(Random.Range(1,100)<=GameData.terroristsIntelligent+50){
					bUseMoveTarget=false;
				}else{
					bUseMoveTarget=true;
				}
			}
			return false;
		}	
	}
	/// <summary>
	/// With the skill, sight alone ends the search; without it the enemy must also be within
	/// striking distance, and the agent is stopped.
	/// </summary>
	private bool FindPlayer(){
		Vector3 pos=towardPlayer.position;
		RaycastHit hit;
		if(!Physics.Linecast(headobj.position,pos,out hit,layerMask)){	
			if(zSkill==SKILLZ.skill){
				return true;
			}
			if(playerObjForZombie){
				if(Distance2Pos(transform.position,playerObjForZombie.transform.position)<=strikingDistance){
					man.Stop();
					return true;
				}
			}		
			return false;
		}
		return false;
	}
	/// <summary>
	/// True only when the line is clear and the marker is in the forward half-space.
	/// </summary>
	public bool bSeePlayer(){
		Vector3 pos=towardPlayer.position;
		RaycastHit hit;
		if(!Physics.Linecast(headobj.position,pos,out hit,layerMask)){								
			Vector3 forward=transform.TransformDirection(Vector3.forward);
			Vector3 toOther=towardPlayer.position-transform.position;	
			if(Vector3.Dot(forward,toOther)>0.0f){
				return true;
			}else{
				return false;
			}
		}else{
			return false;
		}
	}
	public void ApplyDamage(bool bHitHead){
		// Hits on a dead enemy are ignored. Any hit forces the enemy into Fighting with a fresh
		// skill roll, moving a hider's or walker's slot over; a searcher keeps its fighting slot.
		if(zState!=ZState.Die){
			bHited=true;		
			if(zState!=ZState.Fighting){
				if(zState==ZState.Hide||zState==ZState.ReadyFight)GangsterCS.hasHideGCount--;
				if(zState==ZState.RandomWalk)GangsterCS.hasRandomWalkGCount--;
				if(zState!=ZState.FindingPlayer)GangsterCS.hasFightingGCount++;
				zState=ZState.Fighting;
				zFighting=FIGHTINGZ.None;
				zSkill=(SKILLZ)Random.Range((int)SKILLZ.skill,(int)SKILLZ.shootnear+1);
			}
			Killed(bHitHead);
		}
	}
	/// <summary>
	/// Damage is gun attack power times defense, doubled for the head. With power 50 and defense
	/// 0.25, a body hit takes 12.5, so 8 body hits empty the 100 blood.
	/// </summary>
	public void Killed(bool bHitHead){
		if(bHitHead){
			zBlood-=2*GameData.gunsAttackPower[GameData.curSelectedGun]*defense;
			
		}else{
			zBlood-=GameData.gunsAttackPower[GameData.curSelectedGun]*defense;		
		}		
		if(zBlood<=0){
			MixedModeManager.killedCount++;
			zBlood=0;
			if(bHitHead){
				rewardCoins=(int)(1.5f*rewardCoins);
				Messenger.Broadcast("ShowHeadShot");
				MixedModeManager.headshots++;
				Messenger.Broadcast("PlayNiceSound");
			}
			Messenger<float>.Broadcast("showEnemyBlood",0.0f);
			gameObject.tag=ZombieModeManager.ZombieDeathTag;
			man.Stop();
			GameData.gCountKilled_DefaultMode++;
			// Coming through ApplyDamage the state is already Fighting, so the fighting slot is
			// released here.
			if(zState==ZState.Fighting){
				GangsterCS.hasFightingGCount--;
			}
			zState=ZState.Die;
			MixedModeManager.totalRewardCoins+=rewardCoins;
			
			// The agent is stopped first and then removed, so the corpse no longer navigates.
			NavMeshAgent agent=GetComponent("NavMeshAgent") as NavMeshAgent;
			if(agent){
				Destroy(agent);
			}
			// With no enemies left under ZombieTag: enough kills wins the game, otherwise a new
			// batch is requested.
			GameObject[] zombies=GameObject.FindGameObjectsWithTag(ZombieModeManager.ZombieTag);
			if(zombies.Length==0){
				if(MixedModeManager.killedCount>=MixedModeManager.needKillCount){
					Player.bGameOver=true;
					GameOverC.bWin=true;
					Messenger.Broadcast("showGameOver");
					Messenger.Broadcast("updatePlayData");
				}else{
					//create new enemy
					Messenger.Broadcast("CreateGangstersExOnMixedMode");
				}
			}
		}else{
			Messenger<float>.Broadcast("showEnemyBlood",0.01f*zBlood);
		}
	}
	/// <summary>
	/// Flattens both heights to zero, so (0,5,0) and (3,0,4) are 5 apart.
	/// </summary>
	private float Distance2Pos(Vector3 pos1,Vector3 pos2){
		pos1.y=pos2.y=0;
		return Vector3.Distance(pos1,pos2);
	}
}
