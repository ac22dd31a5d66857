/*
 * Drives one boss enemy as a per-frame state machine: Update first lets DoPlay choose and play an
 * animation variant for the current state, then DoAi claims a state slot from counters shared with
 * GangsterCS and runs that state's behaviour, which moves a NavMeshAgent, checks line of sight and
 * shoots the player. The enum fields hold the chosen variant per state, with zero meaning none
 * chosen, so resetting one forces a new random pick on the next DoPlay. Hits arrive through
 * ApplyDamage, which forces Fighting and passes to Killed, where health, coin rewards, slot
 * release and the end-of-wave check are handled. Player, aim point and map points are kept in
 * static fields shared by every instance.
 */
using UnityEngine;

public class BossForMixedMode : MonoBehaviour
{
    /// <summary>
    /// Shared by all bosses. A target counts as reached, and the player as within melee reach,
    /// inside 2.1 world units; the two speeds are written into the agent by the run and walk
    /// variants.
    /// </summary>
    static float strikingDistance = 2.1f, reachTargetDistance = 2.1f, runSpeed = 3.5f, walkSpeed = 1.7f;
    CharacterController cc;
    /// <summary>
    /// zBlood is health on a 0 to 100 scale, which is why Killed reports 0.01 * zBlood as a
    /// fraction; defense is a damage multiplier that Start overwrites from the difficulty value.
    /// </summary>
    private float zBlood = 100.0f, defense = 1.0f;
    /// <summary>
    /// Current behaviour state. Each per-state enum below stays zero until DoPlay picks variant 1
    /// or 2 (Random.Range with ints excludes the upper bound), and code sets it back to zero or
    /// None to request a fresh pick.
    /// </summary>
    public BState zState;
    public IDLEB zIdle;
    public FIGHTINGB zFighting;
    DIEB zDie;
    public FINDINGPLAYERB zFindingPlayer;
    public READYFIGHTB zReadyFight;
    public HIDEB zHide;
    public RANDOMWALKB zRandomWalk;
    public FINDINGDESTROYOBJB zFindingDestroyObj;
    public SKILLB zSkill;
    UnityEngine.NavMeshAgent man;
    /// <summary>
    /// moveTarget steers the player search, hideTarget the walk to cover and randomWalkTarget the
    /// wandering; each is cleared so that a later frame chooses a new point.
    /// </summary>
    private Transform moveTarget, hideTarget, randomWalkTarget;
    private int rewardCoins = 0;//奖励金币
    /// <summary>
    /// Static so the name lookup in Update is done once for all bosses; it is repeated only when
    /// the cached object is gone.
    /// </summary>
    static GameObject playerObjForZombie;
    private float attackforce = 3.0f;
    private float hitPlayRandom = 0.5f;
    /// <summary>
    /// A starTime of zero means no state timer is running; DoFindingPlayerAi and DoFightingAi both
    /// start it and each picks its own TIMELONG.
    /// </summary>
    float starTime = 0.0f;
    /// <summary>
    /// Zero until the first ShootGun call, afterwards the time of the last shot.
    /// </summary>
    float beginShootTime = 0.0f;
    private float TIMELONG = 10.5f;
    private float DoPlayTime = 0.0f; //动作播放时间
    private float DoNavTime = 0.0f; //寻路时间
    /// <summary>
    /// Eye point from which every line-of-sight Linecast starts.
    /// </summary>
    public Transform headobj = null;
    private float shootTimeInterval = 1.0f;
    /// <summary>
    /// Last time TowardPlayer let a shot through while the boss was still turning.
    /// </summary>
    private float intervalShootingTime = 0.0f;
    GameObject destroyPos = null;
    /// <summary>
    /// Aim point for sight tests and turning, found by the name towardto and shared by all
    /// instances.
    /// </summary>
    static Transform towardPlayer;
    private bool bHited = false;
    /// <summary>
    /// When false, the player search heads straight at the player instead of at moveTarget;
    /// FindPlayer2 and FindPlayer3 set it when a fight is lost.
    /// </summary>
    private bool bUseMoveTarget = true; //是否使用移动目标
    /// <summary>
    /// Static so one tag search serves every boss on the map.
    /// </summary>
    static GameObject[] gangsterPoints;
    static GameObject[] hidePoints;
    /// <summary>
    /// Layers that block sight in every Linecast here; anything on them between head and target
    /// counts as cover.
    /// </summary>
    public LayerMask layerMask;
    private string prePlayAnimName = string.Empty;
    ZBSound zbSound;
    ZombieAnim zombieAnim;

