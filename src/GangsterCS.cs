/*
 * Drives one enemy gunman each frame as a state machine. Update first asks DoPlay for the
 * animation of the current state, then DoAi claims a role from quotas shared by all gangsters and
 * runs that state's AI on a NavMeshAgent. ShootGun fires on a fixed interval, but only while the
 * line to the shared "towardto" transform is clear and the body has finished turning toward it,
 * and it switches to Reload when the clip runs empty. ApplyDamage and Killed take hits from
 * outside and keep the shared role counts balanced. When the last gangster dies, Killed either
 * ends the match or asks for a new wave. The static point arrays, counts and player references are
 * shared by every instance.
 */
using System;
using UnityEngine;

/// <summary>
/// Top-level behaviour of one gangster. Null means no role yet; DoAi hands out Fighting, RandomWalk
/// or Hide through the shared quotas, and Reload, Die and Null get no AI step in DoAi.
/// </summary>
public enum GangsterStateCS
{
	Null,
	Idle,
	Fighting,
	Reload,
	Die,
	ReadyFight,
	Hide,
	FindingPlayer,
	RandomWalk
}

/// <summary>
/// The enums from here down name animation clips. DoPlay appends a member to an empty string to get
/// its name and sends that, so renaming a member changes the clip requested. Member 0 means not
/// chosen yet, and DoPlay draws the rest with Random.Range, whose int upper bound is exclusive.
/// </summary>
public enum IDLECS
{
	Null,
	idle1,
	idle2
}

public enum DIECS
{
	Null,
	die1,
	die2,
	die3,
	die4
}

/// <summary>
/// DoPlay draws 1 to 4 here. DoFightingAi treats walk_shoot and run_shoot as moving modes and the
/// other two as standing ones.
/// </summary>
public enum FIGHTINGCS
{
	None,
	walk_shoot,
	run_shoot,
	crouch_shoot,
	shoot
}

public enum RELOADCS
{
	Null,
	crouch_reload,
	run_reload,
	stand_reload
}

public enum READYFIGHTCS
{
	Null,
	_307_ready_to_fight_getup,
	walk_OLight
}

public enum HIDECS
{
	Null,
	run,
	walk
}

public enum FINDINGPLAYERCS
{
	Null,
	run,
	walk
}

public enum RANDOMWALKCS
{
	Null,
	run,
	walk
}

public class GangsterCS : MonoBehaviour
{
	/// <summary>
	/// Health starts at 100; Killed lowers it, and a value at or below 0 kills.
	/// </summary>
	private float gBlood = 100f;

	/// <summary>
	/// Damage multiplier applied to every hit in Killed, set from the AI level in Start; a lower
	/// value makes a tougher gangster with a bigger reward.
	/// </summary>
	private float defense = 1f;

	private float attackforce = 3f;

	private float hitPlayRandom = 0.5f;

	/// <summary>
	/// Length in seconds of the current timed phase, measured from starTime; the search and the
	/// standing fight each roll their own.
	/// </summary>
	private float TIMELONG = 10.5f;

	private CharacterController cc;

	public GameObject fireEffect;

	private ParticleSystem fireEffectParticleSystem;

	public GangsterStateCS gState;

	public IDLECS gIdle;

	public FIGHTINGCS gFighting;

	private DIECS gDie;

	public RELOADCS gReload;

	public FINDINGPLAYERCS gFindingPlayer;

	public READYFIGHTCS gReadyFight;

	public HIDECS gHide;

	public RANDOMWALKCS gRandomWalk;

	public Transform headobj;

	public Transform gBody;

	/// <summary>
	/// Minimum seconds between shots; with a 30-round clip that is about 3.3 seconds of steady fire
	/// before Reload.
	/// </summary>
	private float shootTimeInterval = 0.11f;

	private float bulletsPerClip = 30f;

	private float clipSize = 30f;

	public GameObject bfObj;

	/// <summary>
	/// Chosen in Start; decides the visible weapon model, the shot and clip sounds, and whether
	/// clip names get the "_m" suffix.
	/// </summary>
	private bool bAk47;

	public GameObject ak47Obj;

	public GameObject m4Obj;

	private NavMeshAgent man;

	/// <summary>
	/// Waypoint for the moving fight modes and for searching. It is cleared on arrival or at the
	/// end of a search round, and DoAi refills it at the start of the next frame.
	/// </summary>
	private Transform moveTarget;

