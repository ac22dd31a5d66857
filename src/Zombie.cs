/*
 * Runs one enemy's behaviour each frame while play is active: DoPlay picks a random variant of the
 * current state and sends its name as an animation request, then DoAi moves the enemy between
 * idle, random walk, hide, ready-to-fight, fighting and player search. States are limited by
 * shared slot counters on GangsterCS (fighting, hide and random walk), which every transition here
 * raises or lowers. Line-of-sight checks cast from headobj to the shared "towardto" target. Hits
 * arrive through ApplyDamage, which subtracts health, pays coins on death and broadcasts either a
 * new wave or the next level once no "Gangsters"-tagged object is left.
 */
using UnityEngine;

public class Zombie : MonoBehaviour {
	
	CharacterController cc;
	
	public ZombieState zState = ZombieState.Idle;//僵尸状态
	public IDLEZB zIdle = IDLEZB.idle;
	public FIGHTINGZB zFighting = FIGHTINGZB.None;
	DIEZB zDie = DIEZB.None;
	public FINDINGPLAYERZB zFindingPlayer = FINDINGPLAYERZB.None;
	public READYFIGHTZB zReadyFight = READYFIGHTZB.None;
	public HIDEZB zHide = HIDEZB.None;
	public RANDOMWALKZB zRandomWalk = RANDOMWALKZB.None;
	
	NavMeshAgent man;
	Transform moveTarget;
	Transform hideTarget;
	Transform randomWalkTarget;
	
	/// <summary>
	/// Coins paid on death, derived from defense in Start and raised by 1.3 for a headshot kill.
	/// </summary>
	int rewardCoins = 0;
	
	/// <summary>
	/// Health starts at 100; "showEnemyBlood" receives it as a 0 to 1 fraction.
	/// </summary>
	float zBlood = 100;//僵尸血量
	float defense = 1;//僵尸防御力[0,1]
	float attackforce = 3;//僵尸攻击力
	
	float hitPlayRandom = 0.5f;//僵尸被攻击时 播放声音的随机值
	
	float starTime = 0;//开始找道玩家时，计时
	float beginShootTime = 0;//开始射击角色时，计时
	
	/// <summary>
	/// Replaced by a random 3 to 10 seconds each time a search round starts.
	/// </summary>
	float TIMELONG = 10.5f;//僵尸找不到玩家时，一直追的时间
	
	float DoPlayTime = 0;
	
	float DoNavTime = 0;
	
	public Transform headobj;//射线的起始点
	
	float shootTimeInterval = 1f;//射击时 每颗子弹的时间间隔
	
	float intervalShootingTime = 0f;//开枪的间隔时间
	
	/// <summary>
	/// Counts finished search rounds; after two or three rounds, depending on run or walk, the
	/// enemy heads straight for the player instead of a waypoint.
	/// </summary>
	int findingPlayerCount = 0;//当找不到玩家时，一直去找玩家，当多个僵尸找路点时 有时一个僵尸去90%僵尸所在的点，那么10%的僵尸就找不到点了
	
	/// <summary>
	/// Chosen in FindPlayer2 each time the enemy loses the player; false sends the search directly
	/// at the player.
	/// </summary>
	bool bUseMoveTarget = true;//使用路点 多张地图需要定义不同的路点，所以此变量是针对多张地图有用
	
	public LayerMask layerMask;
	
	/// <summary>
	/// Name of the last animation requested, so each request is sent only when the state's variant
	/// changes.
	/// </summary>
	string prePlayAnimName = string.Empty;
	
