/*
 * Runs one enemy in zombie mode as a per-frame state machine driving a NavMeshAgent. Each Update
 * first lets DoPlay fill any sub-state still at None with a random choice and play the animation
 * and sound named after it. DoAi then runs the handler for zState, which moves the agent, checks
 * line of sight with Physics.Linecast, turns toward a target and deals timed damage. Enemies start
 * out either wandering or attacking destroyPos (ZombieModeManager.crystalBlood), turn on the
 * player when hit or when the player comes within 2.1 units, and divert to the egg while
 * Egg.bHasEgg holds. ApplyDamage and Killed lower health and, on death, update the shared
 * ZombieModeManager counters and either end the round or broadcast CreateZombieEx.
 */
using UnityEngine;

public class ZombieForZombieMode : MonoBehaviour {
    
    private CharacterController cc;
    //僵尸目前的状态
    public ZState zState;
    
    /// <summary>
    /// Each sub-state field here holds None until DoPlay picks a random value for it. Handlers
    /// reset one to None to request a fresh pick on the next frame.
    /// </summary>
    public IDLEZ zIdle;

    public FIGHTINGZ zFighting;

    DIEZ zDie;

    public FINDINGPLAYERZ zFindingPlayer;

    public READYFIGHTZ zReadyFight;

    public HIDEZ zHide;

    public RANDOMWALKZ zRandomWalk;

    public FINDINGDESTROYOBJZ zFindingDestroyObj;

    /// <summary>
    /// skill means ranged behaviour: the enemy fires from any range with clear sight and spawns
    /// skillEffect. Any other value, such as shootnear, needs the target within strikingDistance.
    /// </summary>
    public SKILLZ zSkill;
    public FINDINGEGGOBJZ zFindingEggObj;

    /// <summary>
    /// Navigation agent that every movement handler steers through SetDestination, speed and Stop.
    /// Killed destroys it.
    /// </summary>
    NavMeshAgent man;

    /// <summary>
    /// 目标
    /// </summary>
    private Transform moveTarget;
    /// <summary>
    /// 目标
    /// </summary>
    private Transform hideTarget;

    /// <summary>
    /// Wander destination for RandomWalk. It is cleared on arrival so DoRandowWalkAi picks another
    /// map point.
    /// </summary>
    private Transform randomWalkTarget;
    /// <summary>
    /// Shared by all instances. Update and DoFindingPlayerAi look it up by name when it is missing,
    /// and ShootGun sends damage to it.
    /// </summary>
    private static GameObject playerObjForZombie;
    //搜索目标的时间
    private float starTime;

    /// <summary>
    /// Minimum number of seconds between two shots or two crystal hits. Every shooting path
    /// compares Time.time against beginShootTime.
    /// </summary>
    private float shootTimeInterval = 1.0f;
    //开始射击时间
    private float beginShootTime;
    //实施计时
    private float DoPlayTime;
    private float DoNavTime;

    public Transform headobj;

    /// <summary>
    /// Length of whichever timer starTime is running. It is redrawn each time a timer starts: 3–10
    /// s while searching and about 5–10.5 s while fighting.
    /// </summary>
    private float TIMELONG = 10.5f;

    /// <summary>
    /// Last time TowardPlayer let a shot through while the enemy was still turning.
    /// </summary>
    private float intervalShootingTime;

    /// <summary>
    /// Set in Start from defense and raised by 20% on a headshot kill, then added to
    /// totalRewardCoins.
    /// </summary>
    private int rewardCoins;

    /// <summary>
    /// While this is true, searches head for moveTarget for the first few failed rounds before
    /// going straight at the player. FindPlayer2 and FindPlayer3 set it.
    /// </summary>
    private bool bUseMoveTarget = true;

    /// <summary>
    /// Per-map object that enemies attack in the FindingDestroyObj and FightingDestroyObj states.
    /// </summary>
    private GameObject destroyPos;

    /// <summary>
    /// Aim point found by name. Every sight check casts toward it, and TowardPlayer turns toward it
    /// in fights.
    /// </summary>
    private static Transform towardPlayer;

    /// <summary>
    /// Set when the player comes within strike range or a hit lands. It makes RandomWalk give way
    /// to FindingPlayer.
    /// </summary>
    private bool bHited;

    /// <summary>
    /// Map points used for routes and wandering. They are filled in Start and shared by all
    /// instances.
    /// </summary>
    private static GameObject[] gangsterPoints;

    /// <summary>
    /// Serves both as Hide destinations and as alternate route and wander targets.
    /// </summary>
    private static GameObject[] hidePoints;

    private ZBSound zbSound;

    private ZombieAnim zombieAnim;

    public Transform skillEffect;

    public Transform skillpos;

    /// <summary>
    /// State to return to when the egg goes away. It is saved once, when the egg diversion begins.
    /// </summary>
    ZState preSSState;
    
    /// <summary>
    /// 当前僵尸的静态血量
    /// </summary>
    private float zBlood = 100f;
    //当前僵尸的静态防御值
    private float defense = 1.0f;

    /// <summary>
    /// Damage per shot to the player and, scaled by ZombieModeManager.crystalDefense, to the
    /// crystal. Start overwrites this default from the level.
    /// </summary>
    private float attackforce = 3.0f;

    /// <summary>
    /// Number of search timers that ran out without contact. It is reset to 0 when a search or
    /// destroy approach succeeds.
    /// </summary>
    private int findingPlayerCount;