	private Transform hideTarget;

	private Transform randomWalkTarget;

	/// <summary>
	/// Shared by all gangsters and refilled by the first Start that finds them stale.
	/// </summary>
	public static GameObject[] gangsterPoints;

	public static GameObject[] hidePoints;

	private int rewardCoins;

	public static GameObject playerObj;

	/// <summary>
	/// Start of the current timed phase; 0 means no timer is running, and both DoFindingPlayerAi
	/// and DoFightingAi reset it to 0 to ask for a new one.
	/// </summary>
	private float starTime;

	/// <summary>
	/// Time of the last shot, or 0 while the shot timer is not armed.
	/// </summary>
	private float beginShootTime;

	/// <summary>
	/// Role quotas set by MixedModeManager; the has* fields below count how many gangsters hold
	/// each role now.
	/// </summary>
	public static int fightingGCount;

	public static int randomWalkGCount;

	public static int hideGCount;

	public static int hasFightingGCount;

	public static int hasRandomWalkGCount;

	public static int hasHideGCount;

	private float intervalShootingTime;

	/// <summary>
	/// Aim and sight target, found once by the name "towardto" and shared by all gangsters.
	/// </summary>
	public static Transform towardPlayer;

	/// <summary>
	/// During a search, true routes to moveTarget for the first three rounds and false heads
	/// straight for the player; FindPlayer2 sets it when sight is lost.
	/// </summary>
	private bool bUseMoveTarget = true;

	/// <summary>
	/// Name last sent by PlayAnim, so a clip is requested only when it changes.
	/// </summary>
	private string prePlayAnimName = string.Empty;

	private static float moveFight = 0.3f;

	private static float moveToMoveFight = 0.15f;

	public LayerMask layerMask;

	private float DoPlayTime;

	private float DoNavTime;

	/// <summary>
	/// Search rounds finished without the player in sight; from 3 on, the search heads for the
	/// player even if bUseMoveTarget is true.
	/// </summary>
	private int findingPlayerCount;

	/// <summary>
	/// Position at the end of the previous search frame, used to spot a gangster that has stopped
	/// moving.
	/// </summary>
	private Vector3 preGpos;

	/// <summary>
	/// Arrival radius, measured flat by Distance2Pos.
	/// </summary>
	private static float reachTargetDistance = 1.2f;

	/// <summary>
	/// Caches components, makes sure the shared point lists belong to the current map, scales the
	/// combat values from MixedModeManager.ai and picks a weapon. At AI level 5 this gives defense
	/// 0.25, attackforce 4.75, hitPlayRandom drawn between 0.3 and 0.325, and rewardCoins 16 / 0.25
	/// = 64.
	/// </summary>
	private void Start()
	{
		cc = GetComponent<CharacterController>();
		fireEffectParticleSystem = fireEffect.GetComponent<ParticleSystem>();
		bulletsPerClip = clipSize;
		// The point lists are static and filled while null, destroyed or of another map, so they
		// hold the current map's points.
		if (GameData.PointsStale(gangsterPoints, "GangstersPoint"))
		{
			gangsterPoints = GameObject.FindGameObjectsWithTag("GangstersPoint" + GameData.curMap);
		}
		if (GameData.PointsStale(hidePoints, "GangstersHidePoint"))
		{
			hidePoints = GameObject.FindGameObjectsWithTag("GangstersHidePoint" + GameData.curMap);
		}
		man = GetComponent<NavMeshAgent>();
		// The level is a float and is truncated here, so 4.9 behaves as 4.
		int aiLevel = (int)MixedModeManager.ai;
		float newDefense = 0.3f - aiLevel * 0.01f;
		if (newDefense < 0.2f)
		{
			newDefense = 0.2f;
		}
		defense = newDefense;
		// Both move fields are static, so each gangster's Start redraws them for all gangsters;
		// the capped value is only the upper bound of a random draw from 0.1.
		moveFight = aiLevel * 0.02f + 0.1f;
		if (moveFight > 0.5f)
		{
			moveFight = 0.5f;
		}
		moveFight = UnityEngine.Random.Range(0.1f, moveFight);
		moveToMoveFight = aiLevel * 0.05f + 0.1f;
		if (moveToMoveFight >= 0.8f)
		{
			moveToMoveFight = 0.8f;
		}
		moveToMoveFight = UnityEngine.Random.Range(0.1f, moveToMoveFight);
		// The 45 cap applies only from level 274 up, since 4 + 0.15 * 274 = 45.1.
		attackforce = aiLevel * 0.15f + 4f;
		if (attackforce > 45f)
		{
			attackforce = 45f;
		}
		hitPlayRandom = 0.3f + aiLevel * 0.005f;
		if (hitPlayRandom > 0.8f)
		{
			hitPlayRandom = 0.8f;
		}
		hitPlayRandom = UnityEngine.Random.Range(0.3f, hitPlayRandom);
		// Tougher gangsters pay more: defense at its 0.2 floor gives 80 coins.
		rewardCoins = (int)(16f / defense);
		// With int bounds the maximum is excluded, so this is 0 or 1 with even odds.
		int weaponIndex = UnityEngine.Random.Range(0, 2);
		if (weaponIndex == 0)
		{
			bAk47 = false;
			ak47Obj.SetActiveRecursively(false);
			m4Obj.SetActiveRecursively(true);
		}
		else
		{
			bAk47 = true;
			ak47Obj.SetActiveRecursively(true);
			m4Obj.SetActiveRecursively(false);
		}
	}