	// Use this for initialization
	void Start () {
		cc = GetComponent<CharacterController>();
		
		// Point lists are shared statics, refreshed only when PointsStale reports them stale; tags
		// carry the current map number.
		if(GameData.PointsStale(GangsterCS.gangsterPoints, "GangstersPoint"))
			GangsterCS.gangsterPoints = GameObject.FindGameObjectsWithTag("GangstersPoint" + GameData.curMap);
		if(GameData.PointsStale(GangsterCS.hidePoints, "GangstersHidePoint"))
			GangsterCS.hidePoints = GameObject.FindGameObjectsWithTag("GangstersHidePoint" + GameData.curMap);
		man = GetComponent<NavMeshAgent>();
		
		int terroristsIntelligent = (int)GameData.terroristsIntelligent;
		// Example: intelligence 5 gives defense 0.25, attack 3 * (0.75 + 4) = 14.25 and 16 reward
		// coins. Defense reaches its 0.2 floor at intelligence 10 (20 coins); attack reaches its
		// 45 cap at intelligence 74.
		float defenseValue = 0.3f - terroristsIntelligent*0.01f;
		if(defenseValue < 0.2f)defenseValue = 0.2f;
		defense = defenseValue;
		attackforce = 3f * (terroristsIntelligent * 0.15f + 4);
		if(attackforce > 45)attackforce = 45;
		hitPlayRandom = 0.3f + terroristsIntelligent * 0.005f;
		if(hitPlayRandom > 0.8f)hitPlayRandom = 0.8f;
		hitPlayRandom = Random.Range(0.45f, hitPlayRandom);
		rewardCoins = (int)(4/defense);
	}
	
	// Update is called once per frame
	void Update () {
		if(GameData.gameState != GameState.GAMEPLAY || Player.bGameOver)
		{
			// The agent is checked first because it is destroyed when the enemy dies.
			if(man)
				man.Stop();
			return;
		}
		
		DoPlay();
		
		DoAi();
	}
	
	void DoAi()
	{
		
		if(!moveTarget)
		{
			GameObject targetPoint;
			// Half the time a gangster point, otherwise a hide point.
			if(UnityEngine.Random.value > 0.5f)
				targetPoint = GangsterCS.gangsterPoints[UnityEngine.Random.Range(0, GangsterCS.gangsterPoints.Length)];
			else
				targetPoint = GangsterCS.hidePoints[UnityEngine.Random.Range(0, GangsterCS.hidePoints.Length)];
			if(targetPoint)
				moveTarget = targetPoint.transform;
		}
		
		// A ReadyFight enemy can also be promoted here while fighting slots are free, handing its
		// hide slot back.
		if(GangsterCS.hasFightingGCount < GangsterCS.fightingGCount 
			&& (zState == ZombieState.Idle || zState == ZombieState.ReadyFight))
		{
			if(zState == ZombieState.ReadyFight) GangsterCS.hasHideGCount--;
			zState = ZombieState.Fighting;
			GangsterCS.hasFightingGCount++;
		}
		else if(GangsterCS.hasRandomWalkGCount < GangsterCS.randomWalkGCount && zState == ZombieState.Idle)
		{
			zState = ZombieState.RandomWalk;
			GangsterCS.hasRandomWalkGCount++;
		}
		else if(GangsterCS.hasHideGCount < GangsterCS.hideGCount && zState == ZombieState.Idle)
		{
			zState = ZombieState.Hide;
			GangsterCS.hasHideGCount++;
		}
		
		switch (zState)
		{
		case ZombieState.Idle:
			DoIdleAi();
			break;
		case ZombieState.Fighting:
			DoFightingAi();
			break;
		case ZombieState.Hide:
			DoHideAi();
			break;
		case ZombieState.ReadyFight:
			DoReadyFightAi();
			break;
		case ZombieState.FindingPlayer:
			DoFindingPlayerAi();
			break;
		case ZombieState.RandomWalk:
			DoRandowWalkAi();
			break;
		}
	}
	
	void DoFindingPlayerAi()
	{
		if(!GangsterCS.playerObj)
		{
			GangsterCS.playerObj = GameObject.Find("_Player");
		}
		
		// A zero start time means a new search round, so the timer and its length are reset here.
		if(starTime == 0f)
		{
			starTime = Time.time;
			TIMELONG = UnityEngine.Random.Range(3f, 10f);
		}
		
		if(Time.time - starTime >= TIMELONG)
		{
			// Clearing the target lets DoAi pick a fresh point next frame, and the variant is
			// re-rolled by DoPlay.
			moveTarget = null;
			starTime = 0f;
			findingPlayerCount++;
			zFindingPlayer = FINDINGPLAYERZB.None;
		}
		
		switch (zFindingPlayer)
		{
		case FINDINGPLAYERZB.run:
			// Running searches use waypoints for the first three rounds, walking searches for the
			// first two; after that, or when bUseMoveTarget is false, the destination is the
			// player.
			if(bUseMoveTarget && findingPlayerCount < 3)
			{
				if(moveTarget)
				{
					man.SetDestination(moveTarget.position);
				}
			}
			else if(GangsterCS.playerObj)
			{
				man.SetDestination(GangsterCS.playerObj.transform.position);
			}
			man.speed = 3.5f;	
			if(FindPlayer())
			{
				// No counter changes here: the enemy reached this search from Fighting and kept
				// its fighting slot.
				zState = ZombieState.Fighting;
				zFighting = FIGHTINGZB.None;
				findingPlayerCount = 0;
			}
			break;
		case FINDINGPLAYERZB.walk:
			if(bUseMoveTarget && findingPlayerCount < 2)
			{
				if(moveTarget)
				{
					man.SetDestination(moveTarget.position);
				}
			}
			else if(GangsterCS.playerObj)
			{
				man.SetDestination(GangsterCS.playerObj.transform.position);
			}
			man.speed = 1.7f;
			if(FindPlayer())
			{
				zState = ZombieState.Fighting;
				zFighting = FIGHTINGZB.None;
				findingPlayerCount = 0;
			}
			break;
		}
		
	}
	
