/*
 * Controls one zombie in zombie mode as a state machine that walks a NavMeshAgent between map
 * points, the crystal position, the egg and the player. Each Update first refreshes the shared
 * player and aim-point lookups and switches to Fighting when the player comes close. It then runs
 * DoPlay, which picks an animation variant for the current state, and after that DoAi, which moves
 * the agent and changes state. Shared statics in ZombieModeManager track fighting zombies, crystal
 * health, kills and rewards. Hits come in through ApplyDamage and Killed, which may end the round
 * as a win or ask for more zombies.
 */
using UnityEngine;

public class SangShiForZombieMode : MonoBehaviour
{
	private CharacterController cc;
	/// <summary>
	/// Horizontal melee range, measured with Distance2Pos, within which the player counts as
	/// reachable; static, so every zombie shares it.
	/// </summary>
	private static float strikingDistance = 2.1f;
	/// <summary>
	/// Horizontal distance at which the crystal, the egg or a nav point counts as reached.
	/// </summary>
	private static float reachTargetDistance = 2.1f;
	private static float runSpeed = 4.2f;
	private static float walkSpeed = 2.4f;
	/// <summary>
	/// Health starts at 100; Killed broadcasts 0.01 * zBlood, so full health shows as 1.0.
	/// </summary>
	private float zBlood = 100;
	/// <summary>
	/// Multiplier on incoming gun damage; Start recomputes it from the selected level.
	/// </summary>
	private float defense=1.0f;
	private float attackforce = 3f;
	/// <summary>
	/// Main state; each sub-state field below holds the animation variant for its state, and None
	/// means DoPlay has not picked one yet.
	/// </summary>
	public SangShiState zState;
	public IDLESS zIdle;
	public FIGHTINGSS zFighting;
	private DIESS zDie;
	public FINDINGPLAYERSS zFindingPlayer;
	public READYFIGHTSS zReadyFight;
	public HIDESS zHide;
	public RANDOMWALKSS zRandomWalk;
	public FINDINGDESTROYOBJSS zFindingDestroyObj;
    public FINDINGEGGOBJSS zFindingEggObj;
    NavMeshAgent man;
	
	/// <summary>
	/// 寻找玩家过程中，前3次优先使用此Target全自动寻找，之后直接寻找玩家
	/// </summary>
	private Transform moveTarget;
    private Transform hideTarget;
    private Transform randomWalkTarget;
    /// <summary>
    /// Search duration; DoFindingPlayerAi re-rolls it in [3, 10) seconds every time the timer
    /// starts, so the initial value is replaced before it is read.
    /// </summary>
    private float TIMELONG = 10.5f;
    private int rewardCoins;
    /// <summary>
    /// Static, found by the name "_Player", and shared by all zombies.
    /// </summary>
    private static GameObject playerObjForZombie;
    /// <summary>
    /// Zero means the search timer is not running.
    /// </summary>
    private float starTime;
    /// <summary>
    /// Attack timer shared by ShootGun and DoFightingDestroyAi; zero means no attack has been timed
    /// yet.
    /// </summary>
    private float beginShootTime;
    private float shootTimeInterval = 1f;
    private float DoPlayTime;
    private float DoNavTime;
    public Transform headobj;
    /// <summary>
    /// Time of the last turn during which TowardPlayer still allowed a shot.
    /// </summary>
    private float intervalShootingTime;
    private GameObject destroyPos;
    public LayerMask layerMask;
    /// <summary>
    /// Static aim point found by the name "towardto"; line-of-sight and facing tests use it.
    /// </summary>
    private static Transform towardPlayer;
    /// <summary>
    /// Set by the first proximity trigger or hit; DoRandowWalkAi also reads it to decide where to
    /// go next.
    /// </summary>
    private bool bHited;
    /// <summary>
    /// When true, searches head for moveTarget at first instead of the player; FindPlayer2 sets it.
    /// </summary>
    private bool bUseMoveTarget = true;
    private static GameObject[] gangsterPoints;
    private static GameObject[] hidePoints;
    public Transform body;
    private ZBSound zbSound;
    private ZombieAnim zombieAnim;
    // Use this for initialization
    void Start()
    {
        cc = GetComponent<CharacterController>();
        // These lookups are static and shared by every zombie; they run again when the points were
        // destroyed or belong to another map. The tags carry curMap, so only points of the current
        // map are used.
        if (GameData.PointsStale(gangsterPoints, "GangstersPoint")) gangsterPoints = GameObject.FindGameObjectsWithTag("GangstersPoint"+GameData.curMap);
        if (GameData.PointsStale(hidePoints, "GangstersHidePoint")) hidePoints = GameObject.FindGameObjectsWithTag("GangstersHidePoint"+GameData.curMap);
        if (destroyPos == null) destroyPos = GameObject.FindGameObjectWithTag("DestroyObjPos"+GameData.curMap);
        man = GetComponent<NavMeshAgent>();
        // Worked values: level 1 gives attackforce 2.5*(2.25+4)=15.625 and defense 0.91; level 3
        // gives 60.625 and 0.19.
        int level = ZombieLevelC.curSelectLevel;
        attackforce = 2.5f * (level * level * 2.25f + 4);
        defense = 1.0f - 0.09f * level * level;
        // From level 4 on, the formula goes below the floor (1-1.44 = -0.44), so defense stays at
        // 0.11.
        if (defense <= 0.11f) defense = 0.11f;
        // The initial state is a coin flip between wandering and heading for the crystal.
        if (UnityEngine.Random.value > 0.5) zState = SangShiState.RandomWalk;
            else zState = SangShiState.FindingDestroyObj;
        // The reward is read after the clamp, so it lies between (int)(16/1)=16 and
        // (int)(16/0.11)=145; level 1 gives (int)17.58=17.
        rewardCoins = (int)(16/defense);
        zbSound = GetComponent<ZBSound>();
        zombieAnim = GetComponent<ZombieAnim>();
    }

