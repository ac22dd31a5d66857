/*
 * Drives a zombie-mode boss as a per-frame state machine. Update applies game-over and
 * first-contact overrides, DoPlay rolls a variant for the current state and plays its animation,
 * and DoAi moves the NavMeshAgent and switches states. The boss targets the player, a destroy
 * object whose hits drain ZombieModeManager.crystalBlood, and an egg that takes over the boss
 * while it exists. Sight checks cast a line from headobj against layerMask, and range checks
 * ignore height. Hits arrive through ApplyDamage, which forces a fight and hands off to Killed for
 * health, rewards and the win check.
 */
using UnityEngine;

public class BossForZombieMode : MonoBehaviour
{
    CharacterController cc;
    /// <summary>
    /// Static tuning shared by every boss. 2.1 is both the melee reach and the arrival radius for
    /// move targets, measured on the horizontal plane by Distance2Pos.
    /// </summary>
    static float strikingDistance = 2.1f;
    static float reachTargetDistance = 2.1f;
    /// <summary>
    /// Health out of 100. Killed subtracts gun power scaled by defense and reports zBlood/100 as
    /// the health bar fill.
    /// </summary>
    float zBlood = 100;
    /// <summary>
    /// Multiplier on incoming damage, so a smaller value means a tougher boss. Start overwrites it
    /// from the selected level.
    /// </summary>
    float defense = 1;
    float attackforce = 3;

    static float runSpeed = 5;
    static float walkSpeed = 2.8f;
    /// <summary>
    /// Range of the skill attack mode, compared with 2.1 for the near mode.
    /// </summary>
    static float skillDistance = 8;

    /// <summary>
    /// zState selects the behaviour branch. Each sub-state field below holds the variant for one
    /// state, and None means not chosen yet, so DoPlay rolls one.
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
    /// <summary>
    /// Attack mode. skill works from up to 8 units and shows skillEffect; shootnear needs 2.1.
    /// </summary>
    public SKILLB zSkill;
    public FINDINGEGGOBJB zFindingEggObj;

    NavMeshAgent man;
    Transform moveTarget;
    Transform hideTarget;
    Transform randomWalkTarget;

    /// <summary>
    /// Found by name on the first Update and shared by all bosses. It is used for distances and as
    /// the receiver of damage messages.
    /// </summary>
    static GameObject playerObjForZombie;
    /// <summary>
    /// Start of the current timed phase, with 0 meaning unset. DoFindingPlayerAi and DoFightingAi
    /// both use it, so a running timer carries over when one state hands to the other.
    /// </summary>
    float starTime;
    /// <summary>
    /// Start of the current attack interval, 0 until first used. ShootGun and DoFightingDestroyAi
    /// share it, so the clock keeps running across states.
    /// </summary>
    float beginShootTime;
    float DoPlayTime;
    float DoNavTime;

    public Transform headobj;
    /// <summary>
    /// Last time TowardPlayer let an attack through while the boss was still turning.
    /// </summary>
    float intervalShootingTime;
    string prePlayAnimName = string.Empty;
    int rewardCoins;
    GameObject destroyPos;
    /// <summary>
    /// Transform of the object named towardto, used as the aim point for sight lines and facing
    /// checks.
    /// </summary>
    static Transform towardPlayer;
    /// <summary>
    /// Marks a boss that has engaged the player. DoRandowWalkAi reads it to chase the player
    /// instead of heading for the destroy object.
    /// </summary>
    bool bHited;

    static GameObject[] gangsterPoints;
    static GameObject[] hidePoints;
    ZBSound zbSound;
    ZombieAnim zombieAnim;

    public Transform skillEffect;
    /// <summary>
    /// State saved when an egg appears, restored once the egg is gone.
    /// </summary>
    BState preSSState;

    /// <summary>
    /// Layers whose colliders block the sight lines cast from headobj.
    /// </summary>
    public LayerMask layerMask;