    private string prePlayAnimName = string.Empty;

    /// <summary>
    /// Layers that block every Linecast sight check.
    /// </summary>
    public LayerMask layerMask;

    /// <summary>
    /// All distances are measured flat by Distance2Pos. Strike range and arrival radius are both
    /// 2.1 units. The speeds are copied into the agent on each frame a handler moves it.
    /// </summary>
    private static float strikingDistance = 2.1f;
    private static float reachTargetDistance = 2.1f;
    private static float runSpeed = 5.0f;
    private static float walkSpeed = 2.4f;
    // Use this for initialization
    private void Start()
    {

        cc = GetComponent<CharacterController>();

        // These point lists are static and shared by every instance, so one search by tag serves
        // them all. They are searched again when destroyed or of another map.
        if (GameData.PointsStale(gangsterPoints, "GangstersPoint"))
        {
            gangsterPoints = GameObject.FindGameObjectsWithTag("GangstersPoint" + GameData.curMap);
        }

        if (GameData.PointsStale(hidePoints, "GangstersHidePoint"))
        {
            hidePoints = GameObject.FindGameObjectsWithTag("GangstersHidePoint" + GameData.curMap);
        }

        if (destroyPos == null)
        {
            // destroyPos belongs to this instance, so each enemy looks it up once here.
            destroyPos = GameObject.FindGameObjectWithTag("DestroyObjPos" + GameData.curMap);
        }

        man = this.GetComponent<NavMeshAgent>();

        // Stats scale with the selected level. For level 2: attackforce = 3.75 × (4 × 2.25 + 4) =
        // 48.75, defense = 0.8 − 0.2 = 0.6, rewardCoins = (int)(16 / 0.6) = 26.
        int level = ZombieLevelC.curSelectLevel;

        attackforce = 3.75f * (level * level * 2.25f + 4f);

        defense = 0.8f - 0.05f * level * level;

        // From level 4 on the formula gives 0 or less, so the floor of 0.1 applies and the reward
        // becomes 160 coins. The floor also keeps the division below away from zero.
        if (defense <= 0.1f)
        {
            defense = 0.1f;
        }

        rewardCoins = (int)(16.0f / defense);
        // An even split: wanderers get the ranged skill, and the rest go straight for destroyPos
        // with near shooting.
        if(Random.value > 0.5)
        {
            zState = ZState.RandomWalk;
            zSkill = SKILLZ.skill;
        }else {
            zState = ZState.FindingDestroyObj;
            zSkill = SKILLZ.shootnear;
        }

        // PlayAnim reads these components, starting with the first Update.
        zbSound = this.GetComponent<ZBSound>();

        zombieAnim = this.GetComponent<ZombieAnim>();
    }

    // Update is called once per frame
    private void Update()
    {
        // A paused game skips both animation and AI for this frame.
        if (GameData.gameState == GameState.GAMEPAUSE)
            return;

        if (!playerObjForZombie)
        {
            playerObjForZombie = GameObject.Find("_Player");
        }

        // After a lost game, every living enemy is forced back to wandering each frame.
        // DoRandowWalkAi then just keeps picking new points.
        if (Player.bGameOver && !GameOverC.bWin && zState != ZState.Die)
        {
            zState = ZState.RandomWalk;
        }

        if (!towardPlayer)
        {
            // Looked up once and shared by all instances.
            towardPlayer = GameObject.Find("towardto").transform;
        }

        // Coming within strike range counts as being hit. bHited is never reset, so this
        // engagement happens once per enemy, and the counter rises unless fighting or searching
        // already holds it.
        if (!bHited)
        {
            if (Distance2Pos(transform.position, playerObjForZombie.transform.position) <= strikingDistance)
            {
                bHited = true;
                if (zState != ZState.Fighting && zState != ZState.FindingPlayer) ZombieModeManager.hasFightingPlayerCount++;
                zState = ZState.Fighting;
                zFighting = FIGHTINGZ.None;
                // With int bounds Random.Range excludes the upper one, so this picks SKILLZ value
                // 1 or 2.
                zSkill = (SKILLZ)Random.Range(1, 3);
            }
        }
        
        // DoPlay must run first. It turns any None sub-state into a concrete choice, which the
        // handler in DoAi then reads in the same frame.
        DoPlay();
        DoAi();
    }