	void FixedUpdate()
	{
		// Sets the body transform to world identity rotation every physics step, whatever the
		// root's turning.
		body.rotation = Quaternion.identity;
	}
	
    void Update()
    {
        // While paused, neither animation nor AI runs, and no state changes.
        if(GameData.gameState == GameState.GAMEPAUSE)
        {
            return;
        }
        if (!playerObjForZombie) playerObjForZombie = GameObject.Find("_Player");
        // After a loss, every zombie that is not dead is forced back to RandomWalk each frame, and
        // that state only wanders between points while Player.bGameOver is set.
        if(Player.bGameOver && !GameOverC.bWin && zState != SangShiState.Die)
        {
            zState = SangShiState.RandomWalk;
        }
        if (!towardPlayer) towardPlayer = GameObject.Find("towardto").transform;
        // bHited makes this proximity trigger fire only once per zombie, so the fighting counter
        // is increased once here, unless fighting or searching already holds it.
        if(!bHited &&  Distance2Pos(transform.position,playerObjForZombie.transform.position) < strikingDistance)
        {
            bHited = true;
			if(zState != SangShiState.Fighting && zState != SangShiState.FindingPlayer) ZombieModeManager.hasFightingPlayerCount++;
			zState = SangShiState.Fighting;
        }
		
        // DoPlay runs before DoAi, so when DoAi changes state or resets a variant to None, the new
        // animation is picked on the next frame.
        DoPlay();
        DoAi();
    }