    /// <summary>
    /// Length of the current timed phase, re-rolled each time starTime is set.
    /// </summary>
    float TIMELONG = 10.5f;
    /// <summary>
    /// Seconds between attack hits, on both the player and the crystal.
    /// </summary>
    float shootTimeInterval = 2;
    void Start()
    {
        cc = GetComponent<CharacterController>();

        // These lookups are static, so the first boss on a map fills them and later bosses reuse
        // them; they run again when the points were destroyed or belong to another map. A map with
        // no tagged points leaves empty arrays, and the Random.Range picks below would then index
        // out of range.
        if (GameData.PointsStale(gangsterPoints, "GangstersPoint"))
        {
            gangsterPoints = GameObject.FindGameObjectsWithTag("GangstersPoint" + GameData.curMap);
        }
        if (GameData.PointsStale(hidePoints, "GangstersHidePoint"))
        {
            hidePoints = GameObject.FindGameObjectsWithTag("GangstersHidePoint" + GameData.curMap);
        }
        // destroyPos is an instance field, so each boss looks up the tagged object once here.
        if (destroyPos == null)
        {
            destroyPos = GameObject.FindGameObjectWithTag("DestroyObjPos" + GameData.curMap);
        }
        man = GetComponent<NavMeshAgent>();

        // Stats scale with the selected level s. Defense is 0.06 at s=0 and 0.03 at s=1; at s=2 it
        // would be -0.06, so the clamp holds it at 0.01. Attack is 5*(2.25*s*s+4), which gives 20,
        // 31.25 and 65 for s=0, 1 and 2.
        int selectIndex = ZombieLevelC.curSelectLevel;
        defense = 0.06f - 0.03f * selectIndex * selectIndex;
        if (defense < 0.01f)
            defense = 0.01f;
        attackforce = 5 * (selectIndex * selectIndex * 2.25f + 1 * 4);

        // The reward is inversely proportional to defense, so tougher bosses pay more: 16/0.06
        // truncates to 266 and 16/0.03 to 533.
        rewardCoins = (int)(16 / defense);

        // A coin flip picks one of two openings: wander to a random point with the skill attack,
        // or head for the destroy object with the near attack.
        if(Random.value>0.5f)
        {
            zState = BState.RandomWalk;
            zSkill = SKILLB.skill;
        }
        else
        {
            zState = BState.FindingDestroyObj;
            zSkill = SKILLB.shootnear;
        }
        zbSound = GetComponent<ZBSound>();
        zombieAnim = GetComponent<ZombieAnim>();

        // The effect starts hidden and is shown only while attacking in skill mode.
        skillEffect.gameObject.SetActiveRecursively(false);
    }

    void Update()
    {
        if (GameData.gameState == GameState.GAMEPAUSE)
            return;
        if (!playerObjForZombie)
            playerObjForZombie = GameObject.Find("_Player");

        // After a loss, every living boss is forced back to RandomWalk each frame, which overrides
        // whatever DoAi set. After a win, the state is left alone.
        if (Player.bGameOver)
        {
            if (!GameOverC.bWin && zState != BState.Die)
            {
                zState = BState.RandomWalk;
            }
        }
        if (!towardPlayer)
            towardPlayer = GameObject.Find("towardto").transform;

        // The first time the player comes within striking distance, the boss commits to close
        // combat. bHited stays true after this, so the switch happens only once; the fighting
        // counter is raised here unless the boss already holds a slot by fighting or searching.
        if (!bHited)
        {
            if (Distance2Pos(transform.position, playerObjForZombie.transform.position) < strikingDistance)
            {
                bHited = true;
                if (zState != BState.Fighting && zState != BState.FindingPlayer) ZombieModeManager.hasFightingPlayerCount++;
                zState = BState.Fighting;
                zFighting = FIGHTINGB.None;
                zSkill = SKILLB.shootnear;
            }
        }
        // DoPlay runs before DoAi. A variant that DoAi resets to None is therefore rolled at the
        // start of the next frame, and a None variant makes the matching Do method do nothing for
        // that frame.
        DoPlay();
        DoAi();
    }