    private void DoAi()
    {

        // The route target is refilled whenever it is empty, including right after a handler
        // clears it. A coin flip chooses between a route point and a hide point. A destroyed array
        // element leaves the target empty for this frame.
        if (!moveTarget)
        {
            GameObject targetPoint;
            //攻击小道去袭击
            if (Random.value > 0.5f)
            {
                targetPoint = gangsterPoints[Random.Range(0, gangsterPoints.Length)];
            }
            else
            { //从后门进攻
                targetPoint = hidePoints[Random.Range(0, hidePoints.Length)];
            }

            if (targetPoint)
            {
                moveTarget = targetPoint.transform;
            }
        }
        // The egg overrides every state except Die. Because the condition excludes both egg
        // states, the current state is saved only on entry, and it is restored as soon as the egg
        // is gone.
        if(Egg.bHasEgg && zState != ZState.FindingEggObj && zState != ZState.FightingEggObj)
        {
            if(zState == ZState.Die) 
                return;
            Debug.Log(zState);
            this.preSSState = zState;
            zState = ZState.FindingEggObj;
            zFindingEggObj = FINDINGEGGOBJZ.None;
        }
        else if(!Egg.bHasEgg && (zState == ZState.FindingEggObj || zState == ZState.FightingEggObj))
        {
            zState = this.preSSState;
        }
        // Die has no case, so a dead enemy does nothing here.
        switch (zState)
        {
            case ZState.Idle://僵尸站立状态；
                DoIdleAi();
                break;
            case ZState.Fighting://僵尸攻击状态
                DoFightingAi();
                break;
            case ZState.FightingDestroyObj:
                DoFightingDestroyAi();
                break;
            case ZState.Hide://僵尸悬挂状态
                DoHideAi();
                break;
            case ZState.ReadyFight://僵尸准备攻击状态
                DoReadyFightAi();
                break;
            case ZState.FindingPlayer://僵尸发现玩家状态
                DoFindingPlayerAi();
                break;
            case ZState.FindingDestroyObj://僵尸发现可攻击物品
                DoFindingDestroyObjAi();
                break;
            case ZState.RandomWalk:
                DoRandowWalkAi();
                break;
            case ZState.FightingEggObj:
                DoFightingEggAi();
                break;
            case ZState.FindingEggObj:
                DoFindingEggObjAi();
                break;
        }

    }