    void DoAi()
    {
        // The point is picked 50/50 from the gangster or hide points; the integer Random.Range
        // excludes its upper bound, so the index lies in 0..Length-1.
        if (!moveTarget)
        {
            GameObject targetPoint;
			if(UnityEngine.Random.value > 0.5){
				targetPoint = gangsterPoints[UnityEngine.Random.Range(0,gangsterPoints.Length)];
			}else{
				targetPoint = hidePoints[UnityEngine.Random.Range(0,hidePoints.Length)];
			}
			if(targetPoint)moveTarget = targetPoint.transform;
        }
        // The egg overrides every state except Die; the state held at that moment is saved in
        // preSSState so it can be restored.
        if (Egg.bHasEgg && zState != SangShiState.FindingEggObj && zState != SangShiState.FightingEggObj)
        {
            if (zState == SangShiState.Die) return;
            preSSState = zState;
            zState = SangShiState.FindingEggObj;
            zFindingEggObj = FINDINGEGGOBJSS.None;
            
        }
        else if (!Egg.bHasEgg)
        {
            // Once the egg is gone, the zombie goes back to the state it saved when the egg chase
            // began.
            if (zState == SangShiState.FindingEggObj || zState == SangShiState.FightingEggObj)
            {
                zState = preSSState;
            }
        }
		
		
        // Die has no case, so a dead zombie runs no AI.
        switch (zState)
        {
            case SangShiState.Idle:
                DoIdleAi();
                break;
            case SangShiState.Fighting :
                DoFightingAi();
                break;
            case SangShiState.FightingDestroyObj :
                DoFightingDestroyAi();
                break;
            case SangShiState.FightingEggObj :
                DoFightingEggAi();
                break;
            case SangShiState.Hide :
                DoHideAi();
                break;
            case SangShiState.ReadyFight :
                DoReadyFightAi();
                break;
            case SangShiState.FindingPlayer :
                DoFindingPlayerAi();
                break;
            case SangShiState.FindingDestroyObj :
                DoFindingDestroyObjAi();
                break;
            case SangShiState.FindingEggObj :
                DoFindingEggObjAi();
                break;
            case SangShiState.RandomWalk :
                DoRandowWalkAi();
                break;
        }
    }

    /// <summary>
    /// FindPlayer returns true only with a clear line and the player within strikingDistance. A
    /// player in front (positive dot product) always starts a fight. Otherwise Range(0,10) yields
    /// 0..9, so values 5..9 (half) fight and the rest hide.
    /// </summary>
    void DoIdleAi()
    {
        if (FindPlayer())
        {
            Vector3 forward = transform.TransformDirection(Vector3.forward);
            Vector3 direction = towardPlayer.position - transform.position;
            if(Vector3.Dot(forward,direction) > 0){
				zState = SangShiState.Fighting;
				ZombieModeManager.hasFightingPlayerCount++;
			}else{
				int roll = UnityEngine.Random.Range(0,10);
				if(roll >= 5){
					zState = SangShiState.Fighting;
					ZombieModeManager.hasFightingPlayerCount++;
				}else{
					zState = SangShiState.Hide;
				}
			}
        }
    }

    /// <summary>
    /// Written only when the egg chase begins and read when it ends.
    /// </summary>
    private SangShiState preSSState;
    /// <summary>
    /// Counts expired search timers. While it is below 3 (run) or 2 (walk), the search heads for
    /// moveTarget. Reaching any fight target resets it.
    /// </summary>
    private int findingPlayerCount = 0;


    void DoFindingEggObjAi()
    {
        // A None variant matches no case, so nothing moves this frame until DoPlay picks run or
        // walk.
        switch (zFindingEggObj)
        {
            case FINDINGEGGOBJSS.run:
                man.speed = SangShiForZombieMode.runSpeed;
                if (Egg.eggTran)
                {
                    man.SetDestination(Egg.eggTran.position);
                    if (Distance2Pos(transform.position, Egg.eggTran.position) < SangShiForZombieMode.reachTargetDistance)
                    {
                        // zFighting is reset so DoPlay rolls a fresh attack animation for the new
                        // state.
                        zState = SangShiState.FightingEggObj;
                        zFighting = FIGHTINGSS.None;
                        findingPlayerCount = 0;
                    }
                }
                break;
            case FINDINGEGGOBJSS.walk:
                man.speed = SangShiForZombieMode.walkSpeed;
                if (Egg.eggTran)
                {
                    man.SetDestination(Egg.eggTran.position);
                    if (Distance2Pos(transform.position, Egg.eggTran.position) < SangShiForZombieMode.reachTargetDistance)
                    {
                        zState = SangShiState.FightingEggObj;
                        zFighting = FIGHTINGSS.None;
                        findingPlayerCount = 0;
                    }
                }
                break;
        }

    }