	/// <summary>
	/// DoPlay runs before DoAi, so a state the AI changes this frame gets its clip on the next
	/// frame; a pause skips both.
	/// </summary>
	private void Update()
	{
		if (GameData.gameState == GameState.GAMEPAUSE)
		{
			return;
		}
		// After the player loses, every living gangster drops whatever it was doing and wanders; a
		// fighter's slot goes back to the wander count it is taken from on sight.
		if (Player.bGameOver && !GameOverC.bWin && gState != GangsterStateCS.Die)
		{
			if (gState == GangsterStateCS.Fighting) { hasFightingGCount--; hasRandomWalkGCount++; }
			gState = GangsterStateCS.RandomWalk;
		}
		DoPlay();
		DoAi();
	}

	private void DoAi()
	{
		// A null entry leaves moveTarget empty, so the draw repeats next frame.
		if (!moveTarget)
		{
			GameObject targetPoint = null;
			if (UnityEngine.Random.value > 0.5f)
			{
				targetPoint = gangsterPoints[UnityEngine.Random.Range(0, gangsterPoints.Length)];
			}
			else
			{
				targetPoint = hidePoints[UnityEngine.Random.Range(0, hidePoints.Length)];
			}
			if (targetPoint)
			{
				moveTarget = targetPoint.transform;
			}
		}
		// The static quotas share Fighting, RandomWalk and Hide roles across all gangsters.
		// Fighting is tried first and can also be taken from ReadyFight, handing the hide slot back,
		// while the other two roles are given only to unassigned (Null) gangsters.
		if (hasFightingGCount < fightingGCount && (gState == GangsterStateCS.Null || gState == GangsterStateCS.ReadyFight))
		{
			if (gState == GangsterStateCS.ReadyFight) hasHideGCount--;
			gState = GangsterStateCS.Fighting;
			hasFightingGCount++;
		}
		else if (hasRandomWalkGCount < randomWalkGCount && gState == GangsterStateCS.Null)
		{
			gState = GangsterStateCS.RandomWalk;
			hasRandomWalkGCount++;
		}
		else if (hasHideGCount < hideGCount && gState == GangsterStateCS.Null)
		{
			gState = GangsterStateCS.Hide;
			hasHideGCount++;
		}
		// Reload waits here for ReloadComplete.
		switch (gState)
		{
		case GangsterStateCS.Idle:
			DoIdleAi();
			break;
		case GangsterStateCS.Fighting:
			DoFightingAi();
			break;
		case GangsterStateCS.Hide:
			DoHideAi();
			break;
		case GangsterStateCS.ReadyFight:
			DoReadyFightAi();
			break;
		case GangsterStateCS.FindingPlayer:
			DoFindingPlayerAi();
			break;
		case GangsterStateCS.RandomWalk:
			DoRandowWalkAi();
			break;
		}
		// With angularSpeed 0 the agent cannot turn the body while fighting, so TowardPlayer alone
		// sets the facing used for aim.
		if (man != null)
		{
			if (gState == GangsterStateCS.Fighting)
			{
				man.angularSpeed = 0f;
			}
			else
			{
				man.angularSpeed = 360f;
			}
		}
	}