    /// <summary>
    /// Ranged enemies keep shooting at the egg from up to 8 units, spawning skillEffect at most
    /// once per shootTimeInterval when TowardPlayer reports no turn in progress. Other enemies only
    /// check that the egg is still within reachTargetDistance. Either kind returns to FindingEggObj
    /// with a fresh sub-state once out of range.
    /// </summary>
    public void DoFightingEggAi()
    {
        if(this.zSkill == SKILLZ.skill)
        {
            if(Distance2Pos(this.transform.position, Egg.eggTran.position) >= 8f)
            {
                zState = ZState.FindingEggObj;
                zFindingEggObj = FINDINGEGGOBJZ.None;
                return;
            }

            if (!TowardPlayer(Egg.eggTran.transform))
            {
                // A beginShootTime of 0 means no shot timer is running yet, so the first shot
                // waits a full interval after this stamp.
                if (beginShootTime == 0.0f)
                {
                    beginShootTime = Time.time;
                }

                //控制射击迪雷
                if (Time.time - beginShootTime >= shootTimeInterval)
                {
                    
                    beginShootTime = Time.time;
                    Instantiate(skillEffect, skillpos.position, skillpos.rotation);
                }
            }
        }
        else
        {
            if (Distance2Pos(this.transform.position, Egg.eggTran.position) >= reachTargetDistance)
            {
                zState = ZState.FindingEggObj;
                zFindingEggObj = FINDINGEGGOBJZ.None;
                return;
            }                        
        }
    }
    /// <summary>
    /// Run and walk differ only in speed. Both steer to the egg and, within 2.1 flat units, switch
    /// to FightingEggObj with zFighting at None for DoPlay to choose. On the frame the diversion
    /// starts the sub-state is still None, so nothing moves until DoPlay picks one.
    /// </summary>
    public void DoFindingEggObjAi()
    {
        switch (this.zFindingEggObj)
        {
            case FINDINGEGGOBJZ.run:
                man.speed = runSpeed;
                if (Egg.eggTran)
                {
                    man.SetDestination(Egg.eggTran.position);
                    if (Distance2Pos(transform.position, Egg.eggTran.position) < reachTargetDistance)
                    {
                        zState = ZState.FightingEggObj;
                        zFighting = FIGHTINGZ.None;
                    }
                }
                break;
            case FINDINGEGGOBJZ.walk:
                man.speed = walkSpeed;
                if (Egg.eggTran)
                {
                    man.SetDestination(Egg.eggTran.position);
                    if (Distance2Pos(transform.position, Egg.eggTran.position) < reachTargetDistance)
                    {
                        zState = ZState.FightingEggObj;
                        zFighting = FIGHTINGZ.None;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Once FindPlayer succeeds, an enemy facing the aim point always fights. A positive dot
    /// product means the point is within 90° of forward. An enemy facing away fights on rolls 5–9
    /// out of 0–9, a 50% chance, and hides otherwise. Entering Fighting adds one to
    /// hasFightingPlayerCount.
    /// </summary>
    private void DoIdleAi()
    {

        if ( FindPlayer())
        {
            Vector3 forward = transform.TransformDirection(Vector3.forward);
            Vector3 direction = towardPlayer.position - transform.position;

            if (Vector3.Dot(forward, direction) > 0)
            {
                zState = ZState.Fighting;
                ZombieModeManager.hasFightingPlayerCount ++;
            }
            else
            {
                int roll = Random.Range(0, 10);

                if (roll >= 5)
                {
                    zState = ZState.Fighting;
                    ZombieModeManager.hasFightingPlayerCount ++;
                }
                else
                {
                    zState = ZState.Hide;
                }
            }
        }
    }

    //找可攻击物
    private void DoFindingDestroyObjAi()
    {
        // Steers to destroyPos each frame and lets FindDestroyPos decide arrival. For ranged
        // enemies arrival is any point with clear sight; for others it is within strike range. On
        // success the destroy fight starts and the failed-search count is cleared.
        switch (zFindingDestroyObj)
        {
            case FINDINGDESTROYOBJZ.run:
                man.speed = runSpeed;
                man.SetDestination(destroyPos.transform.position);
                if (FindDestroyPos(destroyPos.transform))
                {
                    zState = ZState.FightingDestroyObj;
                    zFighting = FIGHTINGZ.None;
                    findingPlayerCount = 0;
                }
                break;
            case FINDINGDESTROYOBJZ.walk:
                man.speed = walkSpeed;
                man.SetDestination(destroyPos.transform.position);
                if (FindDestroyPos(destroyPos.transform))
                {
                    zState = ZState.FightingDestroyObj;
                    zFighting = FIGHTINGZ.None;
                    findingPlayerCount = 0;
                }
                break;

        }
    }

    private void DoFindingPlayerAi()
    {
        if (!playerObjForZombie)
        {
            playerObjForZombie = GameObject.Find("_Player");
        }

        // A starTime of 0 means no search timer is running; starting one draws a length of 3–10 s.
        // When the timer expires, the route target is dropped and DoAi picks a new one next frame.
        // The failed-search count also rises, and the sub-state goes back to None so DoPlay
        // rerolls both run/walk and zSkill.
        if (starTime == 0)
        {
            starTime = Time.time;
            TIMELONG = Random.Range(3.0f, 10.0f);
        }

        if (Time.time - starTime >= TIMELONG)
        {
            moveTarget = null;
            starTime = 0;
            findingPlayerCount++;
            zFindingPlayer = FINDINGPLAYERZ.None;
        }
        switch (zFindingPlayer)
        {
            case FINDINGPLAYERZ.run:

                // Running searches use the route point while fewer than 3 searches have failed,
                // walking ones while fewer than 2. After that, or once bUseMoveTarget is off, they
                // chase the player's current position.
                if (bUseMoveTarget && findingPlayerCount < 3)
                {
                    if (moveTarget)
                    {
                        man.SetDestination(moveTarget.position);
                    }
                }
                else
                {
                    if (playerObjForZombie)
                    {
                        man.SetDestination(playerObjForZombie.transform.position);
                    }
                }
                man.speed = runSpeed;
                // For a near-range enemy that reaches strike range, FindPlayer also stops the
                // agent.
                if ( FindPlayer())
                {
                    zState = ZState.Fighting;
                    zFighting = FIGHTINGZ.None;
                    findingPlayerCount = 0;
                }
                break;
            case FINDINGPLAYERZ.walk:
                if (bUseMoveTarget && findingPlayerCount < 2)
                {
                    if (moveTarget)
                    {
                        man.SetDestination(moveTarget.position);
                    }
                }
                else
                {
                    if (playerObjForZombie)
                    {
                        man.SetDestination(playerObjForZombie.transform.position);
                    }
                }
                man.speed = walkSpeed;
                if ( FindPlayer())
                {
                    zState = ZState.Fighting;
                    zFighting = FIGHTINGZ.None;
                    findingPlayerCount = 0;
                }
                break;
        }
    }

    /// <summary>
    /// Picks a random hide point once and keeps it until arrival. Both checks below run every
    /// frame, and the sight check comes second, so seeing the player wins over reaching the point
    /// in the same frame.
    /// </summary>
    private void DoHideAi()
    {

        if (!hideTarget)
        {
            hideTarget = hidePoints[Random.Range(0, hidePoints.Length)].transform;
        }

        man.SetDestination(hideTarget.position);

        if (zHide == HIDEZ.run)
        {
            man.speed = runSpeed;
        }
        else
        {
            man.speed = walkSpeed;
        }

        // Arrival is measured against the agent's destination, flattened to the ground plane.
        if (Distance2Pos(transform.position, man.destination) < reachTargetDistance)
        {
            zState = ZState.ReadyFight;
            hideTarget = null;
        }

        if (bSeePlayer())
        {
            zState = ZState.Fighting;
            ZombieModeManager.hasFightingPlayerCount ++;
        }
    }

    /// <summary>
    /// Picks a destination the same way DoAi picks routes and keeps it until arrival.
    /// </summary>
    private void DoRandowWalkAi()
    {

        if (!randomWalkTarget)
        {
            GameObject targetPoint;
            //攻击小道去袭击
            if (Random.value > 0.5f)
            {
                targetPoint = gangsterPoints[Random.Range(0, gangsterPoints.Length)];
            }
            else
            { //从后门进攻
                targetPoint = hidePoints[Random.Range(0, hidePoints.Length)];
            }
            randomWalkTarget = targetPoint.transform;
        }

        man.SetDestination(randomWalkTarget.position);

        if (zRandomWalk == RANDOMWALKZ.run)
        {
            man.speed = runSpeed;
        }
        else
        {
            man.speed = walkSpeed;
        }

        // While the game is on, an enemy that has been hit switches to FindingPlayer at once, and
        // an unhit one walks to its point and then goes for destroyPos. After the game ends, the
        // enemy only wanders from point to point.
        if (!Player.bGameOver)
        {
            if (!bHited)
            {

                if (Distance2Pos(transform.position, man.destination) < reachTargetDistance)
                {
                    randomWalkTarget = null;
                    zState = ZState.FindingDestroyObj;
                    zFindingDestroyObj = FINDINGDESTROYOBJZ.None;
                }
            }
            else
            {
                zState = ZState.FindingPlayer;
                zFindingPlayer = FINDINGPLAYERZ.None;
            }
        }
        else
        {
            if (Distance2Pos(transform.position, man.destination) < reachTargetDistance)
            {
                randomWalkTarget = null;
            }
        }

    }

    /// <summary>
    /// Holds position at the hide point until bSeePlayer reports the player in sight and in front,
    /// then fights.
    /// </summary>
    private void DoReadyFightAi()
    {
        man.Stop();

        if (bSeePlayer())
        {
            zState = ZState.Fighting;
            ZombieModeManager.hasFightingPlayerCount ++;
        }
    }

    /// <summary>
    /// Two parts run every frame. The first moves the enemy or holds position according to
    /// zFighting. The second aims and shoots according to zSkill.
    /// </summary>
    private void DoFightingAi()
    {

        switch (zFighting)
        {
            // These two values travel to the route point. On arrival they switch to standing
            // near-range shooting and start a 5.1–10.1 s timer.
            case FIGHTINGZ.walkskill:
            case FIGHTINGZ.runskill:
                man.SetDestination(moveTarget.position);

                if (zFighting == FIGHTINGZ.walkskill)
                {
                    man.speed = walkSpeed;
                }
                else
                {
                    man.speed = runSpeed;
                }

                if ((Distance2Pos(transform.position, man.destination)) < reachTargetDistance)
                {
                    zSkill = SKILLZ.shootnear;
                    zFighting = FIGHTINGZ.shoot1;
                    starTime = Time.time;
                    TIMELONG = Random.Range(5.1f, 10.1f);
                }
                break;
            // Any other value stands still. When the 5.5–10.5 s timer ends, zFighting returns to
            // None so DoPlay picks again, and the route is dropped for DoAi to refill.
            default:

                man.Stop();

                if (starTime == 0)
                {
                    starTime = Time.time;
                    TIMELONG = Random.Range(5.5f, 10.5f);
                }

                if (Time.time - starTime >= TIMELONG)
                {
                    moveTarget = null;
                    zFighting = FIGHTINGZ.None;
                    starTime = 0;
                }
                break;
        }

        switch (zSkill)
        {
            case SKILLZ.skill:

                // A ranged attacker that finds the player inside strike range drops to near
                // shooting, in the fighting slot it already holds.
                if (Distance2Pos(transform.position, playerObjForZombie.transform.position) < strikingDistance)
                {
                    zFighting = FIGHTINGZ.None;
                    zSkill = SKILLZ.shootnear;

                }
                else
                {
                    //重新寻找玩家准备发动攻击
                    if (FindPlayer3(towardPlayer))
                    {
                        // If sight is lost, FindPlayer3 has already switched to FindingPlayer.
                        // With clear sight, a shot goes out only when TowardPlayer is not
                        // mid-turn.
                        if (!TowardPlayer(towardPlayer))
                        {
                            ShootGun();
                        }
                    }
                }
                break;
            default:
                {
                    // Near-range enemies shoot only within strike range and with clear sight.
                    // Otherwise FindPlayer2 sends them back to FindingPlayer.
                    if (FindPlayer2(towardPlayer))
                    {
                        if (!TowardPlayer(towardPlayer))
                        {
                            ShootGun();
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Follows the same pattern as DoFightingAi, but against destroyPos. Arriving at the route
    /// point drops back to None instead of switching to shooting, and hits lower
    /// ZombieModeManager.crystalBlood directly instead of going through ShootGun.
    /// </summary>
    private void DoFightingDestroyAi()
    {
        switch (zFighting)
        {
            case FIGHTINGZ.walkskill:
            case FIGHTINGZ.runskill:
                man.SetDestination(moveTarget.position);

                if (zFighting == FIGHTINGZ.walkskill)
                {
                    man.speed = walkSpeed;
                }
                else
                {
                    man.speed = runSpeed;
                }

                if ((Distance2Pos(transform.position, man.destination)) < reachTargetDistance)
                {
                    zFighting = FIGHTINGZ.None;
                    moveTarget = null;
                    starTime = Time.time;
                    TIMELONG = Random.Range(5.1f, 10.1f);
                }
                break;
            default:

                man.Stop();

                if (starTime == 0)
                {
                    starTime = Time.time;
                    TIMELONG = Random.Range(5.5f, 10.5f);
                }

                if (Time.time - starTime >= TIMELONG)
                {
                    moveTarget = null;
                    zFighting = FIGHTINGZ.None;
                    starTime = 0;
                }
                break;
        }

        switch (zSkill)
        {
            case SKILLZ.skill:


                // Ranged enemies need only clear sight to the target. Losing it sends them to
                // RandomWalk.
                if (FindDestroyPos3(destroyPos.transform))
                {
                    if (!TowardPlayer(destroyPos.transform))
                    {
                        if (beginShootTime == 0.0f)
                        {
                            beginShootTime = Time.time;
                        }

                        //控制射击迪雷
                        if (Time.time - beginShootTime >= shootTimeInterval)
                        {
                            beginShootTime = Time.time;
                            Instantiate(skillEffect, skillpos.position, skillpos.rotation);
                            // Each hit costs attackforce × crystalDefense. At level 2 with a
                            // crystalDefense of 0.5, that is 48.75 × 0.5 = 24.375 per hit, at most
                            // one hit per second.
                            ZombieModeManager.crystalBlood -= attackforce * ZombieModeManager.crystalDefense;
                        }
                    }
                }
                break;
            default:
                {
                    // Near-range enemies need both sight and strike range, and failing either
                    // sends them back to FindingDestroyObj. They damage the crystal without
                    // spawning an effect.
                    if (FindDestroyPos2(destroyPos.transform))
                    {
                        if (!TowardPlayer(destroyPos.transform))
                        {
                            if (beginShootTime == 0.0f)
                            {
                                beginShootTime = Time.time;
                            }

                            //控制射击迪雷
                            if (Time.time - beginShootTime >= shootTimeInterval)
                            {
                                beginShootTime = Time.time;

                                ZombieModeManager.crystalBlood -= attackforce * ZombieModeManager.crystalDefense;
                            }
                        }
                    }


                }
                break;
        }
    }

    /// <summary>
    /// 动画实施函数
    /// </summary>
    private void DoPlay()
    {

        // Adding an enum to a string yields the member name, so animation names must match the
        // sub-state members. With int bounds Random.Range excludes the upper one: Range(1, 3)
        // gives 1 or 2, and Range(1, 4) gives 1 to 3.
        switch (zState)
        {
            case ZState.FindingEggObj:
                if (this.zFindingEggObj == FINDINGEGGOBJZ.None)
                    this.zFindingEggObj = (FINDINGEGGOBJZ)(UnityEngine.Random.Range(1, 3));
                PlayAnim(string.Empty + this.zFindingEggObj);
                break;
            case ZState.FightingEggObj:
                if (zFighting == FIGHTINGZ.None)
                {
                    if (zSkill == SKILLZ.skill)
                    {
                        zFighting = (FIGHTINGZ)(UnityEngine.Random.Range(1, 4));
                    }
                    else
                    {
                        zFighting = FIGHTINGZ.shoot1;
                    }
                }
                PlayAnim(string.Empty + this.zFighting);
                break;
            case ZState.Idle:
                if (zIdle == IDLEZ.None)
                {
                    zIdle = (IDLEZ)Random.Range(1, 3);
                }
                PlayAnim(string.Empty + zIdle);
                break;
            case ZState.FindingDestroyObj:
                if (this.zFindingDestroyObj == FINDINGDESTROYOBJZ.None)
                {
                    zFindingDestroyObj = (FINDINGDESTROYOBJZ)Random.Range(1, 3);
                }

                PlayAnim(string.Empty + zFindingDestroyObj);
                break;
            case ZState.Fighting:
                if (zFighting == FIGHTINGZ.None)
                {
                    if (zSkill == SKILLZ.skill)
                    {
                        zFighting = (FIGHTINGZ)Random.Range(1, 4);
                    }
                    else
                    {
                        zFighting = FIGHTINGZ.shoot1;
                    }
                }
                PlayAnim(string.Empty + zFighting);
                break;
            case ZState.FightingDestroyObj:
                if (zFighting == FIGHTINGZ.None)
                {
                    if (zSkill == SKILLZ.skill)
                    {
                        zFighting = (FIGHTINGZ)Random.Range(1, 4);
                    }
                    else
                    {
                        zFighting = FIGHTINGZ.shoot1;
                    }
                }
                PlayAnim(string.Empty + zFighting);
                break;
            // The death pick happens only while zDie is 0, so the death animation and sound start
            // once and are not replayed.
            case ZState.Die:
                if ((int)zDie == 0)
                {
                    zDie = (DIEZ)Random.Range(1, 3);
                    PlayAnim(string.Empty + zDie);
                }
                break;
            case ZState.ReadyFight:
                if (zReadyFight == READYFIGHTZ.None)
                {
                    zReadyFight = (READYFIGHTZ)Random.Range(1, 3);
                }
                PlayAnim(string.Empty + zReadyFight);
                break;
            case ZState.Hide:
                if (zHide == HIDEZ.None)
                {
                    zHide = (HIDEZ)Random.Range(1, 3);
                }
                PlayAnim(string.Empty + zHide);
                break;
            case ZState.FindingPlayer:
                if (zFindingPlayer == FINDINGPLAYERZ.None)
                {
                    // A new search also rerolls zSkill, so an enemy may switch between ranged and
                    // near attack each time a search restarts.
                    zSkill = (SKILLZ)(Random.Range(1, 3));
                    zFindingPlayer = (FINDINGPLAYERZ)Random.Range(1, 3);
                }
                PlayAnim(string.Empty + zFindingPlayer);
                break;
            case ZState.RandomWalk:
                if (zRandomWalk == RANDOMWALKZ.None)
                {
                    zRandomWalk = (RANDOMWALKZ)Random.Range(1, 3);
                }
                PlayAnim(string.Empty + zRandomWalk);
                break;
        }
    }

    /// <summary>
    /// DoPlay calls this every frame in every state except Die, so the sound call runs at that rate
    /// too.
    /// </summary>
    private void PlayAnim(string name)
    {
        if (zState == ZState.Die)
        {
            this.zbSound.ZombieDieSound();
        }
        else
        {
            this.zbSound.ZombieSound();
        }
        this.zombieAnim.playAnimByName(name);
    }

    /// <summary>
    /// Damages the player through SendMessage at most once per shootTimeInterval. beginShootTime is
    /// shared with the egg and destroy attacks, so after a change of target a shot may come before
    /// a full interval has passed.
    /// </summary>
    private void ShootGun()
    {
        if (beginShootTime == 0.0f)
        {
            beginShootTime = Time.time;
        }

        //控制射击迪雷
        if (Time.time - beginShootTime >= shootTimeInterval)
        {
            if (playerObjForZombie)
            {
                playerObjForZombie.SendMessage("ApplyDamage", attackforce, SendMessageOptions.DontRequireReceiver);
            }

            beginShootTime = Time.time;
            if (this.zSkill == SKILLZ.skill)
            {
                Instantiate(this.skillEffect, skillpos.position, skillpos.rotation);
            }
        }
    }

    /// <summary>
    /// Each frame this turns the enemy toward the target by Slerp with factor deltaTime × 5. It
    /// returns true while the yaw still changes by more than 0.1°, which callers read as not ready
    /// to shoot, but even while turning it returns false once every 0.8 s. At 60 fps the factor is
    /// about 0.083, so each frame covers roughly 8% of the remaining angle.
    /// </summary>
    private bool TowardPlayer(Transform towardTo)
    {

        Quaternion targetRotation = Quaternion.LookRotation(towardTo.position - transform.position, Vector3.up);

        Vector3 angle = transform.rotation.eulerAngles;

        //新的朝向与原来朝向之间差值
        transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * 5.0f);
        // eulerAngles run from 0 to 360, so a turn across 0° shows up as a large difference and
        // also counts as turning.
        angle = angle - transform.rotation.eulerAngles;
        if (Mathf.Abs(angle.y) > 0.1f)
        {
            if (Time.time - intervalShootingTime > 0.8f)
            {
                intervalShootingTime = Time.time;
                return false;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Checks only line of sight, from headobj to the target, with layerMask as the blocker. When
    /// sight is blocked it switches to RandomWalk with a fresh sub-state.
    /// </summary>
    private bool FindDestroyPos3(Transform target)
    {
        Vector3 endPostion = target.position;

        RaycastHit hit;

        //视线射线检测
        bool isBlocked = Physics.Linecast(headobj.position, endPostion, out hit, layerMask);

        if (!isBlocked)
        {
            return true;
        }

        zState = ZState.RandomWalk;
        zRandomWalk = RANDOMWALKZ.None;
        return false;
    }

    /// <summary>
    /// Both failure paths leave the same result: FindingDestroyObj with the sub-state at None.
    /// </summary>
    private bool FindDestroyPos2(Transform target)
    {
        Vector3 endPostion = target.position;

        RaycastHit hit;

        bool isBlocked = Physics.Linecast(headobj.position, endPostion, out hit, layerMask);

        if (!isBlocked)
        {
            // The player object must exist, but the distance checked is the one to the target.
            if (playerObjForZombie && (Distance2Pos(transform.position, target.position)) <= strikingDistance)
            {
                return true;
            }

            zState = ZState.FindingDestroyObj;
            zFindingDestroyObj = FINDINGDESTROYOBJZ.None;
            return false;
        }

        zState = ZState.FindingDestroyObj;
        zFindingDestroyObj = FINDINGDESTROYOBJZ.None;
        return false;
    }

    /// <summary>
    /// Unlike the other checks, this changes no state on failure. It stops the agent on success so
    /// the fight starts in place.
    /// </summary>
    private bool FindDestroyPos(Transform target)
    {
        Vector3 endPostion = target.position;
        RaycastHit hit;

        bool isBlocked = Physics.Linecast(headobj.position, endPostion, out hit, layerMask);

        if (isBlocked)
        {
            return false;
        }

        if (zSkill == SKILLZ.skill)
        {
            man.Stop();
            return true;
        }

        if ((Distance2Pos(transform.position, target.position)) < strikingDistance)
        {
            man.Stop();
            return true;
        }

        return false;
    }

    /// <summary>
    /// When sight is lost it starts a search and decides its kind. Off map 3, searches chase the
    /// player directly. On map 3, a roll of 1–99 at or below terroristsIntelligent + 50 does the
    /// same; a higher roll tries the route point first. With terroristsIntelligent at 20, rolls
    /// 1–70 chase directly, which is 70 of 99.
    /// </summary>
    private bool FindPlayer3(Transform target)
    {
        Vector3 endPostion = target.position;
        RaycastHit hit;

        bool isBlocked = Physics.Linecast(headobj.position, endPostion, out hit, layerMask);

        if (!isBlocked) return true;
        zState = ZState.FindingPlayer;
        zFindingPlayer = FINDINGPLAYERZ.None;

        if (GameData.curMap != 3)
        {
            bUseMoveTarget = false;
        }
        else
        {

            int roll = Random.Range(1, 100);
            if (roll <= GameData.terroristsIntelligent + 50.0f)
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

    /// <summary>
    /// Uses the same fallback as FindPlayer3, reached both when sight is blocked and when the
    /// player is beyond strike range.
    /// </summary>
    private bool FindPlayer2(Transform target)
    {
        Vector3 endPostion = target.position;
        RaycastHit hit;

        bool isBlocked = Physics.Linecast(headobj.position, endPostion, out hit, layerMask);

        if (!isBlocked)
        {
            if ((playerObjForZombie) && (Distance2Pos(transform.position, playerObjForZombie.transform.position) < strikingDistance))
            {
                return true;
            }

            zState = ZState.FindingPlayer;
            zFindingPlayer = FINDINGPLAYERZ.None;
            if (GameData.curMap != 3)
            {
                bUseMoveTarget = false;
            }
            else
            {
                int roll = Random.Range(1, 100);
                if (roll <= GameData.terroristsIntelligent + 50.0f)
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

        zState = ZState.FindingPlayer;
        zFindingPlayer = FINDINGPLAYERZ.None;

        if (GameData.curMap != 3)
        {
            bUseMoveTarget = false;
        }
        else
        {

            int roll = Random.Range(1, 100);
            if (roll <= GameData.terroristsIntelligent + 50.0f)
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

    /// <summary>
    /// For ranged enemies, clear sight is enough at any distance. Near-range enemies must also be
    /// within strike range and are stopped there. Changes no state.
    /// </summary>
    private bool FindPlayer()
    {
        Vector3 endPostion = towardPlayer.position;
        RaycastHit hit;

        bool isBlocked = Physics.Linecast(headobj.position, endPostion, out hit, layerMask);

        if (isBlocked) return false;

        if (zSkill == SKILLZ.skill)
        {
            return true;
        }
        else
        {
            if ((playerObjForZombie) && (Distance2Pos(transform.position, playerObjForZombie.transform.position) < strikingDistance))
            {
                man.Stop();
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Combines sight with facing, at any distance: the aim point must be unblocked and have a
    /// positive dot product with forward.
    /// </summary>
    public bool bSeePlayer()
    {
        Vector3 endPostion = towardPlayer.position;

        RaycastHit hit;

        bool isBlocked = Physics.Linecast(headobj.position, endPostion, out hit, layerMask);

        if (isBlocked) return false;

        Vector3 forward = transform.TransformDirection(Vector3.forward);
        Vector3 direction = towardPlayer.position - transform.position;

        if (Vector3.Dot(forward, direction) > 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Any hit on a living enemy marks it as hit. Unless it is already fighting, the hit pulls it
    /// into Fighting with a freshly rolled zSkill. The hit is then passed to Killed.
    /// </summary>
    public void ApplyDamage(bool bHitHead)
    {
        if (zState != ZState.Die)
        {
            bHited = true;
            if (zState != ZState.Fighting)
            {
                // A search already holds the fighting slot.
                if (zState != ZState.FindingPlayer) ZombieModeManager.hasFightingPlayerCount ++;
                zState = ZState.Fighting;
                zFighting = FIGHTINGZ.None;
                zSkill = (SKILLZ)Random.Range(1, 3);
            }
            Killed(bHitHead);
        }

    }

    /// <summary>
    /// Health starts at 100 and each hit removes the selected gun's power times defense, 10% more
    /// for a headshot. With power 50 and defense 0.6, a body hit costs 30 and a headshot 33.
    /// </summary>
    public void Killed(bool bHitHead)
    {
        if (bHitHead)
        {
            zBlood = zBlood - 1.1f*GameData.gunsAttackPower[GameData.curSelectedGun] * defense;
        }
        else
        {
            zBlood = zBlood - GameData.gunsAttackPower[GameData.curSelectedGun] * defense;
        }

        if (zBlood > 0f)
        {
            // Remaining health is broadcast as a fraction of 100, so 70 becomes 0.7.
            Messenger<float>.Broadcast("showEnemyBlood", 0.01f * zBlood);
        }
        else
        {
            ZombieModeManager.killedCount ++;

            zBlood = 0f;

            if (bHitHead)
            {
                // Headshot kill bonus: 26 coins become (int)31.2 = 31.
                rewardCoins = (int)(1.2f * rewardCoins);
                Messenger.Broadcast("ShowHeadShot");

                ZombieModeManager.headshots ++;
                Messenger.Broadcast("PlayNiceSound");
            }

            Messenger<float>.Broadcast("showEnemyBlood", 0f);
            // Retagging happens before the search below, which keeps this enemy out of the
            // ZombieTag count as long as the two tags differ.
            gameObject.tag = ZombieModeManager.ZombieDeathTag;
            man.Stop();
            // Only an enemy in the Fighting state gives back its place in hasFightingPlayerCount
            // here.
            if (zState == ZState.Fighting)
            {
                ZombieModeManager.hasFightingPlayerCount --;
            }
            zState = ZState.Die;
            ZombieModeManager.totalRewardCoins += rewardCoins;
            // Destroy removes the agent at the end of the frame. The Die state keeps DoAi from
            // steering it again.
            NavMeshAgent agent = GetComponent("NavMeshAgent") as NavMeshAgent;
            if (agent)
            {
                Destroy(agent);
            }

            GameObject[] aliveZombies = GameObject.FindGameObjectsWithTag(ZombieModeManager.ZombieTag);

            // When no tagged enemy remains, enough kills win the round; otherwise CreateZombieEx
            // is broadcast.
            if ((aliveZombies.Length == 0))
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
    }

    /// <summary>
    /// Measures distance on the ground plane. Both copies get y = 0 before measuring; the caller's
    /// vectors stay untouched because Vector3 is a struct. Example: (0, 5, 0) to (3, 0, 4) gives 5.
    /// </summary>
    private float Distance2Pos(Vector3 pos1, Vector3 pos2)
    {

        pos1.y = pos2.y = 0;

        return Vector3.Distance(pos1, pos2);

    }

    
}