    int findingPlayerCount = 0;// 正在寻找玩家情况下，找了几次。

    // Use this for initialization
    void Start()
    {
        cc = GetComponent<CharacterController>();

        // The points are looked up again when they were destroyed or belong to another map.
        if (GameData.PointsStale(gangsterPoints, "GangstersPoint"))
        {
            gangsterPoints = GameObject.FindGameObjectsWithTag("GangstersPoint" + GameData.curMap);
        }
        if (GameData.PointsStale(hidePoints, "GangstersHidePoint"))
        {
            hidePoints = GameObject.FindGameObjectsWithTag("GangstersHidePoint" + GameData.curMap);
        }
        if (destroyPos == null)
            destroyPos = GameObject.FindGameObjectWithTag("DestroyObjPos" + GameData.curMap);
        man = GetComponent<UnityEngine.NavMeshAgent>();
        // Difficulty is truncated to an int before scaling. Example with 5: defense is about 0.3 -
        // 0.05 = 0.25, attack = 3 * (0.75 + 4) = 14.25, and the reward is about 16 / 0.25 = 64
        // coins. Defense bottoms out at 0.2 from 10 upward, so rewards level off near 80, and
        // attack reaches the 45 cap from difficulty 74 upward.
        int intelligent = (int)GameData.terroristsIntelligent;
        float defenseValue = 0.3f - (intelligent * 0.01f);
        if (defenseValue < 0.2f) defenseValue = 0.2f;
        defense = defenseValue;

        attackforce = 3.0f * (intelligent * 0.15f + 4.0f);
        if (attackforce > 45) attackforce = 45.0f;

        // Rises 0.005 per difficulty point up to 0.8, then a value is drawn between 0.45 and that
        // bound.
        hitPlayRandom = 0.3f + intelligent * 0.005f;
        if (hitPlayRandom > 0.8f) hitPlayRandom = 0.8f;
        hitPlayRandom = Random.Range(0.45f, hitPlayRandom);
        rewardCoins = (int)(16 / defense);
        // Starting skill is 1 or 2 at random; a new player search and ApplyDamage roll it again.
        zSkill = (SKILLB)Random.Range(1, 3);

        zbSound = GetComponent<ZBSound>();
        zombieAnim=GetComponent<ZombieAnim>();
    }
    /// <summary>
    /// 执行播放的动作
    /// </summary>
    private void DoPlay()
    {
        // Called every frame before DoAi. Each case fills its variant only while it is zero and
        // then passes the enum's name as the clip name, so the same clip is requested every frame
        // until something resets the variant. Fighting and FightingDestroyObj share zFighting, and
        // the skill form always uses shoot3.
        switch (zState)
        {
            case BState.Idle:
                if (zIdle == 0)
                    zIdle = (IDLEB)Random.Range(1, 3);
                PlayAnim("" + zIdle);
                break;
            case BState.FindingDestroyObj:
                if (zFindingDestroyObj == 0)
                    zFindingDestroyObj = (FINDINGDESTROYOBJB)Random.Range(1, 3);
                PlayAnim("" + zFindingDestroyObj);
                break;
            case BState.Fighting:
                if (zFighting == 0)
                {
                    if (zSkill == SKILLB.skill)
                        zFighting = FIGHTINGB.shoot3;
                    else
                        zFighting = (FIGHTINGB)Random.Range(1, 3);
                }
                PlayAnim("" + zFighting);
                break;
            case BState.FightingDestroyObj:
                if (zFighting == 0)
                {
                    if (zSkill == SKILLB.skill)
                        zFighting = FIGHTINGB.shoot3;
                    else
                        zFighting = (FIGHTINGB)Random.Range(1, 3);
                }
                PlayAnim("" + zFighting);
                break;
            case BState.Die:
                // Die sets its variant once and plays only then, so the death clip and death sound
                // are requested a single time.
                if (zDie == 0)
                {
                    zDie = DIEB.death1;
                    PlayAnim("" + zDie);
                }
                break;
            case BState.ReadyFight:
                if (zReadyFight == 0)
                    zReadyFight = (READYFIGHTB)Random.Range(1, 3);
                PlayAnim("" + zReadyFight);
                break;
            case BState.Hide:
                if (zHide == 0)
                    zHide = (HIDEB)Random.Range(1, 3);
                PlayAnim("" + zHide);
                break;
            case BState.FindingPlayer:
                // Starting a new search also rerolls the skill, so whether the next fight is
                // ranged or close is decided each time the search gait is chosen.
                if (zFindingPlayer == 0)
                {
                    zSkill = (SKILLB)Random.Range(1, 3);
                    zFindingPlayer = (FINDINGPLAYERB)Random.Range(1, 3);
                }
                PlayAnim("" + zFindingPlayer);
                break;
            case BState.RandomWalk:
                if (zRandomWalk == 0)
                    zRandomWalk = (RANDOMWALKB)Random.Range(1, 3);
                PlayAnim("" + zRandomWalk);
                break;
        }

    }
    /// <summary>
    /// Sound depends on state: the death sound for Die, the ordinary sound for every state except
    /// the two fighting ones, and none while fighting. DoPlay calls this each frame, so the sound
    /// request repeats as often.
    /// </summary>
    void PlayAnim(string name)
    {
        if ((zState == BState.Die))
        {
            zbSound.ZombieDieSound();
        }
        else if ((zState != BState.Fighting) && (zState != BState.FightingDestroyObj))
        {
            zbSound.ZombieSound();
        }
        zombieAnim.playAnimByName(name);
    }
    // Update is called once per frame
    void Update()
    {
        // A pause freezes both animation choice and AI for the frame.
        if (GameData.gameState == GameState.GAMEPAUSE) return;

        // Later steps in the frame use both objects, so they are found here first.
        if (!playerObjForZombie)
            playerObjForZombie = GameObject.Find("_Player");
        if (!towardPlayer)
            towardPlayer = GameObject.Find("towardto").transform;


        // bHited latches: once set by a close approach or a hit it is never cleared, so this check
        // can force Fighting only once.
        if (bHited == false)
        {
            if (Vector3.Distance(transform.position, playerObjForZombie.transform.position) < strikingDistance)
            {//attack from near
                bHited = true;
                // This counter is shared with GangsterCS and is decremented only on death while in
                // Fighting, so a boss that fights or searches already holds its slot; a hiding or
                // walking one moves its slot over.
                if (zState == BState.Hide || zState == BState.ReadyFight) GangsterCS.hasHideGCount--;
                if (zState == BState.RandomWalk) GangsterCS.hasRandomWalkGCount--;
                if (zState != BState.Fighting && zState != BState.FindingPlayer) GangsterCS.hasFightingGCount++;
                zState = BState.Fighting;
                // Clearing zFighting lets DoPlay pick a close-range clip in this same frame, since
                // DoPlay runs next.
                zFighting = 0;
                zSkill = SKILLB.shootnear;
            }
        }
        DoPlay();
        DoAi();
    }
    void DoAi()
    {
        // Picks a search point with even odds from the gangster or hide points; a destroyed point
        // leaves moveTarget unset and another pick follows next frame.
        if (!moveTarget)
        {
            GameObject targetPoint;
            if (Random.value > 0.5f)
            {
                targetPoint = gangsterPoints[Random.Range(0, gangsterPoints.Length)];
            }
            else
            {
                targetPoint = hidePoints[Random.Range(0, hidePoints.Length)];
            }
            if (targetPoint)
                moveTarget = targetPoint.transform;
        }

        // Slot claims run in fixed priority: fighting first, then random walk, then hide, and only
        // an Idle boss can take the last two. Example: with both of two fighting slots taken and
        // one walk slot free, an Idle boss starts wandering; once walk and hide are full too it
        // stays Idle until DoIdleAi sees the player.
        if (GangsterCS.hasFightingGCount < GangsterCS.fightingGCount
            && (zState == BState.Idle || zState == BState.ReadyFight))
        {
            if (zState == BState.ReadyFight) GangsterCS.hasHideGCount--;
            zState = BState.Fighting;
            GangsterCS.hasFightingGCount++;
        }
        else if (GangsterCS.hasRandomWalkGCount < GangsterCS.randomWalkGCount
            && zState == BState.Idle)
        {
            zState = BState.RandomWalk;
            GangsterCS.hasRandomWalkGCount++;
        }
        else if (GangsterCS.hasHideGCount < GangsterCS.hideGCount && zState == BState.Idle)
        {
            zState = BState.Hide;
            GangsterCS.hasHideGCount++;
        }
        // Die has no branch, so a dead boss does nothing further here.
        switch (zState)
        {
            case BState.Idle:
                DoIdleAi();
                break;
            case BState.Fighting:
                DoFightingAi();
                break;
            case BState.FightingDestroyObj:
                DoFightingDestroyAi();
                break;
            case BState.Hide:
                DoHideAi();
                break;
            case BState.ReadyFight:
                DoReadyFightAi();
                break;
            case BState.FindingPlayer:
                DoFindingPlayerAi();
                break;
            case BState.FindingDestroyObj:
                DoFindingDestroyObjAi();
                break;
            case BState.RandomWalk:
                DoRandowWalkAi();
                break;
        }
    }
    /// <summary>
    /// Sight needs a clear line from head to aim point and the aim point in the front half-space
    /// (positive dot product, within 90 degrees of facing); a player behind an idle boss is
    /// ignored.
    /// </summary>
    private void DoIdleAi()
    {
        RaycastHit hit;
        if (!Physics.Linecast(headobj.position, towardPlayer.position, out hit, layerMask))
        {
            Vector3 forward = transform.TransformDirection(Vector3.forward);
            Vector3 toOther = towardPlayer.position - transform.position;
            if (Vector3.Dot(forward, toOther) > 0)
            {
                zState = BState.Fighting;
                GangsterCS.hasFightingGCount++;
            }
        }
    }