	/// <summary>
	/// Searches in timed rounds of 3 to 5 seconds, heading for moveTarget or straight for the
	/// player, and switches to Fighting as soon as FindPlayer reports a clear line. The switch
	/// leaves the role counts as they are and clears gFighting, so DoPlay draws a new fighting
	/// mode.
	/// </summary>
	private void DoFindingPlayerAi()
	{
		if (!playerObj)
		{
			playerObj = GameObject.Find("_Player");
		}
		if (starTime == 0f)
		{
			starTime = Time.time;
			TIMELONG = UnityEngine.Random.Range(3f, 5f);
		}
		if (Time.time - starTime >= TIMELONG)
		{
			// Clearing moveTarget makes DoAi pick a fresh waypoint next frame, so each round heads
			// somewhere new.
			moveTarget = null;
			starTime = 0f;
			findingPlayerCount++;
			// Equals compares exactly, so this holds only if the gangster did not move during the
			// last frame; the search then goes back to waypoints with the round count reset.
			if (preGpos.Equals(base.transform.position))
			{
				bUseMoveTarget = true;
				moveTarget = null;
				starTime = 0f;
				findingPlayerCount = 0;
			}
		}
		preGpos = base.transform.position;
		switch (gFindingPlayer)
		{
		case FINDINGPLAYERCS.run:
			if (bUseMoveTarget && findingPlayerCount < 3)
			{
				if (moveTarget)
				{
					man.SetDestination(moveTarget.position);
				}
			}
			else if (playerObj)
			{
				man.SetDestination(playerObj.transform.position);
			}
			// Run and walk differ only in agent speed, 3.5 against 1.7.
			man.speed = 3.5f;
			if (FindPlayer())
			{
				gState = GangsterStateCS.Fighting;
				gFighting = FIGHTINGCS.None;
				findingPlayerCount = 0;
			}
			break;
		case FINDINGPLAYERCS.walk:
			if (bUseMoveTarget && findingPlayerCount < 3)
			{
				if (moveTarget)
				{
					man.SetDestination(moveTarget.position);
				}
			}
			else if (playerObj)
			{
				man.SetDestination(playerObj.transform.position);
			}
			man.speed = 1.7f;
			if (FindPlayer())
			{
				gState = GangsterStateCS.Fighting;
				gFighting = FIGHTINGCS.None;
				findingPlayerCount = 0;
			}
			break;
		}
	}

	/// <summary>
	/// Walks or runs to a random hide point and turns to ReadyFight within the arrival radius.
	/// Seeing the player in front moves its slot from the hide count to the fighting count.
	/// </summary>
	private void DoHideAi()
	{
		if (!hideTarget)
		{
			// The hide point is kept until reached, so the gangster does not switch points on the
			// way.
			hideTarget = hidePoints[UnityEngine.Random.Range(0, hidePoints.Length)].transform;
		}
		man.SetDestination(hideTarget.position);
		if (gHide == HIDECS.run)
		{
			man.speed = 3.5f;
		}
		else
		{
			man.speed = 1.7f;
		}
		
		if (Distance2Pos(base.transform.position, man.destination) <= reachTargetDistance)
		{
			gState = GangsterStateCS.ReadyFight;
			hideTarget = null;
		}
		if (FindPlayer())
		{
			Vector3 forward = base.transform.TransformDirection(Vector3.forward);
			Vector3 direction = towardPlayer.position - base.transform.position;
			// A positive dot product means the player is less than 90 degrees from straight ahead;
			// with the player behind, the gangster keeps hiding.
			if (Vector3.Dot(forward, direction) > 0f)
			{
				gState = GangsterStateCS.Fighting;
				hasFightingGCount++;
				hasHideGCount--;
			}
		}
	}