	void DoHideAi()
	{
		if(!hideTarget)
			hideTarget = GangsterCS.hidePoints[UnityEngine.Random.Range(0, GangsterCS.hidePoints.Length)].transform;
		man.SetDestination(hideTarget.position);
		if(zHide == HIDEZB.run)
		{
			man.speed = 3.5f;
		}
		else
		{
			man.speed = 1.7f;
		}
		// Arrival within 1.6 units switches to ReadyFight, which keeps the hide slot until it sees
		// the player.
		if(Vector3.Distance(transform.position, man.destination) < 1.6f)
		{
			zState = ZombieState.ReadyFight;
			hideTarget = null;
		}
		
		// Seeing the player hands the hide slot over to a fighting slot.
		if(bSeePlayer())
		{
			zState = ZombieState.Fighting;
			GangsterCS.hasFightingGCount += 1;
			GangsterCS.hasHideGCount -= 1;
		}
	}
	
	void DoRandowWalkAi()
	{
		if(!randomWalkTarget)
		{
			GameObject targetPoint;
			if(UnityEngine.Random.value > 0.5f)
				targetPoint = GangsterCS.gangsterPoints[UnityEngine.Random.Range(0, GangsterCS.gangsterPoints.Length)];
			else
				targetPoint = GangsterCS.hidePoints[UnityEngine.Random.Range(0, GangsterCS.hidePoints.Length)];
			randomWalkTarget = targetPoint.transform;
		}
		man.SetDestination(randomWalkTarget.position);
		
		if(zRandomWalk == RANDOMWALKZB.run)
		{
			man.speed = 3.5f;
		}
		else
		{
			man.speed = 1.7f;
		}
		
		// Clearing the target on arrival makes the next frame pick another point, so the walk
		// continues until the player is seen.
		if(Vector3.Distance(transform.position, man.destination) < 1.6f)
		{
			randomWalkTarget = null;
		}
		
		if(bSeePlayer())
		{
			zState = ZombieState.Fighting;
			GangsterCS.hasFightingGCount += 1;
			GangsterCS.hasRandomWalkGCount -= 1;
		}
	}
	
	void DoReadyFightAi()
	{
		man.Stop();
		
		if(bSeePlayer())
		{
			zState = ZombieState.Fighting;
			GangsterCS.hasFightingGCount += 1;
			GangsterCS.hasHideGCount -= 1;
		}
	}
	
	void DoFightingAi()
	{
		// Shoots only when the player is within reach and unobstructed and TowardPlayer reports it
		// need not wait.
		if(FindPlayer2() && !TowardPlayer())
			ShootGun();
	}
	
	void DoIdleAi()
	{
		// FindPlayer needs the player within 1.5 units with a clear line.
		if(FindPlayer())
		{
			//确定僵尸前面是否有玩家
			Vector3 forward = transform.TransformDirection(Vector3.forward);
			Vector3 direction = GangsterCS.towardPlayer.position - transform.position;
			if(Vector3.Dot(forward, direction) > 0)
			{
				zState = ZombieState.Fighting;
				GangsterCS.hasFightingGCount += 1;
			}
			else
			{
				// Range(0, 10) yields 0 to 9, so a player behind the enemy leads to fighting or
				// hiding with equal odds.
				int roll = UnityEngine.Random.Range(0, 10);
				if(roll >= 5)
				{
					zState = ZombieState.Fighting;
					GangsterCS.hasFightingGCount += 1;
				}
				else
				{
					zState = ZombieState.Hide;
					GangsterCS.hasHideGCount += 1;
				}
			}
		}
	}
	