    void DoFindingDestroyObjAi()
    {
        // Same flow as the egg chase, aimed at destroyPos.
        switch (zFindingDestroyObj)
        {
            case FINDINGDESTROYOBJSS.run:
                man.speed = SangShiForZombieMode.runSpeed;
                man.SetDestination(destroyPos.transform.position);
                if (Distance2Pos(transform.position, destroyPos.transform.position) < reachTargetDistance)
                {
                    zState = SangShiState.FightingDestroyObj;
                    zFighting = FIGHTINGSS.None;
                    findingPlayerCount = 0;
                }
                break;
            case FINDINGDESTROYOBJSS.walk:
                man.speed = SangShiForZombieMode.walkSpeed;
                man.SetDestination(destroyPos.transform.position);
                if (Distance2Pos(transform.position, destroyPos.transform.position) < reachTargetDistance)
                {
                    zState = SangShiState.FightingDestroyObj;
                    zFighting = FIGHTINGSS.None;
                    findingPlayerCount = 0;
                }
                break;
        }
    }

    void DoFindingPlayerAi()
    {
        
        if(!playerObjForZombie) playerObjForZombie = GameObject.Find("_Player");
        // Example: the timer starts, TIMELONG rolls 6.2, and 6.2 s later moveTarget is cleared for
        // DoAi to re-pick on the next frame, the count goes up and the variant is reset.
        if (starTime == 0) {
            starTime = Time.time;
            TIMELONG = UnityEngine.Random.Range(3f,10f);
        }
        if (Time.time - starTime >= TIMELONG)
        {
            moveTarget = null;
            starTime = 0;
            findingPlayerCount ++;
            zFindingPlayer = FINDINGPLAYERSS.None;
        }
        switch (zFindingPlayer)
        {
            case FINDINGPLAYERSS.run:
                if (bUseMoveTarget && findingPlayerCount < 3)
                {
                    if (moveTarget) man.SetDestination(moveTarget.position);
                } // 寻找玩家过程中，前3次优先使用此Target全自动寻找
                else
                {
                    if (playerObjForZombie) man.SetDestination(playerObjForZombie.transform.position);
                }
                man.speed = SangShiForZombieMode.runSpeed;
                // No fighting count increment here, because the search state already holds the
                // slot, as the existing ApplyDamage and Update comments describe.
                if (FindPlayer())
                {
                    zState = SangShiState.Fighting ;
                    zFighting = FIGHTINGSS.None ;
                    findingPlayerCount = 0;
                }
                break;
            case FINDINGPLAYERSS.walk:
                if (bUseMoveTarget && findingPlayerCount < 2)
                {
                    if (moveTarget) man.SetDestination(moveTarget.position);
                }
                else
                {
                    if (playerObjForZombie) man.SetDestination(playerObjForZombie.transform.position);
                }
                man.speed = SangShiForZombieMode.walkSpeed;
                if (FindPlayer())
                {
                    zState = SangShiState.Fighting;
                    zFighting = FIGHTINGSS.None;
                    findingPlayerCount = 0;
                }
                break;
        }
    }

    void DoHideAi()
    {
        if (!hideTarget)
        {
            // A hide point is picked once and kept until it is reached.
            hideTarget = hidePoints[UnityEngine.Random.Range(0, hidePoints.Length)].transform;
        }
        man.SetDestination(hideTarget.position);
        if (zHide == HIDESS.run)
        {
            man.speed = SangShiForZombieMode.runSpeed;
        }
        else man.speed = SangShiForZombieMode.walkSpeed;
        // Both checks can fire in one frame; the sight check runs second, so Fighting wins over
        // ReadyFight.
        if (Distance2Pos(transform.position, man.destination) < reachTargetDistance)
        {
            zState = SangShiState.ReadyFight;
            hideTarget = null;
        }
        if(bSeePlayer()){
			zState = SangShiState.Fighting;
			ZombieModeManager.hasFightingPlayerCount++;
		}
    }