	/// <summary>
	/// Wanders between random points from both lists, drawing a new one on each arrival, until it
	/// sees the player in front and trades its walk slot for a fighting slot.
	/// </summary>
	private void DoRandowWalkAi()
	{
		if (!randomWalkTarget)
		{
			GameObject targetPoint = null;
			if (UnityEngine.Random.value > 0.5f)
			{
				targetPoint = gangsterPoints[UnityEngine.Random.Range(0, gangsterPoints.Length)];
			}
			else
			{
				targetPoint = hidePoints[UnityEngine.Random.Range(0, hidePoints.Length)];
			}
			randomWalkTarget = targetPoint.transform;
		}
		man.SetDestination(randomWalkTarget.position);
		if (gRandomWalk == RANDOMWALKCS.run)
		{
			man.speed = 3.5f;
		}
		else
		{
			man.speed = 1.7f;
		}
		if (Distance2Pos(base.transform.position, man.destination) <= reachTargetDistance)
		{
			randomWalkTarget = null;
		}
		if (FindPlayer())
		{
			Vector3 forward = base.transform.TransformDirection(Vector3.forward);
			Vector3 direction = towardPlayer.position - base.transform.position;
			if (Vector3.Dot(forward, direction) > 0f)
			{
				gState = GangsterStateCS.Fighting;
				hasFightingGCount++;
				hasRandomWalkGCount--;
			}
		}
	}

	/// <summary>
	/// Holds position at the hide point, still counted in hasHideGCount, until the player shows in
	/// front or DoAi promotes it when a fighting slot is free.
	/// </summary>
	private void DoReadyFightAi()
	{
		man.Stop();
		if (FindPlayer())
		{
			Vector3 forward = base.transform.TransformDirection(Vector3.forward);
			Vector3 direction = towardPlayer.position - base.transform.position;
			if (Vector3.Dot(forward, direction) > 0f)
			{
				gState = GangsterStateCS.Fighting;
				hasFightingGCount++;
				hasHideGCount--;
			}
		}
	}

	/// <summary>
	/// Moving modes head for moveTarget at speed 1.8 or 3.5 and, on arrival, switch to a standing
	/// mode for 5.1 to 10.1 seconds. Standing modes stop the agent and, when their time runs out,
	/// clear gFighting so DoPlay draws any of the four modes next frame. ShootGun runs in every
	/// mode.
	/// </summary>
	private void DoFightingAi()
	{
		switch (gFighting)
		{
		case FIGHTINGCS.walk_shoot:
		case FIGHTINGCS.run_shoot:
			man.SetDestination(moveTarget.position);
			if (gFighting == FIGHTINGCS.walk_shoot)
			{
				man.speed = 1.8f;
			}
			else
			{
				man.speed = 3.5f;
			}
			if (Distance2Pos(base.transform.position, man.destination) <= reachTargetDistance)
			{
				// Range(3, 5) yields 3 or 4, that is crouch_shoot or shoot.
				gFighting = (FIGHTINGCS)UnityEngine.Random.Range(3, 5);
				moveTarget = null;
				// Setting starTime here keeps the standing branch from starting its own 5.5 to
				// 10.5 second timer.
				starTime = Time.time;
				TIMELONG = UnityEngine.Random.Range(5.1f, 10.1f);
			}
			break;
		default:
			man.Stop();
			if (starTime == 0f)
			{
				starTime = Time.time;
				TIMELONG = UnityEngine.Random.Range(5.5f, 10.5f);
			}
			if (Time.time - starTime >= TIMELONG)
			{
				gFighting = FIGHTINGCS.None;
				starTime = 0f;
			}
			break;
		}
		ShootGun();
	}

	/// <summary>
	/// Leaves Idle only once the player is in sight. With the player in front it fights; behind, a
	/// 0 to 9 roll gives even odds of fighting or hiding.
	/// </summary>
	private void DoIdleAi()
	{
		if (FindPlayer())
		{
			Vector3 forward = base.transform.TransformDirection(Vector3.forward);
			Vector3 direction = towardPlayer.position - base.transform.position;
			if (Vector3.Dot(forward, direction) > 0f)
			{
				gState = GangsterStateCS.Fighting;
				hasFightingGCount++;
			}
			else
			{
				int roll = UnityEngine.Random.Range(0, 10);
				if (roll >= 5)
				{
					gState = GangsterStateCS.Fighting;
					hasFightingGCount++;
				}
				else
				{
					gState = GangsterStateCS.Hide;
					hasHideGCount++;
				}
			}
		}
	}