	void DoPlay()
	{
		switch (zState)
		{
		case ZombieState.Idle:
			if(zIdle == IDLEZB.None)
				zIdle = (IDLEZB)UnityEngine.Random.Range(1, 2);
			PlayIdle();
			break;
		case ZombieState.Fighting:
			if(zFighting == FIGHTINGZB.None)
				zFighting = (FIGHTINGZB)UnityEngine.Random.Range(1, 2);
			PlayFight();
			break;
		case ZombieState.Die:
			// Death's variant and animation are chosen once, on the first frame in Die.
			if(zDie == DIEZB.None)
			{
				zDie = (DIEZB)UnityEngine.Random.Range(1, 4);
				PlayDie2();
			}
			break;
		case ZombieState.ReadyFight:
			if(zReadyFight == READYFIGHTZB.None)
				zReadyFight = (READYFIGHTZB)UnityEngine.Random.Range(1, 2);
			PlayReadyFight();
			break;
		case ZombieState.Hide:
			if(zHide == HIDEZB.None)
				zHide = (HIDEZB)UnityEngine.Random.Range(1, 3);
			PlayHide();
			break;
		case ZombieState.FindingPlayer:
			if(bSeePlayer())
			{
				SendMessage("ZombieRunSound");
			}
			
			if(zFindingPlayer == FINDINGPLAYERZB.None)
				zFindingPlayer = (FINDINGPLAYERZB)UnityEngine.Random.Range(1, 3);
			PlayFindPlayer();
			break;
		case ZombieState.RandomWalk:
			if(bSeePlayer())
			{
				SendMessage("ZombieRunSound");
			}
			
			if(zRandomWalk == RANDOMWALKZB.None)
				zRandomWalk = (RANDOMWALKZB)UnityEngine.Random.Range(1, 3);
			PlayRandomWalk();
			break;
		}
	}
	
	void PlayIdle()
	{
		// The enum value's name doubles as the animation clip name; repeated frames in the same
		// variant send nothing.
		if(prePlayAnimName.Equals(string.Empty + zIdle)) return;
		
		prePlayAnimName = string.Empty + zIdle;
		if(zIdle != IDLEZB.None)
			SendMessage("playAnimByName", string.Empty + zIdle, SendMessageOptions.DontRequireReceiver);
	}
	
	void PlayFight()
	{
		string animName = string.Empty + zFighting;
		if(prePlayAnimName.Equals(animName)) return;
		
		prePlayAnimName = animName;
		if(zFighting != FIGHTINGZB.None)
			SendMessage("playAnimByName", animName, SendMessageOptions.DontRequireReceiver);
	}
	
	void PlayReadyFight()
	{
		if(prePlayAnimName.Equals(string.Empty + zReadyFight)) return;
		
		prePlayAnimName = string.Empty + zReadyFight;
		if(zReadyFight != READYFIGHTZB.None)
			SendMessage("playAnimByName", string.Empty + zReadyFight, SendMessageOptions.DontRequireReceiver);
	}
	
	void PlayHide()
	{
		if(prePlayAnimName.Equals(string.Empty + zHide)) return;
		
		prePlayAnimName = string.Empty + zHide;
		if(zHide != HIDEZB.None)
			SendMessage("playAnimByName", string.Empty + zHide, SendMessageOptions.DontRequireReceiver);
	}
	
	void PlayDie2()
	{
		if(prePlayAnimName.Equals(string.Empty + zDie)) return;
		
		prePlayAnimName = string.Empty + zDie;
		if(zDie != DIEZB.None)
			SendMessage("playAnimByName", string.Empty + zDie, SendMessageOptions.DontRequireReceiver);
	}
	
	void PlayFindPlayer()
	{
		if(prePlayAnimName.Equals(string.Empty + zFindingPlayer))return;
		
		prePlayAnimName = string.Empty + zFindingPlayer;
		if(zFindingPlayer != FINDINGPLAYERZB.None)
			SendMessage("playAnimByName", string.Empty + zFindingPlayer, SendMessageOptions.DontRequireReceiver);
	}
	