    /// <summary>
    /// Both gaits steer to the destroy position and differ only in speed. While the variant is None
    /// neither case matches, so the boss waits a frame for DoPlay to choose it. Arriving switches
    /// to FightingDestroyObj with zFighting cleared so a fighting clip is chosen.
    /// </summary>
    private void DoFindingDestroyObjAi()
    {
        switch (zFindingDestroyObj)
        {
            case FINDINGDESTROYOBJB.run:
                man.speed = runSpeed;
                man.SetDestination(destroyPos.transform.position);
                if (FindDestroyPos(destroyPos.transform))
                {
                    zState = BState.FightingDestroyObj;
                    zFighting = FIGHTINGB.None;
                    findingPlayerCount = 0;
                }
                break;
            case FINDINGDESTROYOBJB.walk:
                man.speed = walkSpeed;
                man.SetDestination(destroyPos.transform.position);
                if (FindDestroyPos(destroyPos.transform))
                {
                    zState = BState.FightingDestroyObj;
                    zFighting = FIGHTINGB.None;
                    findingPlayerCount = 0;
                }
                break;
        }
    }
    /// <summary>
    /// Searches in timed rounds of 3 to 10 seconds. At the end of a round the search point and
    /// timer are cleared, the round count rises and the gait resets, so DoPlay rerolls gait and
    /// skill and DoAi picks a new point next frame.
    /// </summary>
    private void DoFindingPlayerAi()
    {
        if (!playerObjForZombie)
            playerObjForZombie = GameObject.Find("_Player");

        // The timer fields are shared with DoFightingAi, so a running timer carries over when the
        // state changes.
        if (starTime == 0.0f)
        {
            starTime = Time.time;
            TIMELONG = Random.Range(3.0f, 10.0f);
        }
        if (Time.time - starTime >= TIMELONG)
        {
            moveTarget = null;
            starTime = 0.0f;
            findingPlayerCount++;
            zFindingPlayer = FINDINGPLAYERB.None;
        }

        switch (zFindingPlayer)
        {
            case FINDINGPLAYERB.run:
                // Running searches head for moveTarget during rounds 0, 1 and 2, walking ones
                // during rounds 0 and 1, then go straight for the player; with bUseMoveTarget
                // false they chase the player from the start.
                if (bUseMoveTarget && findingPlayerCount < 3)
                {
                    if (moveTarget)
                    { man.SetDestination(moveTarget.position); }
                }
                else
                {
                    if (playerObjForZombie)
                        man.SetDestination(playerObjForZombie.transform.position);
                }
                man.speed = runSpeed;
                // FindPlayer decides the switch back to Fighting; the round count restarts for the
                // next search.
                if (FindPlayer())
                {
                    zState = BState.Fighting;
                    zFighting = FIGHTINGB.None;
                    findingPlayerCount = 0;
                }
                break;
            case FINDINGPLAYERB.walk:
                if (bUseMoveTarget && findingPlayerCount < 2)
                {
                    if (moveTarget)
                    { man.SetDestination(moveTarget.position); }
                }
                else
                {
                    if (playerObjForZombie)
                        man.SetDestination(playerObjForZombie.transform.position);
                }
                man.speed = walkSpeed;
                if (FindPlayer())
                {
                    zState = BState.Fighting;
                    zFighting = FIGHTINGB.None;
                    findingPlayerCount = 0;
                }
                break;
        }
    }
    /// <summary>
    /// Walks to a random hide point. Arrival within 2.1 units switches to ReadyFight, which keeps
    /// the hide slot; the sight test runs afterwards in the same frame, so seeing the player wins
    /// over arriving.
    /// </summary>
    private void DoHideAi()
    {
        if (!hideTarget)
        {
            hideTarget = hidePoints[Random.Range(0, hidePoints.Length)].transform;
        }

        man.SetDestination(hideTarget.position);
        if (zHide == HIDEB.run)
        {
            man.speed = runSpeed;
        }
        else
        {
            man.speed = walkSpeed;
        }

        if (Vector3.Distance(transform.position, man.destination) < reachTargetDistance)
        {
            zState = BState.ReadyFight;
            hideTarget = null;
        }
        if (bSeePlayer())
        {
            zState = BState.Fighting;
            GangsterCS.hasFightingGCount++;
            GangsterCS.hasHideGCount--;
        }
    }
    /// <summary>
    /// Wanders between random gangster and hide points without end: arriving clears the target and
    /// the next frame picks another, until the player comes into sight.
    /// </summary>
    private void DoRandowWalkAi()
    {
        if (!randomWalkTarget)
        {
            GameObject targetPoint;
            if (Random.value > 0.5f)
            {
                targetPoint = gangsterPoints[Random.Range(0, gangsterPoints.Length)];
            }
            else
            {
                targetPoint = hidePoints[Random.Range(0, hidePoints.Length)];
            }
            randomWalkTarget = targetPoint.transform;
        }
        man.SetDestination(randomWalkTarget.position);
        if (zRandomWalk == RANDOMWALKB.run)
        {
            man.speed = runSpeed;
        }
        else
        {
            man.speed = walkSpeed;
        }
        if (Vector3.Distance(transform.position, man.destination) < reachTargetDistance)
        {
            randomWalkTarget = null;
        }
        if (bSeePlayer())
        {
            zState = BState.Fighting;
            GangsterCS.hasFightingGCount++;
            // Leaving random walk frees a walk slot; leaving Hide or ReadyFight frees a hide slot,
            // which ReadyFight keeps from Hide.
            GangsterCS.hasRandomWalkGCount--;
        }
    }