    void DoRandowWalkAi()
    {
        if (!randomWalkTarget)
        {
            GameObject targetPoint;
			if(UnityEngine.Random.value > 0.5){
				targetPoint = gangsterPoints[UnityEngine.Random.Range(0,gangsterPoints.Length)];
			}else{
				targetPoint = hidePoints[UnityEngine.Random.Range(0,hidePoints.Length)];
			}
            randomWalkTarget = targetPoint.transform;
        }
        man.SetDestination(randomWalkTarget.position);
        if (zRandomWalk == RANDOMWALKSS.run)
        {
            man.speed = SangShiForZombieMode.runSpeed;
        }
        else man.speed = SangShiForZombieMode.walkSpeed;
        // After game over, the zombie keeps wandering and re-picks a point when it arrives. Before
        // being hit, arriving sends it to the crystal. Once hit, it starts searching for the
        // player at once.
        if (Player.bGameOver)
        {
            if (Distance2Pos(transform.position, man.destination) < reachTargetDistance)
            {
                randomWalkTarget = null;
            }
        }
        else if (!bHited)
        {
            if (Distance2Pos(transform.position, man.destination) < reachTargetDistance)
            {
                zState = SangShiState.FindingDestroyObj;
                zFindingDestroyObj = FINDINGDESTROYOBJSS.None;
            }
        }
        else
        {
            zState = SangShiState.FindingPlayer;
            zFindingPlayer = FINDINGPLAYERSS.None;
        }
    }

    void DoReadyFightAi()
    {
        // Holds still every frame until bSeePlayer sees the player in front.
        man.Stop();
        if(bSeePlayer()){
			zState = SangShiState.Fighting;
			ZombieModeManager.hasFightingPlayerCount++;
		}
    }

    void DoFightingAi()
    {
        // Short-circuit: TowardPlayer runs, and the zombie turns, only while FindPlayer2 reports
        // the player in range, and it shoots only on frames where TowardPlayer returns false.
        if (FindPlayer2() && !TowardPlayer(towardPlayer))
        {
            ShootGun();
        }
    }

    void DoFightingEggAi()
    {
        // If the egg moves out of reach, the zombie goes back to chasing it. Attacking the egg
        // holds no fighting slot, so the count is left alone.
        if (Distance2Pos(transform.position,Egg.eggTran.position) >= SangShiForZombieMode.reachTargetDistance)
        {
            zState = SangShiState.FindingEggObj;
            zFindingEggObj = FINDINGEGGOBJSS.None;
        }
    }
    void DoFightingDestroyAi()
    {
        // If the zombie is pushed out of reach, it goes back to walking to the crystal. Attacking
        // the crystal holds no fighting slot, so the count is left alone.
        if(Distance2Pos(transform.position,destroyPos.transform.position) >= reachTargetDistance)
        {
            zState = SangShiState.FindingDestroyObj;
            zFindingDestroyObj = FINDINGDESTROYOBJSS.None;
        }
        else
        {
            // Example at level 1: every shootTimeInterval (1 s) the crystal loses 15.625 *
            // crystalDefense. Because the timer is shared with ShootGun, switching targets keeps
            // the same rhythm.
            if (beginShootTime == 0)
            {
                beginShootTime = Time.time;
            }
            if (Time.time - beginShootTime >= shootTimeInterval)
            {
                ZombieModeManager.crystalBlood -= attackforce * ZombieModeManager.crystalDefense;
                beginShootTime = Time.time;
            }
        }
    }