	void PlayRandomWalk()
	{
		if(prePlayAnimName.Equals(string.Empty + zRandomWalk))return;
		
		prePlayAnimName = string.Empty + zRandomWalk;
		if(zRandomWalk != RANDOMWALKZB.None)
			SendMessage("playAnimByName", string.Empty + zRandomWalk, SendMessageOptions.DontRequireReceiver);
	}
	
	float Distance2Pos(Vector3 pos1, Vector3 pos2)
	{
		// Zeroes both heights, so the distance is measured on the ground plane.
		pos1.y = pos2.y = 0;
		return Vector3.Distance(pos1, pos2);
	}
	
	//僵尸射击
	void ShootGun()
	{
		// The first call only starts the timer; damage follows after shootTimeInterval (1 second)
		// and then once per interval.
		if(beginShootTime == 0f)beginShootTime = Time.time;
		
		if(Time.time - beginShootTime >= shootTimeInterval)
		{
			if(!GangsterCS.playerObj)
			{
				GangsterCS.playerObj = GameObject.Find("_Player");
			}
			if(GangsterCS.playerObj)
			{
				GangsterCS.playerObj.SendMessage("ApplyDamage", attackforce, SendMessageOptions.DontRequireReceiver);
			}
			
			beginShootTime = Time.time;
			SendMessage("ZombieAttackSound");
		}
	}
	
	bool TowardPlayer()
	{
		if(!GangsterCS.towardPlayer)
		{
			GangsterCS.towardPlayer = GameObject.Find("towardto").transform;
		}
		
		// Turns toward the target at a rate of deltaTime * 5 per frame.
		Quaternion targetRotation = Quaternion.LookRotation(GangsterCS.towardPlayer.position - transform.position, Vector3.up);
		Vector3 before = transform.rotation.eulerAngles;
		transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * 5);
		Vector3 after = transform.rotation.eulerAngles;
		after = before - after;
		
		// While the yaw still changes by more than 0.1 degrees the enemy waits, except that once
		// every 0.8 seconds it returns false so it can shoot while turning.
		if(Mathf.Abs(after.y) > 0.1f)
		{
			if(Time.time - intervalShootingTime > 0.8f)
			{
				intervalShootingTime = Time.time;
				return false;
			}
			return true;
		}
		