	/// <summary>
	/// Requests the clip for the current state, first drawing a sub-state where none is chosen yet.
	/// </summary>
	private void DoPlay()
	{
		switch (gState)
		{
		case GangsterStateCS.Idle:
			if (gIdle == IDLECS.Null)
			{
				gIdle = (IDLECS)UnityEngine.Random.Range(1, 3);
			}
			PlayAnim(string.Empty + gIdle);
			break;
		case GangsterStateCS.Fighting:
			if (gFighting == FIGHTINGCS.None)
			{
				gFighting = (FIGHTINGCS)UnityEngine.Random.Range(1, 5);
			}
			PlayAnim(string.Empty + gFighting);
			break;
		case GangsterStateCS.Reload:
			// The reload clip follows the last shooting stance: moving modes use run_reload,
			// crouch_shoot uses crouch_reload, and the rest stand.
			switch (gFighting)
			{
			case FIGHTINGCS.walk_shoot:
			case FIGHTINGCS.run_shoot:
				gReload = RELOADCS.run_reload;
				break;
			case FIGHTINGCS.shoot:
				gReload = RELOADCS.stand_reload;
				break;
			case FIGHTINGCS.crouch_shoot:
				gReload = RELOADCS.crouch_reload;
				break;
			default:
				gReload = RELOADCS.stand_reload;
				break;
			}
			PlayAnim(string.Empty + gReload);
			break;
		case GangsterStateCS.Die:
			// Only the first Die frame draws and plays a clip, so later frames leave the death
			// animation alone.
			if (gDie == DIECS.Null)
			{
				gDie = (DIECS)UnityEngine.Random.Range(1, 5);
				PlayAnim(string.Empty + gDie);
			}
			break;
		case GangsterStateCS.ReadyFight:
			if (gReadyFight == READYFIGHTCS.Null)
			{
				gReadyFight = (READYFIGHTCS)UnityEngine.Random.Range(1, 3);
			}
			PlayAnim(string.Empty + gReadyFight);
			break;
		case GangsterStateCS.Hide:
			if (gHide == HIDECS.Null)
			{
				gHide = (HIDECS)UnityEngine.Random.Range(1, 3);
			}
			PlayAnim(string.Empty + gHide);
			break;
		case GangsterStateCS.FindingPlayer:
			if (gFindingPlayer == FINDINGPLAYERCS.Null)
			{
				gFindingPlayer = (FINDINGPLAYERCS)UnityEngine.Random.Range(1, 3);
			}
			PlayAnim(string.Empty + gFindingPlayer);
			break;
		case GangsterStateCS.RandomWalk:
			if (gRandomWalk == RANDOMWALKCS.Null)
			{
				gRandomWalk = (RANDOMWALKCS)UnityEngine.Random.Range(1, 3);
			}
			PlayAnim(string.Empty + gRandomWalk);
			break;
		}
	}