    string prePlayAnimName = string.Empty;
    void DoPlay()
    {
        // Each case rolls a variant only when it is None. The integer Random.Range excludes its
        // maximum, hence the +1, so the roll covers every integer from the first named member to
        // the last. The variant is then played by name every frame.
        switch (zState)
        {
            case SangShiState.Idle:
                if (zIdle == IDLESS.None)
                {
                    // The range holds a single value, so Idle always gets IDLESS.idle.
                    zIdle = (IDLESS)UnityEngine.Random.Range((int)IDLESS.idle, (int)IDLESS.idle + 1);
                }
                // Concatenating the enum with an empty string gives its member name, which serves
                // as the animation name.
                PlayAnim(string.Empty + zIdle);
                break;
            case SangShiState.FindingDestroyObj :
                if(zFindingDestroyObj == FINDINGDESTROYOBJSS.None)
                {
                    zFindingDestroyObj = (FINDINGDESTROYOBJSS)UnityEngine.Random.Range((int)FINDINGDESTROYOBJSS.run, (int)FINDINGDESTROYOBJSS.walk + 1);
                }
                PlayAnim(string.Empty + zFindingDestroyObj);
                break;
            case SangShiState.FindingEggObj :
                if(zFindingEggObj == FINDINGEGGOBJSS.None)
                {
                    zFindingEggObj = (FINDINGEGGOBJSS)UnityEngine.Random.Range((int)FINDINGEGGOBJSS.run, (int)FINDINGEGGOBJSS.walk + 1);
                }
                PlayAnim(string.Empty + zFindingEggObj);
                break;
            case SangShiState.Fighting :
                if(zFighting == FIGHTINGSS.None)
                {
                    zFighting = (FIGHTINGSS)UnityEngine.Random.Range((int)FIGHTINGSS.fireside_zombiemonster_01_13, (int)FIGHTINGSS.fireside_zombiemonster_01_15 + 1);
                }
                PlayAnim(string.Empty + zFighting);
                break;
            case SangShiState.FightingDestroyObj:
                if(zFighting == FIGHTINGSS.None)
                {
                    zFighting = (FIGHTINGSS)UnityEngine.Random.Range((int)FIGHTINGSS.fireside_zombiemonster_01_13, (int)FIGHTINGSS.fireside_zombiemonster_01_15 + 1);
                }
                PlayAnim(string.Empty + zFighting);
                break;
            case SangShiState.FightingEggObj :
                if(zFighting == FIGHTINGSS.None)
                {
                    zFighting = (FIGHTINGSS)UnityEngine.Random.Range((int)FIGHTINGSS.fireside_zombiemonster_01_13, (int)FIGHTINGSS.fireside_zombiemonster_01_15 + 1);
                }
                PlayAnim(string.Empty + zFighting);
                break;
            case SangShiState.Die :
                // The die animation and its sound are played only on the frame the variant is
                // chosen.
                if(zDie == DIESS.None)
                {
                    zDie = (DIESS)UnityEngine.Random.Range((int)DIESS.cold_zombiemonster_01_DIE, (int)DIESS.fireside_zombiemonster_01_die_2 + 1);
                    PlayAnim(string.Empty + zDie);
                }
                break;
            case SangShiState.ReadyFight :
                if(zReadyFight == READYFIGHTSS.None)
                {
                    zReadyFight = (READYFIGHTSS)UnityEngine.Random.Range((int)READYFIGHTSS.cold_zombiemonster_01_prepare_for_attack, (int)READYFIGHTSS.cold_zombiemonster_01_prepare_for_attack + 1);
                }
                PlayAnim(string.Empty + zReadyFight);
                break;
            case SangShiState.Hide :
                if(zHide == HIDESS.None)
                {
                    zHide = (HIDESS)UnityEngine.Random.Range((int)HIDESS.run, (int)HIDESS.walk + 1);
                }
                PlayAnim(string.Empty + zHide);
                break;
            case SangShiState.FindingPlayer :
                if(zFindingPlayer == FINDINGPLAYERSS.None)
                {
                    zFindingPlayer = (FINDINGPLAYERSS)UnityEngine.Random.Range((int)FINDINGPLAYERSS.run, (int)FINDINGPLAYERSS.walk + 1);
                }
                PlayAnim(string.Empty + zFindingPlayer);
                break;
            case SangShiState.RandomWalk:
                if(zRandomWalk == RANDOMWALKSS.None)
                {
                    zRandomWalk = (RANDOMWALKSS)UnityEngine.Random.Range((int)RANDOMWALKSS.run, (int)RANDOMWALKSS.walk + 1);
                }
                PlayAnim(string.Empty + zRandomWalk);
                break;
        }
    }

    /// <summary>
    /// Called every frame for living states, so ZombieSound is requested each frame; for Die it is
    /// called only once.
    /// </summary>
    void PlayAnim(string name)
    {
		
        if (zState == SangShiState.Die)
        {
            zbSound.ZombieDieSound();
        }
        else
        {
            zbSound.ZombieSound();
        }
        zombieAnim.playAnimByName(name);
    }