    /// <summary>
    /// Holds position at the hide point and waits for sight of the player; the agent is stopped
    /// every frame.
    /// </summary>
    private void DoReadyFightAi()
    {
        man.Stop();
        if (bSeePlayer())
        {
            zState = BState.Fighting;
            GangsterCS.hasFightingGCount++;
            GangsterCS.hasHideGCount--;
        }
    }
    /// <summary>
    /// Stands still and fights. Every 5.5 to 10.5 seconds zFighting is cleared so DoPlay picks a
    /// new fighting clip. The skill form shoots from any distance while sight holds; the near form
    /// needs sight and the player within 2.1 units. Each failed check moves the boss to
    /// FindingPlayer. A shot is attempted only when TowardPlayer reports false.
    /// </summary>
    private void DoFightingAi()
    {
        man.Stop();
        if (starTime == 0.0f)
        {
            starTime = Time.time;
            TIMELONG = Random.Range(5.5f, 10.5f);
        }
        if (Time.time - starTime >= TIMELONG)
        {
            zFighting = FIGHTINGB.None;
            starTime = 0.0f;
        }
        if (zSkill == SKILLB.skill)
        {
            // Once the player is within reach, the boss drops to the near-shot skill, still in
            // the fighting slot it holds.
            if (Vector3.Distance(transform.position, playerObjForZombie.transform.position) < strikingDistance)
            {
                zFighting = FIGHTINGB.None;
                zSkill = SKILLB.shootnear;
            }
            else
            {
                if (FindPlayer3(towardPlayer))
                {
                    if (!TowardPlayer(towardPlayer))
                    {
                        ShootGun();
                    }
                }
            }
        }
        else
        {
            if (FindPlayer2(towardPlayer))
            {
                if (!TowardPlayer(towardPlayer))
                {
                    ShootGun();
                }
            }
        }
    }
    /// <summary>
    /// Keeps the FightingDestroyObj state while the destroy position stays valid: FindDestroyPos3
    /// for the skill form needs only sight, FindDestroyPos2 also needs the boss within 2.1 units; a
    /// failed check sends the boss back to FindingDestroyObj. TowardPlayer keeps turning the boss
    /// toward the position.
    /// </summary>
    private void DoFightingDestroyAi()
    {
        if (zSkill == SKILLB.skill)
        {
            if (FindDestroyPos3(destroyPos.transform))
            {
                if (!TowardPlayer(destroyPos.transform))
                {
                }
            }
        }
        else
        {
            if (FindDestroyPos2(destroyPos.transform))
            {
                if (!TowardPlayer(destroyPos.transform))
                {
                }
            }
        }
    }
    /// <summary>
    /// Deals attackforce through an ApplyDamage message at most once per second. The first call
    /// only starts the clock; example: first call at 5.0 s, hits at 6.0, 7.0 and so on while calls
    /// continue. The clock is not cleared between bursts, so a call after a longer gap fires at
    /// once.
    /// </summary>
    void ShootGun()
    {
        if (beginShootTime == 0.0f)
        {
            beginShootTime = Time.time;
        }
        if (Time.time - beginShootTime >= shootTimeInterval)
        {
            if (playerObjForZombie)
                playerObjForZombie.SendMessage("ApplyDamage", attackforce, SendMessageOptions.DontRequireReceiver);
            beginShootTime = Time.time;
        }
    }
    /// <summary>
    /// Turns toward the target by slerping Time.deltaTime * 5 of the remaining rotation each frame
    /// (about 8 percent at 60 fps) and returns true while still turning, meaning hold fire. When
    /// the yaw changes by no more than 0.1 degree it returns false; while turning it also returns
    /// false once every 0.8 seconds, letting a shot through mid-turn.
    /// </summary>
    bool TowardPlayer(Transform towardTo)
    {
        var look = Quaternion.LookRotation(towardTo.position - transform.position, Vector3.up);
        Vector3 angle = transform.rotation.eulerAngles;

        transform.rotation = Quaternion.Slerp(transform.rotation, look, Time.deltaTime * 5.0f);
        angle -= transform.rotation.eulerAngles;
        if (Mathf.Abs(angle.y) > 0.1f)
        {
            if (Time.time - intervalShootingTime > 0.8f)
            {
                intervalShootingTime = Time.time;
                return false;
            }
            else
                return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Success needs only a clear line from head to target. On failure it changes state itself, to
    /// FindingDestroyObj with the gait cleared, so callers only act on true.
    /// </summary>
    bool FindDestroyPos3(Transform target)
    {
        Vector3 destroy = target.position;
        RaycastHit hit;
        if (!Physics.Linecast(headobj.position, destroy, out hit, layerMask))
        {
            return true;
        }
        zState = BState.FindingDestroyObj;
        zFindingDestroyObj = FINDINGDESTROYOBJB.None;
        return false;

    }
    /// <summary>
    /// Like FindDestroyPos3 but also needs the player object present and the boss within 2.1 units
    /// of the target; both kinds of failure switch to FindingDestroyObj.
    /// </summary>
    bool FindDestroyPos2(Transform target)
    {
        Vector3 destroy = target.position;
        RaycastHit hit;
        if (!Physics.Linecast(headobj.position, destroy, out hit, layerMask))
        {
            if (playerObjForZombie && (Vector3.Distance(transform.position, target.position) < strikingDistance))
            {
                return true;
            }
            zState = BState.FindingDestroyObj;
            zFindingDestroyObj = FINDINGDESTROYOBJB.None;
            return false;
        }
        zState = BState.FindingDestroyObj;
        zFindingDestroyObj = FINDINGDESTROYOBJB.None;
        return false;
    }
    /// <summary>
    /// Arrival test for the search state: blocked sight fails; the skill form succeeds at any
    /// distance, the near form only within 2.1 units, and success stops the agent. Unlike
    /// FindDestroyPos2 and FindDestroyPos3 it never changes state, leaving that to the caller.
    /// </summary>
    bool FindDestroyPos(Transform target)
    {
        Vector3 destroy = target.position;
        RaycastHit hit;
        if (Physics.Linecast(headobj.position, destroy, out hit, layerMask))
        {
            return false;
        }
        if (zSkill == SKILLB.skill)
        {
            man.Stop();
            return true;
        }
        else
        {
            if (Vector3.Distance(transform.position, target.position) < strikingDistance)
            {
                man.Stop();
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Ranged fight check: clear sight to the aim point is enough. When blocked it starts a search
    /// and decides its route.
    /// </summary>
    bool FindPlayer3(Transform target)
    {
        Vector3 position = target.position;
        RaycastHit hit;
        if (!Physics.Linecast(headobj.position, position, out hit, layerMask))
        {
            return true;
        }
        zState = BState.FindingPlayer;
        zFindingPlayer = FINDINGPLAYERB.None;
        // Off map 3 the search always chases the player directly. On map 3, a roll of 1 to 99 (the
        // int upper bound is excluded) at or below difficulty + 50 chases directly; example:
        // difficulty 20 gives 70 of 99 rolls, about 71 percent, and difficulty 49 or more always
        // does.
        if (GameData.curMap != 3)
        {
            bUseMoveTarget = false;
        }
        else
        {
            if (Random.Range(1, 100) <= GameData.terroristsIntelligent + 50)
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
    /// Close fight check: needs clear sight and the player within 2.1 units. Being visible but too
    /// far and being blocked both end the fight as in FindPlayer3, with the same map-dependent
    /// route choice.
    /// </summary>
    bool FindPlayer2(Transform target)
    {
        Vector3 position = target.position;
        RaycastHit hit;
        if (!Physics.Linecast(headobj.position, position, out hit, layerMask))
        {
            if (playerObjForZombie && (Vector3.Distance(transform.position, playerObjForZombie.transform.position) < strikingDistance))
            {
                return true;
            }
            zState = BState.FindingPlayer;
            zFindingPlayer = FINDINGPLAYERB.None;
            if (GameData.curMap != 3)
            {
                bUseMoveTarget = false;
            }
            else
            {
                if (Random.Range(1, 100) <= GameData.terroristsIntelligent + 50)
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
        zState = BState.FindingPlayer;
        zFindingPlayer = FINDINGPLAYERB.None;
        if (GameData.curMap != 3)
        {
            bUseMoveTarget = false;
        }
        else
        {
            if (Random.Range(1, 100) <= GameData.terroristsIntelligent + 50)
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
    /// Arrival test for the player search: sight is required; the skill form succeeds at any
    /// distance without stopping, the near form only within 2.1 units and then stops the agent.
    /// State changes are left to DoFindingPlayerAi.
    /// </summary>
    bool FindPlayer()
    {
        Vector3 position = towardPlayer.position;
        RaycastHit hit;
        if (Physics.Linecast(headobj.position, position, out hit, layerMask))
        {
            return false;
        }
        if (zSkill == SKILLB.skill)
        {
            return true;
        }
        else
        {
            if (playerObjForZombie && (Vector3.Distance(transform.position, playerObjForZombie.transform.position) < strikingDistance))
            {
                man.Stop();
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Same test as DoIdleAi: an unobstructed line to the aim point, and the aim point within 90
    /// degrees of the facing direction.
    /// </summary>
    public bool bSeePlayer()
    {
        Vector3 position = towardPlayer.position;
        RaycastHit hit;
        if (Physics.Linecast(headobj.position, position, out hit, layerMask))
        {
            return false;
        }
        Vector3 forward = transform.TransformDirection(Vector3.forward);
        Vector3 toOther = towardPlayer.position - transform.position;
        if (Vector3.Dot(forward, toOther) > 0)
        {
            return true;
        }
        return false;

    }
    /// <param name="bHitHead">If set to <c>true</c> b hit head.</param>
    public void ApplyDamage(bool bHitHead)
    {
        // Hits on a dead boss are ignored. Any other hit latches bHited, so the proximity switch
        // in Update never fires afterwards, and a boss outside Fighting is forced into it with a
        // fresh skill roll before damage is applied.
        if (zState != BState.Die)
        {
            bHited = true;
            if (zState!=BState.Fighting)
            {
                // A hit that forces Fighting moves the boss's slot to the fighting count, which
                // death in Fighting subtracts from; a search keeps the fighting slot it had.
                if (zState == BState.Hide || zState == BState.ReadyFight) GangsterCS.hasHideGCount--;
                if (zState == BState.RandomWalk) GangsterCS.hasRandomWalkGCount--;
                if (zState != BState.FindingPlayer) GangsterCS.hasFightingGCount++;
                zState = BState.Fighting;
                zFighting = FIGHTINGB.None;
                zSkill = (SKILLB)Random.Range(1, 3);
            }
            Killed(bHitHead);
        }
    }

    /// <summary>
    /// 被击
    /// </summary>
    public void Killed(bool bHitHead)
    {
        // Damage is the selected gun's power times defense, doubled for a headshot. Example: power
        // 40 at defense 0.25 takes 10 per body hit and 20 per headshot, so 10 or 5 hits empty the
        // 100 health.
        if (bHitHead == true)
        {
            zBlood -= 2 * GameData.gunsAttackPower[GameData.curSelectedGun] * defense;
        }
        else
        {
            zBlood -= GameData.gunsAttackPower[GameData.curSelectedGun] * defense;
        }
        if (zBlood > 0)
        {
            // While alive, the health bar gets a 0 to 1 fraction; 60 health gives 0.6.
            Messenger<float>.Broadcast("showEnemyBlood", 0.01f * zBlood);
        }
        else
        {
            ZombieModeManager.killedCount++;
            zBlood = 0.0f;
            if (bHitHead == true)
            {
                // A headshot kill scales the reward by 1.3 and truncates; 64 coins becomes 83.
                rewardCoins = (int)(1.3f * rewardCoins);
                Messenger<string>.Broadcast("showKillEnemyMsg", "Headshot! +" + rewardCoins + " coins");
                Messenger.Broadcast("PlayNiceSound");
            }
            else
            {
                Messenger<string>.Broadcast("showKillEnemyMsg", "+" + rewardCoins + " coins");
            }
            Messenger<float>.Broadcast("showEnemyBlood", 0.0f);
            Messenger.Broadcast("MoneyTakeSound");
            GameData.saveCoinCount(GameData.coinCount + rewardCoins);
            // Retagging before the alive search below keeps this boss out of that count.
            gameObject.tag = ZombieModeManager.ZombieDeathTag;
            man.Stop();
            GameData.gCountKilled_DefaultMode++;
            // Through ApplyDamage the state is always Fighting by now, so the fighting slot is
            // returned.
            if (zState == BState.Fighting)
            {
                GangsterCS.hasFightingGCount--;
            }
            zState = BState.Die;
            // The agent is removed; since Die has no branch in DoAi, nothing uses it afterwards.
            UnityEngine.NavMeshAgent agent = this.GetComponent("NavMeshAgent") as UnityEngine.NavMeshAgent;
            if (agent)
            {
                Destroy(agent);
            }
            GameObject[] aliveZombies = GameObject.FindGameObjectsWithTag(ZombieModeManager.ZombieTag);
            // With no tagged enemies left, the kill target decides between the win screen and a
            // request for more enemies.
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
                    Messenger.Broadcast("CreateZombieEx");
            }
        }
    }
    /// <summary>
    /// Horizontal distance: both y values are zeroed on the copies (Vector3 is a struct), so height
    /// differences are ignored and the caller's vectors are unchanged.
    /// </summary>
    private float Distance2Pos(Vector3 pos1, Vector3 pos2)
    {
        pos1.y = pos2.y = 0;
        return Vector3.Distance(pos1, pos2);
    }
}