	/// <summary>
	/// Skips a name equal to the last one sent. AK47 clips and all death clips use the bare name,
	/// while M4 clips add "_m". SendMessage reaches components on this GameObject and raises no
	/// error when none of them handles the message.
	/// </summary>
	private void PlayAnim(string name)
	{
		if (prePlayAnimName.Equals(name))
		{
			return;
		}
		prePlayAnimName = name;
		if (bAk47 || gState == GangsterStateCS.Die)
		{
			SendMessage("playAnimByName", string.Empty + name, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			SendMessage("playAnimByName", string.Empty + name + "_m", SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Works like PlayAnim for the search clip, but never adds the weapon suffix and sends nothing
	/// while the sub-state is Null, though the name is still recorded.
	/// </summary>
	private void PlayFindPlayer()
	{
		if (!prePlayAnimName.Equals(string.Empty + gFindingPlayer))
		{
			prePlayAnimName = string.Empty + gFindingPlayer;
			if (gFindingPlayer != FINDINGPLAYERCS.Null)
			{
				SendMessage("playAnimByName", string.Empty + gFindingPlayer, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	private void PlayRandomWalk()
	{
		if (!prePlayAnimName.Equals(string.Empty + gRandomWalk))
		{
			prePlayAnimName = string.Empty + gRandomWalk;
			if (gRandomWalk != RANDOMWALKCS.Null)
			{
				SendMessage("playAnimByName", string.Empty + gRandomWalk, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	/// <summary>
	/// Vector3 is a struct, so zeroing y changes only these copies; (0,5,0) and (3,0,4) give 5.
	/// </summary>
	private float Distance2Pos(Vector3 pos1, Vector3 pos2)
	{
		pos1.y = (pos2.y = 0f);
		return Vector3.Distance(pos1, pos2);
	}

	/// <summary>
	/// The first call arms the timer. After that a shot needs 0.11 seconds elapsed, a clear line to
	/// the target and a finished turn. A blocked or turning frame returns without resetting the
	/// timer, so the shot comes as soon as both conditions clear. Each shot hits with chance
	/// hitPlayRandom for attackforce damage.
	/// </summary>
	private void ShootGun()
	{
		if (beginShootTime == 0f)
		{
			beginShootTime = Time.time;
		}
		if (Time.time - beginShootTime >= shootTimeInterval)
		{
			// Short-circuit order matters: FindPlayer2 switches a blocked gangster to
			// FindingPlayer, and TowardPlayer, which turns the body a step, is then not called at
			// all.
			if (!FindPlayer2() || TowardPlayer())
			{
				return;
			}
			fireEffectParticleSystem.Play();
			if (!playerObj)
			{
				playerObj = GameObject.Find("_Player");
			}
			if (UnityEngine.Random.value <= hitPlayRandom && playerObj)
			{
				playerObj.SendMessage("ApplyDamage", attackforce, SendMessageOptions.DontRequireReceiver);
			}
			bulletsPerClip -= 1f;
			beginShootTime = Time.time;
			if (bAk47)
			{
				SendMessage("AK47ShootSound");
			}
			else
			{
				SendMessage("M4a1ShootSound");
			}
		}
		// After the 30th shot the gangster enters Reload, and the reset makes the first shot after
		// ReloadComplete wait a fresh interval.
		if (bulletsPerClip <= 0f)
		{
			gState = GangsterStateCS.Reload;
			beginShootTime = 0f;
			if (bAk47)
			{
				SendMessage("AK47ClipSound");
			}
			else
			{
				SendMessage("M4a1ClipSound");
			}
		}
	}

	/// <summary>
	/// Turns the body toward the target by Slerp with factor deltaTime * 5. Returns true while this
	/// step changed the yaw by more than 0.1 degrees, so ShootGun holds fire until the turn has
	/// nearly settled.
	/// </summary>
	private bool TowardPlayer()
	{
		if (!towardPlayer)
		{
			towardPlayer = GameObject.Find("towardto").transform;
		}
		Quaternion lookRotation = Quaternion.LookRotation(towardPlayer.position - base.transform.position, Vector3.up);
		Vector3 eulerAngles = base.transform.rotation.eulerAngles;
		base.transform.rotation = Quaternion.Slerp(base.transform.rotation, lookRotation, Time.deltaTime * 5f);
		eulerAngles -= base.transform.rotation.eulerAngles;
		if (Mathf.Abs(eulerAngles.y) > 0.1f)
		{
			return true;
		}
		return false;
	}


	/// <summary>
	/// Uses the same sight test as FindPlayer: no hit, or a hit on "_Player", counts as seen. A
	/// block sends the gangster searching and sets bUseMoveTarget. It is false on any map but 3; on
	/// map 3 it is false when a 1 to 99 roll is at most terroristsIntelligent + 50, so intelligence
	/// 20 goes straight for the player on 70 of 99 rolls.
	/// </summary>
	private bool FindPlayer2()
	{
		if (!towardPlayer)
		{
			towardPlayer = GameObject.Find("towardto").transform;
		}
		Vector3 position = towardPlayer.position;
		RaycastHit hitInfo = default(RaycastHit);
		if (Physics.Linecast(headobj.position, position, out hitInfo, layerMask))
		{
			if (!hitInfo.collider.gameObject.name.Equals("_Player"))
			{
				gState = GangsterStateCS.FindingPlayer;
				if (GameData.curMap != 3)
				{
					bUseMoveTarget = false;
				}
				else if (UnityEngine.Random.Range(1, 100) <= GameData.terroristsIntelligent + 50f)
				{
					bUseMoveTarget = false;
				}
				else
				{
					bUseMoveTarget = true;
				}
				return false;
			}
			return true;
		}
		return true;
	}

	/// <summary>
	/// Sight test with no side effects: true when the Linecast from the head to the target through
	/// layerMask hits nothing, or hits an object named "_Player".
	/// </summary>
	private bool FindPlayer()
	{
		if (!towardPlayer)
		{
			towardPlayer = GameObject.Find("towardto").transform;
		}
		Vector3 position = towardPlayer.position;
		RaycastHit hitInfo = default(RaycastHit);
		if (Physics.Linecast(headobj.position, position, out hitInfo, layerMask))
		{
			if (!hitInfo.collider.gameObject.name.Equals("_Player"))
			{
				return false;
			}
			return true;
		}
		return true;
	}

	/// <summary>
	/// Ends Reload with a full clip; a dead gangster stays in Die.
	/// </summary>
	private void ReloadComplete()
	{
		if (gState != GangsterStateCS.Die)
		{
			bulletsPerClip = clipSize;
			gState = GangsterStateCS.Fighting;
		}
	}

	/// <summary>
	/// Takes a hit from outside; bHitHead doubles the damage in Killed, and a dead gangster ignores
	/// further hits.
	/// </summary>
	public void ApplyDamage(bool bHitHead)
	{
		if (gState != GangsterStateCS.Die)
		{
			// Any hit forces the gangster into Fighting, moving a hider's or walker's slot to the
			// fighting count that Killed decrements on death; a search or reload keeps its own.
			if (gState != GangsterStateCS.Fighting)
			{
				if (gState == GangsterStateCS.Hide || gState == GangsterStateCS.ReadyFight) hasHideGCount--;
				if (gState == GangsterStateCS.RandomWalk) hasRandomWalkGCount--;
				if (gState != GangsterStateCS.FindingPlayer && gState != GangsterStateCS.Reload) hasFightingGCount++;
				gState = GangsterStateCS.Fighting;
			}
			Killed(bHitHead);
		}
	}

	/// <summary>
	/// Applies the selected gun's power times defense, doubled for the head. Power 40 with defense
	/// 0.25 deals 10 per body shot, so full health needs 10 body shots or 5 head shots. Above 0 it
	/// reports the remaining fraction, 80 as 0.8; at 0 it records the kill, pays the reward and
	/// removes the agent.
	/// </summary>
	public void Killed(bool bHitHead)
	{
		if (bHitHead)
		{
			gBlood -= 2f * GameData.gunsAttackPower[GameData.curSelectedGun] * defense;
		}
		else
		{
			gBlood -= GameData.gunsAttackPower[GameData.curSelectedGun] * defense;
		}
		if (gBlood > 0f)
		{
			Messenger<float>.Broadcast("showEnemyBlood", 0.01f * gBlood);
			Messenger.Broadcast("PlayHit");
			return;
		}
		MixedModeManager.killedCount++;
		gBlood = 0f;
		if (bHitHead)
		{
			// Headshots pay half again, truncated: 64 becomes 96.
			rewardCoins = (int)(rewardCoins * 1.5f);
			Messenger.Broadcast("ShowHeadShot");
			MixedModeManager.headshots++;
			Messenger.Broadcast("PlayNiceSound");
		}
		Messenger<float>.Broadcast("showEnemyBlood", 0f);
		// The new tag drops this body from the "Gangsters" search below, so the end check counts
		// only living gangsters.
		base.gameObject.tag = "GangstersDeath";
		man.Stop();
		// Reload still holds a fighting slot, so both states release it here.
		if (gState == GangsterStateCS.Fighting || gState == GangsterStateCS.Reload)
		{
			hasFightingGCount--;
		}
		gState = GangsterStateCS.Die;
		MixedModeManager.totalRewardCoins += rewardCoins;
		NavMeshAgent navMeshAgent = GetComponent("NavMeshAgent") as NavMeshAgent;
		if (navMeshAgent)
		{
			UnityEngine.Object.Destroy(navMeshAgent);
		}
		Messenger.Broadcast("PlayGDie");
		GameObject[] aliveGangsters = GameObject.FindGameObjectsWithTag("Gangsters");
		// Only the last gangster to die runs the end check.
		if (aliveGangsters.Length != 0)
		{
			return;
		}
		// Reaching needKillCount wins. Otherwise the message starts the next wave through the
		// listener that MixedModeManager binds in its Start.
		if (MixedModeManager.killedCount >= MixedModeManager.needKillCount)
		{
			Player.bGameOver = true;
			GameOverC.bWin = true;
			Messenger.Broadcast("showGameOver");
			Messenger.Broadcast("updatePlayData");
		}
		else
		{
			Messenger.Broadcast("CreateGangstersExOnMixedMode");
		}
	}

	/// <summary>
	/// Clears the holder counts only; the quotas stay as MixedModeManager set them.
	/// </summary>
	public static void ResetGangster()
	{
		hasFightingGCount = 0;
		hasHideGCount = 0;
		hasRandomWalkGCount = 0;
	}
}