    void DoAi()
    {
        // Whenever moveTarget is empty it gets a random gangster or hide point, at even odds.
        // DoFindingPlayerAi clears it when its timer expires.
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

        // While an egg exists it takes priority over every state except Die. The current state is
        // saved once, on entry, and restored when the egg disappears. A suspended fight keeps its
        // slot in hasFightingPlayerCount, since nothing here changes the counter.
        if (Egg.bHasEgg)
        {
            if (zState != BState.FindingEggObj && zState != BState.FightingEggObj)
            {
                if (zState != BState.Die)
                {
                    preSSState = zState;
                    zState = BState.FindingEggObj;
                    zFindingEggObj = FINDINGEGGOBJB.None;
                }
            }
        }
        else if (!Egg.bHasEgg)
        {
            if (zState == BState.FindingEggObj || zState == BState.FightingEggObj)
            {
                zState = preSSState;
            }
        }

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
            case BState.FightingEggObj:
                DoFightingEggAi();
                break;
            case BState.FindingEggObj:
                DoFindingEggObjAi();
                break;

        }
    }

    /// <summary>
    /// In skill mode the boss holds position within 8 units of the egg, turns toward it and shows
    /// the effect once facing; beyond that range it searches again with the effect off. In near
    /// mode it only checks that the egg is still within 2.1 units.
    /// </summary>
    public void DoFightingEggAi()
    {
        if (zSkill == SKILLB.skill)
        {
            if (Distance2Pos(transform.position, Egg.eggTran.position) < skillDistance)
            {
                if (!TowardPlayer(Egg.eggTran.transform))
                {
                    skillEffect.gameObject.SetActiveRecursively(true);
                }
            }
            else
            {
                zState = BState.FindingEggObj;
                zFindingEggObj = FINDINGEGGOBJB.None;
                skillEffect.gameObject.SetActiveRecursively(false);
            }
        }
        else
        {
            if (Distance2Pos(transform.position, Egg.eggTran.position) >= reachTargetDistance)
            {
                zState = BState.FindingEggObj;
                zFindingEggObj = FINDINGEGGOBJB.None;
            }
        }
    }

    /// <summary>
    /// Moves to the egg at the speed of the chosen variant and switches to FightingEggObj within
    /// 2.1 units, even in skill mode. With no egg transform, the agent keeps its last destination.
    /// </summary>
    public void DoFindingEggObjAi()
    {
        switch (zFindingEggObj)
        {
            case FINDINGEGGOBJB.run:
                man.speed = runSpeed;
                if (Egg.eggTran)
                {
                    man.SetDestination(Egg.eggTran.position);
                    if (Distance2Pos(transform.position, Egg.eggTran.position) < reachTargetDistance)
                    {
                        zState = BState.FightingEggObj;
                        zFighting = FIGHTINGB.None;
                    }
                }
                break;
            case FINDINGEGGOBJB.walk:
                man.speed = walkSpeed;
                if (Egg.eggTran)
                {
                    man.SetDestination(Egg.eggTran.position);
                    if (Distance2Pos(transform.position, Egg.eggTran.position) < reachTargetDistance)
                    {
                        zState = BState.FightingEggObj;
                        zFighting = FIGHTINGB.None;
                    }
                }
                break;
        }
    }


    /// <summary>
    /// Reacts only when FindPlayer confirms line of sight and range. A player in front (positive
    /// dot product, so within 90 degrees of forward) always starts a fight. A player behind starts
    /// one on rolls 5 to 9 out of 0 to 9, half the time; otherwise the boss hides.
    /// </summary>
    void DoIdleAi()
    {
        if (FindPlayer())
        {
            Vector3 fwd = transform.TransformDirection(Vector3.forward);
            Vector3 direction = towardPlayer.position - transform.position;
            if (Vector3.Dot(fwd, direction) > 0)
            {
                zState = BState.Fighting;
                ZombieModeManager.hasFightingPlayerCount++;
            }
            else
            {
                int roll = Random.Range(0, 10);
                if (roll >= 5)
                {
                    zState = BState.Fighting;
                    ZombieModeManager.hasFightingPlayerCount++;
                }
                else
                {
                    zState = BState.Hide;
                }
            }
        }
    }
    /// <summary>
    /// Heads for destroyPos at the variant's speed. It switches to FightingDestroyObj once
    /// FindDestroyPos sees the object in range, and that call has already stopped the agent.
    /// </summary>
    void DoFindingDestroyObjAi()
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
                }
                break;
            case FINDINGDESTROYOBJB.walk:
                man.speed = walkSpeed;
                man.SetDestination(destroyPos.transform.position);
                if (FindDestroyPos(destroyPos.transform))
                {
                    zState = BState.FightingDestroyObj;
                    zFighting = FIGHTINGB.None;
                }
                break;
        }
    }
    /// <summary>
    /// Chases the player for a random 3 to 10 seconds. When that runs out the variant is reset to
    /// None, so DoPlay re-rolls both the variant and zSkill, and the timer starts over. The boss
    /// switches to Fighting once FindPlayer reports sight and range for the current zSkill.
    /// </summary>
    void DoFindingPlayerAi()
    {
        if (playerObjForZombie == null)
        {
            playerObjForZombie = GameObject.Find("_Player");
        }
        if (starTime == 0)
        {
            starTime = Time.time;
            TIMELONG = Random.Range(3f, 10f);
        }
        if ((Time.time - starTime) >= TIMELONG)
        {
            moveTarget = null;
            starTime = 0;
            zFindingPlayer = FINDINGPLAYERB.None;
        }

        switch (zFindingPlayer)
        {
            case FINDINGPLAYERB.run:
                if (playerObjForZombie)
                {
                    man.SetDestination(playerObjForZombie.transform.position);
                }
                man.speed = runSpeed;
                if (FindPlayer())
                {
                    zState = BState.Fighting;
                    zFighting = FIGHTINGB.None;
                }
                break;
            case FINDINGPLAYERB.walk:
                if (playerObjForZombie)
                {
                    man.SetDestination(playerObjForZombie.transform.position);
                }
                man.speed = walkSpeed;
                if (FindPlayer())
                {
                    zState = BState.Fighting;
                    zFighting = FIGHTINGB.None;
                }
                break;
        }
    }

    /// <summary>
    /// Picks one hide point on entry and keeps it until arrival. Arriving within 2.1 units of the
    /// agent's destination moves the boss to ReadyFight. The sight check runs afterwards, so seeing
    /// the player in that same frame wins and starts a fight.
    /// </summary>
    void DoHideAi()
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
        if (Distance2Pos(transform.position, man.destination) < reachTargetDistance)
        {
            zState = BState.ReadyFight;
            hideTarget = null;
        }
        if (bSeePlayer())
        {
            zState = BState.Fighting;
            ZombieModeManager.hasFightingPlayerCount++;
        }
    }
    /// <summary>
    /// After a loss this loops forever, choosing a new random point each time the current one is
    /// reached. Otherwise a boss that has not engaged finishes its walk and then goes for the
    /// destroy object, while an engaged one leaves at once to chase the player.
    /// </summary>
    void DoRandowWalkAi()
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
        if (Player.bGameOver)
        {
            if (Distance2Pos(transform.position, man.destination) < reachTargetDistance)
            {
                randomWalkTarget = null;
            }
        }
        else
        {
            if (!bHited)
            {
                if (Distance2Pos(transform.position, man.destination) < reachTargetDistance)
                {
                    zState = BState.FindingDestroyObj;
                    zFindingDestroyObj = FINDINGDESTROYOBJB.None;
                }
            }
            else
            {
                zState = BState.FindingPlayer;
                zFindingPlayer = FINDINGPLAYERB.None;
            }
        }
    }
    /// <summary>
    /// Stands still until the player is visible and in front, then fights.
    /// </summary>
    void DoReadyFightAi()
    {
        man.Stop();
        if (bSeePlayer())
        {
            zState = BState.Fighting;
            ZombieModeManager.hasFightingPlayerCount++;
        }
    }
    /// <summary>
    /// The agent is stopped every frame while fighting. Every 5.5 to 10.5 seconds the variant is
    /// reset so DoPlay picks another; in skill mode that is always shoot3.
    /// </summary>
    private void DoFightingAi()
    {
        man.Stop();
        if (starTime == 0)
        {
            starTime = Time.time;
            TIMELONG = Random.Range(5.5f, 10.5f);
        }
        if ((Time.time - starTime) >= TIMELONG)
        {
            zFighting = FIGHTINGB.None;
            starTime = 0;
        }

        // Skill mode attacks from up to 8 units and needs only line of sight; near mode uses
        // FindPlayer2, which adds the 2.1 limit. Both also need TowardPlayer to report the boss is
        // facing. A blocked sight line sends the boss back to FindingPlayer inside those helpers.
        if (zSkill == SKILLB.skill)
        {
            if (Distance2Pos(transform.position, playerObjForZombie.transform.position) < skillDistance)
            {
                if (FindPlayer3(towardPlayer)&& !TowardPlayer(towardPlayer))
                {
                    ShootGun();
                }
                else
                {
                    skillEffect.gameObject.SetActiveRecursively(false);
                }
            }
            else
            {
                zState = BState.FindingPlayer;
                zFindingPlayer = FINDINGPLAYERB.None;
                skillEffect.gameObject.SetActiveRecursively(false);
            }
        }
        else
        {
            if (FindPlayer2(towardPlayer)&& !TowardPlayer(towardPlayer))
            {
                ShootGun();
            }
            else
            {
                skillEffect.gameObject.SetActiveRecursively(false);
            }
        }
    }
    /// <summary>
    /// Every 2 seconds while the destroy object is visible, in range and faced, this removes
    /// attackforce times crystalDefense from the shared crystal health, for example 20 per hit at
    /// level 0 when crystalDefense is 1. Losing sight or range sends the boss back to
    /// FindingDestroyObj inside the helper.
    /// </summary>
    private void DoFightingDestroyAi()
    {
        if (zSkill == SKILLB.skill)
        {
            if (FindDestroyPos3(destroyPos.transform)&& !TowardPlayer(destroyPos.transform))
            {
                if (beginShootTime == 0)
                {
                    beginShootTime = Time.time;
                }
                if ((Time.time - beginShootTime) >= shootTimeInterval)
                {
                    beginShootTime = Time.time;
                    skillEffect.gameObject.SetActiveRecursively(true);
                    ZombieModeManager.crystalBlood -= attackforce * ZombieModeManager.crystalDefense;
                }
            }
            else
            {
                skillEffect.gameObject.SetActiveRecursively(false);
            }
        }
        else
        {
            // Near mode never touches the effect, so it stays as the last state left it.
            if (FindDestroyPos2(destroyPos.transform)&& !TowardPlayer(destroyPos.transform))
            {
                if (beginShootTime == 0)
                {
                    beginShootTime = Time.time;
                }
                if ((Time.time - beginShootTime) >= shootTimeInterval)
                {
                    beginShootTime = Time.time;
                    ZombieModeManager.crystalBlood -= attackforce * ZombieModeManager.crystalDefense;
                }
            }
        }
    }

    /// <summary>
    /// When a state's variant is None, Random.Range(1, 3) returns 1 or 2, which is cast to that
    /// state's enum. The variant's name, built by string concatenation, is passed on as the
    /// animation name.
    /// </summary>
    void DoPlay()
    {
        switch (zState)
        {
            case BState.FindingEggObj:
                if (zFindingEggObj == FINDINGEGGOBJB.None)
                {
                    zFindingEggObj = (FINDINGEGGOBJB)Random.Range(1, 3);
                }
                PlayAnim(string.Empty + zFindingEggObj);
                break;
            case BState.FightingEggObj:
                if (zFighting == FIGHTINGB.None)
                {
                    if (zSkill == SKILLB.skill)
                    {
                        zFighting = FIGHTINGB.shoot3;
                    }
                    else
                        zFighting = (FIGHTINGB)Random.Range(1, 3);
                }
                PlayAnim(string.Empty + zFighting);
                break;
            case BState.Idle:
                if (zIdle == IDLEB.None)
                {
                    zIdle = (IDLEB)Random.Range(1, 3);
                }
                PlayAnim(string.Empty + zIdle);
                break;
            case BState.FindingDestroyObj:
                if (zFindingDestroyObj == FINDINGDESTROYOBJB.None)
                {
                    zFindingDestroyObj = (FINDINGDESTROYOBJB)Random.Range(1, 3);
                }
                PlayAnim(string.Empty + zFindingDestroyObj);
                break;
            case BState.Fighting:
                if (zFighting == FIGHTINGB.None)
                {
                    if (zSkill == SKILLB.skill)
                    {
                        zFighting = FIGHTINGB.shoot3;
                    }
                    else
                    {
                        zFighting = (FIGHTINGB)Random.Range(1, 3);
                    }
                }
                PlayAnim(string.Empty + zFighting);
                break;
            case BState.FightingDestroyObj:
                if (zFighting == FIGHTINGB.None)
                {
                    if (zSkill == SKILLB.skill)
                    {
                        zFighting = FIGHTINGB.shoot3;
                    }
                    else
                    {
                        zFighting = (FIGHTINGB)Random.Range(1, 3);
                    }
                }
                PlayAnim(string.Empty + zFighting);
                break;
            // The death animation plays once: the variant is set on the first pass, so later
            // frames skip both the sound and the animation.
            case BState.Die:
                if (zDie == DIEB.None)
                {
                    skillEffect.gameObject.SetActiveRecursively(false);
                    zDie = DIEB.death1;
                    PlayAnim(string.Empty + zDie);
                }
                break;
            case BState.ReadyFight:
                if (zReadyFight == READYFIGHTB.None)
                {
                    zReadyFight = (READYFIGHTB)Random.Range(1, 3);
                }
                PlayAnim(string.Empty + zReadyFight);
                break;
            case BState.Hide:
                if (zHide == HIDEB.None)
                {
                    zHide = (HIDEB)Random.Range(1, 3);
                }
                PlayAnim(string.Empty + zHide);
                break;
            // Entering FindingPlayer also re-rolls the attack mode, so each new search can switch
            // between the skill and near attacks.
            case BState.FindingPlayer:
                if (zFindingPlayer == FINDINGPLAYERB.None)
                {
                    zSkill = (SKILLB)Random.Range(1, 3);
                    zFindingPlayer = (FINDINGPLAYERB)Random.Range(1, 3);
                }
                PlayAnim(string.Empty + zFindingPlayer);
                break;
            case BState.RandomWalk:
                if (zRandomWalk == RANDOMWALKB.None)
                {
                    zRandomWalk = (RANDOMWALKB)Random.Range(1, 3);
                }
                PlayAnim(string.Empty + zRandomWalk);
                break;
        }
    }

    /// <summary>
    /// Calls ZBSound before each animation call. For every state except Die, this runs every frame.
    /// </summary>
    void PlayAnim(string name)
    {
        if (zState == BState.Die)
            zbSound.ZombieDieSound();
        else
            zbSound.ZombieSound();
        zombieAnim.playAnimByName(name);
    }
    /// <summary>
    /// Deals attackforce to the player once per shootTimeInterval. The first call ever only starts
    /// the clock, so the first hit lands 2 seconds later. DontRequireReceiver means a missing
    /// ApplyDamage receiver raises no error.
    /// </summary>
    void ShootGun()
    {
        if (beginShootTime == 0)
        {
            beginShootTime = Time.time;
        }
        if ((Time.time - beginShootTime) >= shootTimeInterval)
        {
            if (playerObjForZombie)
            {
                playerObjForZombie.SendMessage("ApplyDamage", attackforce, SendMessageOptions.DontRequireReceiver);
            }
            beginShootTime = Time.time;
            if (zSkill == SKILLB.skill)
            {
                skillEffect.gameObject.SetActiveRecursively(true);
            }
            else
            {
                skillEffect.gameObject.SetActiveRecursively(false);
            }
        }
    }
    /// <summary>
    /// Turns the boss one step toward the target with Slerp at 5 times deltaTime; at 60 fps that
    /// covers about 8 percent of the remaining angle per frame. It returns true while the yaw still
    /// changes by more than 0.1 degrees in a frame. Even while turning it returns false at most
    /// once per 0.8 seconds, so callers, which act on false, can attack during a long turn.
    /// </summary>
    bool TowardPlayer(Transform towardTo)
    {
        Quaternion targetRotation = Quaternion.LookRotation(towardTo.position - transform.position, Vector3.up);
        Vector3 angle = transform.rotation.eulerAngles;
        transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * 5);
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
    /// Skill-mode check: true when nothing on layerMask lies between headobj and the target and the
    /// target is within 8 units. On failure it also moves the boss back to FindingDestroyObj, so
    /// callers need not handle that.
    /// </summary>
    bool FindDestroyPos3(Transform target)
    {
        Vector3 position = target.position;
        RaycastHit hit;
        if (!Physics.Linecast(headobj.position,position, out hit,layerMask) )
        {
            if (Distance2Pos(transform.position, target.position) < skillDistance)
            {
                return true;
            }
        }
        zState = BState.FindingDestroyObj;
        zFindingDestroyObj = FINDINGDESTROYOBJB.None;
        return false;
    }

    /// <summary>
    /// Near-mode version of the same check with the 2.1 limit. It also fails while the player
    /// object has not been found.
    /// </summary>
    bool FindDestroyPos2(Transform target)
    {
        Vector3 position = target.position;
        RaycastHit hit;
        if (!Physics.Linecast(headobj.position, position, out hit, layerMask))
        {
            if (playerObjForZombie && (Distance2Pos(transform.position, target.position) < strikingDistance))
            {
                return true;
            }
            else
            {
                zState = BState.FindingDestroyObj;
                zFindingDestroyObj = FINDINGDESTROYOBJB.None;
                return false;
            }
        }
        else
        {
            zState = BState.FindingDestroyObj;
            zFindingDestroyObj = FINDINGDESTROYOBJB.None;
            return false;
        }
    }

    /// <summary>
    /// Range check used while approaching. It takes the range from zSkill and stops the agent on
    /// success, but leaves the state unchanged on failure.
    /// </summary>
    bool FindDestroyPos(Transform target)
    {
        Vector3 position = target.position;
        RaycastHit hit;
        if (Physics.Linecast(headobj.position, position, out hit, layerMask))
        {
            return false;
        }
        else
        {
            if (zSkill == SKILLB.skill)
            {
                if (Distance2Pos(transform.position, target.position) < skillDistance)
                {
                    man.Stop();
                    return true;
                }
            }
            else
            {
                if (Distance2Pos(transform.position, target.position) < strikingDistance)
                {
                    man.Stop();
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Checks the sight line only, because the caller has already checked the 8-unit range. A
    /// blocked line restarts the search with a new variant.
    /// </summary>
    bool FindPlayer3(Transform target)
    {
        Vector3 position = target.position;
        RaycastHit hit;
        if (!Physics.Linecast(headobj.position, position, out hit, layerMask))
        {
            return true;
        }
        else
        {
            zState = BState.FindingPlayer;
            zFindingPlayer = FINDINGPLAYERB.None;
            return false;
        }
    }
    /// <summary>
    /// Checks the sight line to the aim point plus the 2.1 limit, measured to the player object.
    /// Either failure restarts the search.
    /// </summary>
    bool FindPlayer2(Transform target)
    {
        Vector3 position = target.position;
        RaycastHit hit;
        if (!Physics.Linecast(headobj.position, position, out hit, layerMask))
        {
            if (playerObjForZombie && (Distance2Pos(transform.position, playerObjForZombie.transform.position) < strikingDistance))
            {
                return true;
            }
            else
            {
                zState = BState.FindingPlayer;
                zFindingPlayer = FINDINGPLAYERB.None;
                return false;
            }
        }
        else
        {
            zState = BState.FindingPlayer;
            zFindingPlayer = FINDINGPLAYERB.None;
            return false;
        }
    }

    /// <summary>
    /// Checks the sight line to the aim point, then the range for the current zSkill, measured to
    /// the player object. Only near mode stops the agent on success.
    /// </summary>
    bool FindPlayer()
    {
        Vector3 position = towardPlayer.position;
        RaycastHit hit;
        if (Physics.Linecast(headobj.position, position, out hit, layerMask))
        {
            return false;
        }
        else
        {
            if (zSkill == SKILLB.skill)
            {
                if (Distance2Pos(transform.position, playerObjForZombie.transform.position) < skillDistance)
                {
                    return true;
                }
            }
            else
            {
                if (playerObjForZombie && (Distance2Pos(transform.position, playerObjForZombie.transform.position) < strikingDistance))
                {
                    man.Stop();
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// True when the aim point is visible from headobj and lies in the half-space in front of the
    /// boss. Distance is not checked.
    /// </summary>
    public bool bSeePlayer()
    {
        Vector3 position = towardPlayer.position;
        RaycastHit hit;
        if (Physics.Linecast(headobj.position, position, out hit, layerMask))
        {
            return false;
        }
        else
        {
            Vector3 fwd = transform.TransformDirection(Vector3.forward);
            Vector3 direction = towardPlayer.position - transform.position;
            if (Vector3.Dot(fwd, direction) > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Entry point for hits on the boss. Hits after death are ignored.
    /// </summary>
    public void ApplyDamage(bool bHitHead)
    {
        if (zState != BState.Die)
        {
            bHited = true;
            // Damage always drags the boss into fighting. It keeps its current attack if it was
            // already fighting, otherwise it picks a random new attack style and takes a fighting
            // slot, unless it holds one from a search.
            if (zState != BState.Fighting)
            {
                if (zState != BState.FindingPlayer) ZombieModeManager.hasFightingPlayerCount++;
                zState = BState.Fighting;
                zFighting = FIGHTINGB.None;
                zSkill = (SKILLB)Random.Range(1, 3);
            }
            Killed(bHitHead);
        }
    }

    /// <summary>
    /// Applies one hit and handles death. For example, with gun power 50 at defense 0.06, a body
    /// hit removes 3 health and a head hit 3.3, so 34 body hits take the boss from 100 to 0.
    /// </summary>
    public void Killed(bool bHitHead)
    {
        if (bHitHead)
        {
            zBlood -= (GameData.gunsAttackPower[GameData.curSelectedGun] * 1.1f * defense);
        }
        else
        {
            zBlood -= GameData.gunsAttackPower[GameData.curSelectedGun] * defense;
        }

        
        // On death the kill is counted, the reward rises by 20 percent for a head shot (266
        // becomes 319), the health bar is emptied, and the boss is retagged before the ZombieTag
        // search below.
        if (zBlood <= 0)
        {
            ZombieModeManager.killedCount++;
            zBlood = 0;
            if (bHitHead)
            {
                rewardCoins = (int)(rewardCoins*1.2f);
                Messenger.Broadcast("ShowHeadShot");
                ZombieModeManager.headshots++;
                Messenger.Broadcast("PlayNiceSound");
            }
            Messenger<float>.Broadcast("showEnemyBlood", 0);
            gameObject.tag = ZombieModeManager.ZombieDeathTag;
            man.Stop();
            // When reached from ApplyDamage the state is always Fighting here, so the fighting
            // slot taken there is given back.
            if (zState == BState.Fighting)
            {
                ZombieModeManager.hasFightingPlayerCount--;
            }
            zState = BState.Die;
            ZombieModeManager.totalRewardCoins += rewardCoins;
            // The agent is destroyed after Stop. No switch case handles Die, so no later agent
            // call reaches it.
            NavMeshAgent agent = this.GetComponent("NavMeshAgent") as NavMeshAgent;
            if (agent)
                Destroy(agent);
            GameObject[] zombieGOs = GameObject.FindGameObjectsWithTag(ZombieModeManager.ZombieTag);

            // When no object tagged ZombieTag remains, the round is won once killedCount meets
            // needKillCount; otherwise CreateZombieEx is broadcast.
            if (zombieGOs.Length == 0)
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
        else
        {
            // A surviving boss reports its remaining health as a fraction, so 70 becomes 0.7.
            Messenger<float>.Broadcast("showEnemyBlood", 0.01f * zBlood);
        }
    }
    /// <summary>
    /// Horizontal distance: both y values are zeroed, so (0,5,0) and (3,0,4) are 5 apart. Vector3
    /// is a struct passed by value, so the caller's vectors stay unchanged.
    /// </summary>
    float Distance2Pos(Vector3 pos1, Vector3 pos2)
    {
        pos1.y = pos2.y = 0;
        return Vector3.Distance(pos1, pos2);
    }
}