		return false;
	}
	
	bool FindPlayer2()
	{
		if(!GangsterCS.towardPlayer)
		{
			GangsterCS.towardPlayer = GameObject.Find("towardto").transform;
		}
		
		Vector3 target = GangsterCS.towardPlayer.position;

		RaycastHit hit;
		
		if(!Physics.Linecast(headobj.position, target, out hit, layerMask))
		{
			// Within 1.5 units and in clear line this counts as found; any other outcome switches
			// to FindingPlayer.
			if(GangsterCS.playerObj && Vector3.Distance(transform.position, GangsterCS.playerObj.transform.position)<1.5f)
			{
				return true;
			}
			zState = ZombieState.FindingPlayer;
			zFindingPlayer = FINDINGPLAYERZB.None;
			// Searches off map 3 always head straight for the player. On map 3, Range(1, 100)
			// yields 1 to 99; with intelligence 10 any roll up to 60 goes straight, 60 of 99
			// values.
			if(GameData.curMap != 3)
				bUseMoveTarget = false;
			else
			{
				if(UnityEngine.Random.Range(1, 100) <= GameData.terroristsIntelligent + 50)
					bUseMoveTarget = false;
				else
					bUseMoveTarget = true;
			}
		
			return false;
		}
		else
		{
			zState = ZombieState.FindingPlayer;
			zFindingPlayer = FINDINGPLAYERZB.None;
			if(GameData.curMap != 3)
				bUseMoveTarget = false;
			else
			{
				if(UnityEngine.Random.Range(1, 100) <= GameData.terroristsIntelligent + 50)
					bUseMoveTarget = false;
				else
					bUseMoveTarget = true;
			}
		}
		
		return false;
	}
	
	bool FindPlayer()
	{
		if(!GangsterCS.towardPlayer)
		{
			GangsterCS.towardPlayer = GameObject.Find("towardto").transform;
		}
		
		Vector3 target = GangsterCS.towardPlayer.position;

		RaycastHit hit;
		if(Physics.Linecast(headobj.position, target, out hit, layerMask))
		{
			return false;
		}
		
		// Stays false while GangsterCS.playerObj has not been found yet.
		if(GangsterCS.playerObj && Vector3.Distance(transform.position, GangsterCS.playerObj.transform.position)<1.5f)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Unlike FindPlayer, needs no distance: a clear line plus the target in front of the enemy
	/// (positive dot product) is enough.
	/// </summary>
	public bool bSeePlayer()
	{
		if(!GangsterCS.towardPlayer)
		{
			GangsterCS.towardPlayer = GameObject.Find("towardto").transform;
		}
		
		Vector3 target = GangsterCS.towardPlayer.position;

		RaycastHit hit;
		if(Physics.Linecast(headobj.position, target, out hit, layerMask))
		{
			return false;
		}
		
		//确定僵尸前面是否有玩家
		Vector3 forward = transform.TransformDirection(Vector3.forward);
		Vector3 direction = GangsterCS.towardPlayer.position - transform.position;
		if(Vector3.Dot(forward, direction) > 0)
		{
			return true;
		}
		return false;
	}
	
	public void ApplyDamage(bool bHitHead)
	{
		if(zState != ZombieState.Die)
		{
			// A hit moves a hider's or walker's slot to the fighting count; a search keeps its own.
			if(zState != ZombieState.Fighting)
			{
				if(zState == ZombieState.Hide || zState == ZombieState.ReadyFight) GangsterCS.hasHideGCount--;
				if(zState == ZombieState.RandomWalk) GangsterCS.hasRandomWalkGCount--;
				if(zState != ZombieState.FindingPlayer) GangsterCS.hasFightingGCount++;
				zState = ZombieState.Fighting;
			}
			Killed(bHitHead);
		}
	}
	
	public void Killed(bool bHitHead)
	{
		// Example: attack power 40 and defense 0.25 remove 10 per body hit and 20 per headshot, so
		// 10 body hits or 5 headshots drain 100.
		if(bHitHead)
			zBlood -= 2f * GameData.gunsAttackPower[GameData.curSelectedGun] * defense;
		else
			zBlood -= GameData.gunsAttackPower[GameData.curSelectedGun] * defense;
		
		if(zBlood > 0.0f)
		{
			Messenger<float>.Broadcast("showEnemyBlood", 0.01f*zBlood);
			SendMessage("ZombieHitSound");
		} 
		else 
		{
			zBlood = 0;
			if(bHitHead)//爆头
			{
				// Truncated after scaling: 16 coins become 20.
				rewardCoins = (int)(1.3f*rewardCoins);
				Messenger<string>.Broadcast("showKillEnemyMsg", "Headshot! +" + rewardCoins + " coins");
				Messenger.Broadcast("PlayNiceSound");
			}
			else
			{
				Messenger<string>.Broadcast("showKillEnemyMsg", "+" + rewardCoins + " coins");
			}
			Messenger<float>.Broadcast("showEnemyBlood", 0);
			//Play sound
			Messenger.Broadcast("MoneyTakeSound");
			
			GameData.saveCoinCount(GameData.coinCount + rewardCoins);
			// Retagging removes this enemy from the "Gangsters" search below.
			gameObject.tag = "GangstersDeath";
			man.Stop();
			GameData.gCountKilled_DefaultMode++;
			// Only a fighting enemy frees a fighting slot here.
			if(zState == ZombieState.Fighting) GangsterCS.hasFightingGCount -= 1;
			
			zState = ZombieState.Die;
			Destroy(GetComponent("NavMeshAgent"));
			SendMessage("ZombieDieSound");
			
			GameObject[] aliveGangsters = GameObject.FindGameObjectsWithTag("Gangsters");
			if(aliveGangsters.Length == 0)
			{
				// All enemies gone: once the kill count reaches gCount_CustomMode the next level
				// is broadcast after 2 seconds, otherwise a new wave is requested.
				if(GameData.gCountKilled_DefaultMode >= GameData.gCount_CustomMode)
					Invoke("MakeNextLevel", 2);
				else 
					Messenger.Broadcast("makeGangstersWaveDefaultMode");
			}
		}
	}
	
	void MakeNextLevel()
	{
		Messenger.Broadcast("makeGangstersLevel");
	}
}