    /// <summary>
    /// The first call only starts the timer, so the first hit lands a full interval later.
    /// DontRequireReceiver means nothing fails if the player object has no ApplyDamage handler.
    /// </summary>
    void ShootGun()
    {
        if (beginShootTime == 0)
        {
            beginShootTime = Time.time;
        }
        if (Time.time - beginShootTime >= shootTimeInterval)
        {   
            if(playerObjForZombie)
                playerObjForZombie.SendMessage("ApplyDamage", attackforce, SendMessageOptions.DontRequireReceiver);
            beginShootTime = Time.time;
        }
    }
    /// <summary>
    /// Turns toward the target by Slerp with factor deltaTime*5 and measures this frame's change in
    /// yaw. A turn of more than 0.1 degrees returns true (still turning), except at most once per
    /// 0.8 s, when it returns false and a shot is allowed. Example: a 3-degree turn 1 s after the
    /// last allowance records the time and returns false.
    /// </summary>
    bool TowardPlayer(Transform towardTo)
    {
        Quaternion rotation = Quaternion.LookRotation(towardTo.position - transform.position, Vector3.up);

        Vector3 rotationAmount = transform.rotation.eulerAngles;

        transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * 5);
        rotationAmount -= transform.rotation.eulerAngles;

        if (Mathf.Abs(rotationAmount.y) > 0.1f)
        {
			if(Time.time - intervalShootingTime > 0.8f){
				intervalShootingTime = Time.time;
				return false;
			}
            return true;
        }
        return false;
    }
    bool FindPlayer2()
    {
        Vector3 playerBodyPos = towardPlayer.position;
        RaycastHit hit;
        // Linecast returns true when something on layerMask lies between the head and the aim
        // point.
        if (!Physics.Linecast(headobj.position, playerBodyPos, out hit, layerMask.value))
        {
            // This is the only path that returns true: a clear line and the player within
            // strikingDistance.
            if (playerObjForZombie && Distance2Pos(transform.position,playerObjForZombie.transform.position) < strikingDistance) return true;
            // The zombie goes back to searching without lowering hasFightingPlayerCount, since the
            // search state keeps the slot.
            zState = SangShiState.FindingPlayer;
            zFindingPlayer = FINDINGPLAYERSS.None;
            // On maps other than 3, searches always chase the player directly. On map 3,
            // Range(1,100) yields 1..99; with terroristsIntelligent 20, rolls of 1..70 (70 of 99)
            // chase the player directly.
            if (GameData.curMap != 3)
            {
                bUseMoveTarget = false;
            }
            else
            {
                if(UnityEngine.Random.Range(1,100) <= GameData.terroristsIntelligent + 50)
                {

                    bUseMoveTarget = false;
                }
                else
                {
                    bUseMoveTarget = true;
                }
            }
            return false;
        }
        else
        {
            zState = SangShiState.FindingPlayer;
            zFindingPlayer = FINDINGPLAYERSS.None;
                if (GameData.curMap != 3)
                {
                    bUseMoveTarget = false;
                }
                else
                {
                    if (UnityEngine.Random.Range(1, 100) <= GameData.terroristsIntelligent + 50)
                    {
                        bUseMoveTarget = false;
                    }
                    else
                    {
                        bUseMoveTarget = true;
                    }
                }
            return false;
        }
    }

    /// <summary>
    /// Same visibility and range test as FindPlayer2, but with no state change; on success it stops
    /// the agent.
    /// </summary>
    bool FindPlayer()
    {
        Vector3 playerBodyPos = towardPlayer.position;
        RaycastHit hit;
        if (Physics.Linecast(headobj.position, playerBodyPos, out hit, layerMask.value))
        {
            return false;
        }
        else
        {
            if (playerObjForZombie && Distance2Pos(transform.position, playerObjForZombie.transform.position) < strikingDistance) { man.Stop(); return true; }
            return false;
        }
    }
	
	/// <summary>
	/// Needs a clear line and the player in front of the zombie (positive dot product); there is no
	/// distance limit.
	/// </summary>
	public bool bSeePlayer()
	{
		Vector3 playerBodyPos = towardPlayer.position;
        RaycastHit hit;
        if (Physics.Linecast(headobj.position, playerBodyPos, out hit, layerMask.value))
        {
			return false;
        }
		Vector3 forward = transform.TransformDirection(Vector3.forward);
		Vector3 direction = towardPlayer.position - transform.position;
		if(Vector3.Dot(forward,direction) > 0){
			return true;
		}
		return false;
	}

    public void ApplyDamage(bool bHitHead)
    {
        // Hits on a dead zombie are ignored entirely.
        if(zState != SangShiState.Die)
        {
            bHited = true;
			// Any hit that lands before death sends the zombie into the fight, whatever it was
			// doing, with a fighting slot that a search already holds.
			if(zState != SangShiState.Fighting){
				if(zState != SangShiState.FindingPlayer) ZombieModeManager.hasFightingPlayerCount++;
				zState = SangShiState.Fighting;
			}
            Killed(bHitHead);
        }
    }

    /// <summary>
    /// Damage is the selected gun's power times defense, and 1.1 times that on a headshot. Example:
    /// power 50 at defense 0.91 takes 45.5, so zBlood goes from 100 to 54.5, and the bar shows
    /// 0.545.
    /// </summary>
    public void Killed(bool bHitHead)
    {
        if (bHitHead)
        {
            zBlood -= 1.1f * GameData.gunsAttackPower[GameData.curSelectedGun] * defense;
        }
        else
        {
            zBlood -= GameData.gunsAttackPower[GameData.curSelectedGun] * defense;
        }

        if (zBlood > 0)
        {
            Messenger<float>.Broadcast("showEnemyBlood", 0.01f * zBlood);
            return;
        }
		ZombieModeManager.killedCount++;
		
        zBlood = 0;
        if (bHitHead)
        {
            // A headshot kill pays 1.2 times the reward, truncated: 17 becomes 20.
            rewardCoins = (int)(1.2f * rewardCoins);
            Messenger.Broadcast("ShowHeadShot");
            ZombieModeManager.headshots++;
            Messenger.Broadcast("PlayNiceSound");
        }
        Messenger<float>.Broadcast("showEnemyBlood", 0);
        // The tag changes before the alive search below, so this zombie is not counted among the
        // living.
        gameObject.tag = ZombieModeManager.ZombieDeathTag;
        man.Stop();
		// When reached through ApplyDamage, the state is already Fighting, so the slot is always
		// released.
		if(zState == SangShiState.Fighting){
			ZombieModeManager.hasFightingPlayerCount--;
		}
        zState = SangShiState.Die;
        ZombieModeManager.totalRewardCoins += rewardCoins;
        // After the agent is destroyed, the Die state touches it no further, because DoAi has no
        // Die case.
        NavMeshAgent agent = GetComponent("NavMeshAgent") as NavMeshAgent;
        if (agent) Destroy(agent);
        GameObject[] aliveZombies = GameObject.FindGameObjectsWithTag(ZombieModeManager.ZombieTag);
        // With no zombie left under ZombieTag, the round is won once killedCount reaches
        // needKillCount; otherwise another wave is requested.
        if (aliveZombies.Length == 0)
        {
            if (ZombieModeManager.killedCount >= ZombieModeManager.needKillCount)
            {
                Player.bGameOver = true;
                GameOverC.bWin = true;
                Messenger.Broadcast("showGameOver");
                Messenger.Broadcast("updatePlayData");
            }
            else
            {
                Messenger.Broadcast("CreateZombieEx");
            }
            
        }
    }

    /// <summary>
    /// Both parameters are Vector3 values passed by copy, so zeroing y ignores height without
    /// moving anything. Example: (0,5,0) and (3,0,4) are 5 apart.
    /// </summary>
    private float Distance2Pos(Vector3 pos1, Vector3 pos2)
    {
        pos1.y = pos2.y = 0;

        return Vector3.Distance(pos1,pos2);
    }
}
