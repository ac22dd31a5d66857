/*
 * Runs one mixed-mode enemy as a per-frame state machine. Start scales defense, attack, hit chance
 * and reward from MixedModeManager.ai and caches the waypoint arrays that all enemies share. Each
 * Update checks for game over and player proximity, then DoPlay picks and plays an animation
 * variant for the current state, and DoAi moves the enemy into a state allowed by the shared
 * GangsterCS quotas and runs that state's handler. The handlers drive the NavMeshAgent between
 * points or toward the player, or shoot by sending ApplyDamage once per interval while facing the
 * "towardto" transform. ApplyDamage and Killed take hits from outside; on death Killed pays the
 * reward and either ends the game or asks for more enemies.
 */
using System;
using UnityEngine;

public class SangShiForMixedMode : MonoBehaviour { 
        /// <summary>
        /// Health pool. Killed subtracts scaled gun damage from it and reports 0.01 * zBlood to the
        /// health bar, so the starting 100 maps to a full bar.
        /// </summary>
        private float zBlood = 100f;
        private CharacterController cc;
        public SangShiState zState = SangShiState.Idle;
        /// <summary>
        /// Each state has a sub-state enum that names the animation variant DoPlay plays. None
        /// means DoPlay rolls a new variant on its next call, and for finding, hiding and wandering
        /// the variant (run or walk) also selects the agent speed.
        /// </summary>
        public IDLESS zIdle = IDLESS.None;
        public FIGHTINGSS zFighting = FIGHTINGSS.None;
        private DIESS zDie = DIESS.None;
        public FINDINGPLAYERSS zFindingPlayer = FINDINGPLAYERSS.None;
        public READYFIGHTSS zReadyFight = READYFIGHTSS.None;
        public HIDESS zHide = HIDESS.None;
        public RANDOMWALKSS zRandomWalk = RANDOMWALKSS.None;
        public FINDINGDESTROYOBJSS zFindingDestroyObj = FINDINGDESTROYOBJSS.None;
        /// <summary>
        /// Set in Start from the same object; Killed destroys this component when the enemy dies.
        /// </summary>
        private NavMeshAgent man = null;
        /// <summary>
        /// Start sets this to 0.30 - 0.01 * ai, with a floor of 0.20. It multiplies every incoming
        /// gun hit in Killed and divides into rewardCoins.
        /// </summary>
        private float defense = 1.0f;//防御值，越小越好
        private float attackforce = 3f;//攻击力，越大越强
        /// <summary>
        /// Both distances are compared against Distance2Pos, which ignores height, so they are
        /// radii on the ground plane.
        /// </summary>
        private static float strikingDistance = 2.1f;//进入攻击距离
        private static float reachTargetDistance = 2.1f;//即将达到目的地，越小越好
        /// <summary>
        /// Assigned to man.speed on every frame of a moving state, according to whether the variant
        /// is run or walk.
        /// </summary>
        private static float runSpeed = 4.2f;
        private static float walkSpeed = 2.4f;
        /// <summary>
        /// DoAi fills this with a random point whenever it is empty. DoFindingPlayerAi heads for it
        /// while bUseMoveTarget holds and empties it at each search timeout, so DoAi picks a fresh
        /// point on the next frame.
        /// </summary>
        private Transform moveTarget = null;
        private Transform hideTarget = null;
        private Transform randomWalkTarget = null;
        /// <summary>
        /// Start sets this to (int)(16 / defense): defense 0.30 gives 53 coins and the 0.20 floor
        /// gives 80. A killing headshot multiplies it by 1.5.
        /// </summary>
        private int rewardCoins = 0; //杀怪的奖励金币
        /// <summary>
        /// Static, so the first enemy that finds "_Player" supplies the player object to every
        /// other enemy.
        /// </summary>
        private static GameObject playerObjForZombie = null;
        /// <summary>
        /// A value of 0 means the search timer is not running. DoFindingPlayerAi starts it and also
        /// sets it back to 0 when TIMELONG runs out.
        /// </summary>
        private float starTime = 0.0f; //寻找玩家计时
        private float beginShootTime = 0f; //开枪计时
        private float DoPlayTime = 0f; //防闪烁变量
        private float DoNavTime = 0f; //防闪烁变量
        public Transform headobj;
        /// <summary>
        /// Holds the time of the last shot that TowardPlayer let through while the enemy was still
        /// turning. It allows one such shot every 0.8 s.
        /// </summary>
        private float intervalShootingTime = 0f; //由于转向问题发生的神经质开枪
        /// <summary>
        /// Per instance and looked up once in Start by tag and map. Both destroy-object handlers
        /// move toward it or measure against it.
        /// </summary>
        private GameObject destroyPos = null;
        /// <summary>
        /// Static aim point found by name in Update. Every line-of-sight test and every turn toward
        /// the player uses it, not the player object.
        /// </summary>
        private static Transform towardPlayer;
        /// <summary>
        /// Set by the first close approach or by any hit. Once true, the proximity check in Update
        /// is skipped for good.
        /// </summary>
        private bool bHited = false;
        /// <summary>
        /// Static, so every enemy draws from the same gangster and hide points.
        /// </summary>
        private static GameObject[] gangsterPoints = null;
        private static GameObject[] hidePoints = null;
        private ZBSound zbSound;
        private ZombieAnim zombieAnim;
        /// <summary>
        /// Counts search timeouts since the last time the player was found. A running searcher
        /// stops using waypoints after 3 timeouts and a walking one after 2, and then heads
        /// straight for the player.
        /// </summary>
        private int findingPlayerCount = 0;

        /// <summary>
        /// Start computes this as 0.30 + 0.005 * ai, capped at 0.80, then draws it uniformly
        /// between 0.45 and that value. For example ai 40 gives 0.50, so the draw falls between
        /// 0.45 and 0.50.
        /// </summary>
        private float hitPlayRandom = 0.5f; // [0.30f, 0.9f]

        /// <summary>
        /// Search time limit in seconds. It is drawn again from 3 to 10 each time the search timer
        /// starts.
        /// </summary>
        private float TIMELONG = 10.5f;

        /// <summary>
        /// Minimum seconds between two ApplyDamage messages from ShootGun.
        /// </summary>
        private float shootTimeInterval = 1.0f;
        /// <summary>
        /// Layers checked by every Linecast from headobj. Any collider on these layers between the
        /// head and towardPlayer blocks sight, and -1 selects all layers.
        /// </summary>
        public LayerMask layerMask = -1;
        /// <summary>
        /// FindPlayer2 sets this each time the player is lost. False means the search goes straight
        /// to the player's position.
        /// </summary>
        private bool bUseMoveTarget = true;

        private string prePlayAnimName = string.Empty;

        void Start()
        {
                cc = GetComponent<CharacterController>();
                // The point arrays are looked up by tag plus GameData.curMap, again when they were
                // destroyed or belong to another map, so every enemy walks the same set. DoAi,
                // DoHideAi and DoRandowWalkAi index hidePoints with Random.Range(0, Length), so
                // these arrays need at least one element.
                if (GameData.PointsStale(gangsterPoints, "GangstersPoint")) //多个NPC共享，这样获取就行了
                {
                        gangsterPoints = GameObject.FindGameObjectsWithTag("GangstersPoint" + GameData.curMap);
                }
                if (GameData.PointsStale(hidePoints, "GangstersHidePoint"))
                {
                        hidePoints = GameObject.FindGameObjectsWithTag("GangstersHidePoint" + GameData.curMap);
                }
                // destroyPos is not static, so each enemy does this lookup once in its own Start.
                if (destroyPos == null)
                {
                        destroyPos = GameObject.FindGameObjectWithTag("DestroyObjPos" + GameData.curMap);
                }
                man = GetComponent<NavMeshAgent>();

                //设置防御力、攻击力 暂时按指数来设置
                int aiLevel = (int)MixedModeManager.ai;

                // Example: ai 5 gives 0.25. From ai 10 on, the formula reaches or drops below
                // 0.20, so the floor applies.
                defense = 0.30f - aiLevel * 0.01f;
                if (defense < 0.20f)
                {
                        defense = 0.20f;
                }

                // Example: ai 0 gives 12 and ai 10 gives 16.5. Ai 73 gives 44.85, and from ai 74
                // (45.3) the cap of 45 applies.
                attackforce = 3f * (aiLevel * 0.15f + 4f);
                if (attackforce > 45f)
                {
                        attackforce = 45f; //解放者已经是太过变态了，大于此可以秒杀玩家。（前提是不出现穿墙现象，不开Npc无敌）
                }
                hitPlayRandom = 0.30f + aiLevel * 0.005f;
                if (hitPlayRandom > 0.80f)
                {
                        hitPlayRandom = 0.80f;
                }
                // The float overload of Random.Range includes both ends, so each enemy gets its
                // own value in this span.
                hitPlayRandom = UnityEngine.Random.Range(0.45f, hitPlayRandom); //增加伪随机性，让敌人更神秘化，难于掌控

                rewardCoins = (int)(16f / defense);
                zbSound = GetComponent<ZBSound>();
                zombieAnim = GetComponent<ZombieAnim>();
        }

        void Update()
        {
                // Returning here freezes all timers, movement and shooting while the game is
                // paused.
                if (GameData.gameState == GameState.GAMEPAUSE) { return; }

                // GameObject.Find is called every frame until the player exists. After that the
                // static field holds it for all enemies.
                if (!playerObjForZombie)
                {
                        playerObjForZombie = GameObject.Find("_Player"); //找玩家（角色控制器）
                }

                // After a lost game, every living enemy drops whatever it was doing and wanders; a
                // fighter's slot goes back to the wander count it is taken from on sight.
                if (Player.bGameOver && !GameOverC.bWin && (zState != SangShiState.Die))
                {
                        if (zState == SangShiState.Fighting) { GangsterCS.hasFightingGCount--; GangsterCS.hasRandomWalkGCount++; }
                        zState = SangShiState.RandomWalk;
                }

                if (!towardPlayer)
                {
                        towardPlayer = GameObject.Find("towardto").transform;
                }
                // Fires at most once per enemy because bHited latches. A player within
                // strikingDistance on the ground plane forces Fighting even when the fighting
                // quota is already full.
                if ((!bHited) && Distance2Pos(transform.position, playerObjForZombie.transform.position) <= strikingDistance)
                {
                        bHited = true;
                        // A fighter or searcher already holds a fighting slot; a hider or
                        // wanderer moves its slot over.
                        if (zState == SangShiState.Hide || zState == SangShiState.ReadyFight) GangsterCS.hasHideGCount--;
                        if (zState == SangShiState.RandomWalk) GangsterCS.hasRandomWalkGCount--;
                        if (zState != SangShiState.Fighting && zState != SangShiState.FindingPlayer) GangsterCS.hasFightingGCount++;
                        zState = SangShiState.Fighting;
                }

                // DoPlay runs before DoAi so that a sub-state reset to None by a handler is rolled
                // to run or walk before the handler reads it again. Without this order the
                // handler's switch finds None and does nothing for that frame.
                DoPlay();  //播放动作。
                DoAi();   // 判断状态并寻找移动物体，如果看到了玩家则开始射击
        }

        /// <summary>
        /// 执行动作和敌人AI
        /// </summary>
        private void DoAi()
        {
                //到达目的地则目的地为空 随机取新的目的地
                if (!moveTarget)
                {
                        // The new point comes from either array with equal odds. It is filled only
                        // when moveTarget is empty, so the point stays until a search timeout
                        // clears it.
                        GameObject targetPoint;
                        if (UnityEngine.Random.value > 0.50f)
                        {
                                targetPoint = gangsterPoints[UnityEngine.Random.Range(0, gangsterPoints.Length)];
                        }
                        else
                        {
                                targetPoint = hidePoints[UnityEngine.Random.Range(0, hidePoints.Length)];
                        }
                        // A point object destroyed since Start leaves moveTarget empty, so another
                        // draw is made on the next frame.
                        if (targetPoint)
                        {
                                moveTarget = targetPoint.transform;
                        }
                }
                //控制去随机地点和原地射击的数量
                if (GangsterCS.hasFightingGCount < GangsterCS.fightingGCount && ((zState == SangShiState.Idle) || (zState == SangShiState.ReadyFight)))
                {
                        if (zState == SangShiState.ReadyFight) GangsterCS.hasHideGCount--;
                        zState = SangShiState.Fighting;
                        GangsterCS.hasFightingGCount++;
                }
                else if (GangsterCS.hasRandomWalkGCount < GangsterCS.randomWalkGCount && zState == SangShiState.Idle)
                {
                        zState = SangShiState.RandomWalk;
                        GangsterCS.hasRandomWalkGCount++;
                }
                else if (GangsterCS.hasHideGCount < GangsterCS.hideGCount && zState == SangShiState.Idle)
                {
                        zState = SangShiState.Hide;
                        GangsterCS.hasHideGCount++;
                }

                // Die has no case, so a dead enemy runs no AI here.
                switch (zState)
                {
                        case SangShiState.Idle:
                                DoIdleAi();
                                break;
                        case SangShiState.Fighting:
                                DoFightingAi();
                                break;
                        case SangShiState.FightingDestroyObj:
                                DoFightingDestroyAi();
                                break;
                        case SangShiState.Hide:
                                DoHideAi();
                                break;
                        case SangShiState.ReadyFight:
                                DoReadyFightAi();
                                break;
                        case SangShiState.FindingPlayer:
                                DoFindingPlayerAi();
                                break;
                        case SangShiState.FindingDestroyObj:
                                DoFindingDestroyObjAi();
                                break;
                        case SangShiState.RandomWalk:
                                DoRandowWalkAi();
                                break;
                }
        }

        private void DoIdleAi()
        {
                RaycastHit hit;
                // An Idle enemy with a clear line from its head and the aim point in front of it
                // (a positive dot product means within 90° of its facing) starts fighting. This
                // step does not check the fighting quota.
                if (!Physics.Linecast(headobj.position, towardPlayer.position, out hit, layerMask.value))
                {
                        Vector3 forward = transform.TransformDirection(Vector3.forward);
                        Vector3 toTarget = towardPlayer.position - transform.position;
                        if (Vector3.Dot(forward, toTarget) > 0)
                        {
                                zState = SangShiState.Fighting;
                                GangsterCS.hasFightingGCount++;
                        }
                }
        }

        private void DoFindingDestroyObjAi()
        {
                // Until DoPlay rolls run or walk, the sub-state is None and this switch does
                // nothing.
                switch (zFindingDestroyObj)
                {
                        case FINDINGDESTROYOBJSS.run:
                                man.speed = runSpeed;
                                man.SetDestination(destroyPos.transform.position);
                                // On arrival, zFighting is reset so DoPlay rolls a fresh attack
                                // animation. The move to FightingDestroyObj changes none of the
                                // GangsterCS counters.
                                if (Distance2Pos(transform.position, destroyPos.transform.position) <= reachTargetDistance)
                                {
                                        zState = SangShiState.FightingDestroyObj;
                                        zFighting = FIGHTINGSS.None;
                                        findingPlayerCount = 0;
                                }
                                break;
                        case FINDINGDESTROYOBJSS.walk:
                                man.speed = walkSpeed;
                                man.SetDestination(destroyPos.transform.position);
                                if (Distance2Pos(transform.position, destroyPos.transform.position) <= reachTargetDistance)
                                {
                                        zState = SangShiState.FightingDestroyObj;
                                        zFighting = FIGHTINGSS.None;
                                        findingPlayerCount = 0;
                                }
                                break;
                }
        }

        private void DoFindingPlayerAi()
        {
                if (!playerObjForZombie)
                {
                        playerObjForZombie = GameObject.Find("_Player"); //找玩家（角色控制器）
                }
                // Example: the timer starts at t=20 with TIMELONG 6.2. At the first frame with t ≥
                // 26.2 the target is dropped, the count goes up, and the variant returns to None
                // so DoPlay rolls run or walk again.
                if (starTime == 0)
                {
                        starTime = Time.time;
                        TIMELONG = UnityEngine.Random.Range(3.0f, 10.0f);
                }
                if (Time.time - starTime >= TIMELONG)
                {
                        // Clearing moveTarget makes DoAi pick a different waypoint on the next
                        // frame, so each timeout sends the searcher somewhere new.
                        moveTarget = null;
                        starTime = 0.0f;
                        findingPlayerCount++;
                        zFindingPlayer = FINDINGPLAYERSS.None;
                }

                switch (zFindingPlayer)
                {
                        case FINDINGPLAYERSS.run:
                                // A runner keeps using waypoints for up to 3 timeouts, then goes
                                // straight for the player's position.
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
                                // FindPlayer stops the agent on success. The searcher returns to
                                // Fighting without touching the counters because it kept its
                                // fighting slot.
                                if (FindPlayer())
                                {
                                        zState = SangShiState.Fighting;
                                        zFighting = FIGHTINGSS.None;
                                        findingPlayerCount = 0;
                                }
                                break;
                        case FINDINGPLAYERSS.walk:
                                // A walker switches to the player's position after only 2
                                // timeouts.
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
                                if (FindPlayer())
                                {
                                        zState = SangShiState.Fighting;
                                        zFighting = FIGHTINGSS.None;
                                        findingPlayerCount = 0;
                                }
                                break;
                }
        }

        private void DoHideAi()
        {
                // A hide point is chosen once and kept until the enemy arrives there.
                if (!hideTarget)
                {
                        hideTarget = hidePoints[UnityEngine.Random.Range(0, hidePoints.Length)].transform;
                }

                man.SetDestination(hideTarget.position);
                if (zHide == HIDESS.run)
                {
                        man.speed = runSpeed;
                }
                else
                {
                        man.speed = walkSpeed;
                }
                // The distance is measured to man.destination, the agent's current destination,
                // rather than to hideTarget.
                if (Distance2Pos(transform.position, man.destination) <= reachTargetDistance)
                {
                        // On arrival the enemy keeps its hide slot in ReadyFight. DoAi may later
                        // move it into a free fighting slot.
                        zState = SangShiState.ReadyFight;
                        hideTarget = null;
                }
                // This check comes after the arrival check, so seeing the player in the same frame
                // overrides ReadyFight and moves the hide slot to a fighting slot.
                if (bSeePlayer())
                {
                        zState = SangShiState.Fighting;
                        GangsterCS.hasFightingGCount++;
                        GangsterCS.hasHideGCount--;
                }
        }

        private void DoRandowWalkAi()
        {

                // A wanderer never stops by itself. Each arrival clears the target, and the next
                // frame draws a new point from either array.
                if (!randomWalkTarget)
                {
                        GameObject targetPoint;
                        if (UnityEngine.Random.value > 0.50f)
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
                if (zRandomWalk == RANDOMWALKSS.run)
                {
                        man.speed = runSpeed;
                }
                else
                {
                        man.speed = walkSpeed;
                }
                if (Distance2Pos(transform.position, man.destination) <= reachTargetDistance)
                {
                        randomWalkTarget = null;
                }
                // Sight moves the enemy's slot from the wander count to the fighting count.
                if (bSeePlayer())
                {
                        zState = SangShiState.Fighting;
                        GangsterCS.hasFightingGCount++;
                        GangsterCS.hasRandomWalkGCount--;
                }
        }

        private void DoReadyFightAi()
        {
                // The agent is stopped every frame so the enemy holds its position until it sees
                // the player or DoAi promotes it.
                man.Stop();
                if (bSeePlayer())
                {
                        zState = SangShiState.Fighting;
                        GangsterCS.hasFightingGCount++;
                        GangsterCS.hasHideGCount--;
                }
        }

        private void DoFightingAi()
        {
                // A shot needs both a clear line within strikingDistance and a TowardPlayer result
                // of false. When FindPlayer2 fails it has already moved the enemy into
                // FindingPlayer.
                if (FindPlayer2())
                {
                        if (!TowardPlayer(towardPlayer))
                        {
                                ShootGun();
                        }
                }
        }

        private void DoFightingDestroyAi()
        {
                // Moving away from the destroy point by reachTargetDistance or more sends the
                // enemy back to FindingDestroyObj and gives up a fighting slot.
                if (Distance2Pos(transform.position, destroyPos.transform.position) >= reachTargetDistance)
                {
                        zState = SangShiState.FindingDestroyObj;
                        zFindingDestroyObj = FINDINGDESTROYOBJSS.None;
                        GangsterCS.hasFightingGCount--;
                }
        }

        private void DoPlay()
        {
                // Each variant stays until something resets it to None. The integer Random.Range
                // excludes its maximum, so Range(1, 2) always gives 1, Range(1, 3) gives 1 or 2,
                // and Range(1, 4) gives 1 to 3. Adding the enum to string.Empty turns it into its
                // name, which is the animation name.
                switch (zState)
                {
                        case SangShiState.Idle:
                                if (zIdle == IDLESS.None)
                                {
                                        zIdle = (IDLESS)UnityEngine.Random.Range(1, 2);
                                }
                                PlayAnim(string.Empty + zIdle);
                                break;
                        case SangShiState.FindingDestroyObj:
                                if (zFindingDestroyObj == FINDINGDESTROYOBJSS.None)
                                {
                                        zFindingDestroyObj = (FINDINGDESTROYOBJSS)UnityEngine.Random.Range(1, 3);
                                }
                                PlayAnim(string.Empty + zFindingDestroyObj);
                                break;
                        case SangShiState.Fighting:
                                if (zFighting == FIGHTINGSS.None)
                                {
                                        zFighting = (FIGHTINGSS)UnityEngine.Random.Range(1, 4);
                                }
                                PlayAnim(string.Empty + zFighting);
                                break;
                        case SangShiState.FightingDestroyObj:
                                if (zFighting == FIGHTINGSS.None)
                                {
                                        zFighting = (FIGHTINGSS)UnityEngine.Random.Range(1, 4);
                                }
                                PlayAnim(string.Empty + zFighting);
                                break;
                        case SangShiState.Die:
                                if (zDie == DIESS.None)
                                {
                                        zDie = (DIESS)UnityEngine.Random.Range(1, 3);
                                        // The death animation and sound are requested only on the
                                        // frame zDie is rolled, so they start once. Every other
                                        // state requests its animation on every frame.
                                        PlayAnim(string.Empty + zDie);
                                }
                                break;
                        case SangShiState.ReadyFight:
                                if (zReadyFight == READYFIGHTSS.None)
                                {
                                        zReadyFight = (READYFIGHTSS)UnityEngine.Random.Range(1, 2);
                                }
                                PlayAnim(string.Empty + zReadyFight);
                                break;
                        case SangShiState.Hide:
                                if (zHide == HIDESS.None)
                                {
                                        zHide = (HIDESS)UnityEngine.Random.Range(1, 3);
                                }
                                PlayAnim(string.Empty + zHide);
                                break;
                        case SangShiState.FindingPlayer:
                                if (zFindingPlayer == FINDINGPLAYERSS.None)
                                {
                                        zFindingPlayer = (FINDINGPLAYERSS)UnityEngine.Random.Range(1, 3);
                                }
                                PlayAnim(string.Empty + zFindingPlayer);
                                break;
                        case SangShiState.RandomWalk:
                                if (zRandomWalk == RANDOMWALKSS.None)
                                {
                                        zRandomWalk = (RANDOMWALKSS)UnityEngine.Random.Range(1, 3);
                                }
                                PlayAnim(string.Empty + zRandomWalk);
                                break;
                }
        }

        /// <summary>
        /// 播放动画
        /// </summary>
        /// <param name="name">动画名</param>
        private void PlayAnim(string name)
        {
                // Die gets the death sound, and non-fighting states get the general sound. Both
                // fighting states play no sound from here.
                if (zState == SangShiState.Die)
                {
                        zbSound.ZombieDieSound();
                }
                else if (zState != SangShiState.Fighting && zState != SangShiState.FightingDestroyObj)
                {
                        zbSound.ZombieSound();
                }
                zombieAnim.playAnimByName(name);
        }

        /// <summary>
        /// 射击
        /// </summary>
        private void ShootGun()
        {
                // The first call only starts the timer. Example: a first call at t=5 with a 1 s
                // interval sends damage on the first frame with t ≥ 6 and restarts the timer from
                // there.
                if (beginShootTime == 0f)
                {
                        beginShootTime = Time.time;
                }
                if ((Time.time - beginShootTime) >= shootTimeInterval)//时间间隔
                {
                        //发出伤害值
                        if (playerObjForZombie)
                        {
                                playerObjForZombie.SendMessage("ApplyDamage", attackforce, SendMessageOptions.DontRequireReceiver);
                        }
                        // beginShootTime is not cleared when the enemy stops fighting, so a call
                        // after a long pause fires at once.
                        beginShootTime = Time.time;
                }
        }

        /// <summary>
        /// 转向目标
        /// </summary>
        /// <param name="towardTo">目标</param>
        /// <returns>是否转向玩家的回答</returns>
        private bool TowardPlayer(Transform towardTo)
        {
                //转向    
                Quaternion targetRotation = Quaternion.LookRotation(towardTo.position - transform.position, Vector3.up); //方向,c#中的是 上向量 unity3d中是 zhong向量   
                // The yaw before the turn is stored so the change made in this frame can be
                // measured.
                Vector3 angle = transform.rotation.eulerAngles; //旋转角度
                // Each frame turns a fraction deltaTime * 5 of the way toward the target. Example:
                // at 60 fps that is about 8% of the remaining angle per frame.
                transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * 5);   //旋转动画事件
                angle -= transform.rotation.eulerAngles;
                // A yaw change above 0.1° means the enemy is still turning, and the method returns
                // true so no shot is fired. Euler angles wrap, so a change across 0°/360° also
                // shows up as a large difference.
                if (Mathf.Abs(angle.y) > 0.1f)
                {
                        //雷狮由于判定友好机器人存在问题，类似死锁，如果一定时间不转向就重新射击
                        if (Time.time - intervalShootingTime > 0.8f)
                        {
                                // While turning, one shot is still allowed every 0.8 s.
                                intervalShootingTime = Time.time;
                                return false;
                        }
                        return true;
                }
                else
                {
                        return false;
                }
        }

        private bool FindPlayer2()
        {
                Vector3 position = towardPlayer.position;

                RaycastHit hit;
                // Same test as FindPlayer: the line from the head to the aim point must be clear
                // and the player within strikingDistance on the ground plane. If either fails, the
                // enemy switches to FindingPlayer without changing the counters, so it keeps its
                // fighting slot.
                if (!Physics.Linecast(headobj.position, position, out hit, layerMask.value))  //之间没有障碍物
                {
                        if (playerObjForZombie && Distance2Pos(transform.position, playerObjForZombie.transform.position) <= strikingDistance)
                        {
                                return true;
                        }
                        else
                        {
                                zState = SangShiState.FindingPlayer;
                                // The variant is reset so DoPlay rolls run or walk before the
                                // search handler runs.
                                zFindingPlayer = FINDINGPLAYERSS.None;
                                //随机使用使用路径点（中智高、高智启用，低智关闭）
                                if (GameData.curMap != 3)
                                {
                                        bUseMoveTarget = false;
                                }
                                else if (UnityEngine.Random.Range(1, 100) <= GameData.terroristsIntelligent + 50) //蒙地卡罗法*1.5
                                {
                                        bUseMoveTarget = false;
                                }
                                else
                                {
                                        bUseMoveTarget = true;
                                }
                                return false;
                        }
                }
                else
                {
                        // A blocked line of sight takes the same path as being out of range.
                        zState = SangShiState.FindingPlayer;
                        zFindingPlayer = FINDINGPLAYERSS.None;
                        //随机使用使用路径点（中智高、高智启用，低智关闭）
                        if (GameData.curMap != 3)
                        {
                                bUseMoveTarget = false;
                        }
                        else if (UnityEngine.Random.Range(1, 100) <= GameData.terroristsIntelligent + 50) //蒙地卡罗法*1.5
                        {
                                bUseMoveTarget = false;
                        }
                        else
                        {
                                bUseMoveTarget = true;
                        }
                        return false;
                }
        }

        /// <summary>
        /// Uses the same clear-line and distance test as FindPlayer2 but changes no state. On
        /// success it stops the agent so the searcher stands and fights.
        /// </summary>
        private bool FindPlayer()
        {
                Vector3 position = towardPlayer.position;

                RaycastHit hit;
                if (Physics.Linecast(headobj.position, position, out hit, layerMask.value))
                {
                        return false;
                }
                if (playerObjForZombie && Distance2Pos(transform.position, playerObjForZombie.transform.position) <= strikingDistance)
                {
                        man.Stop();
                        return true;
                }
                return false;
        }

        /// <summary>
        /// True only when the line is clear and the aim point lies in the front half-space (a
        /// positive dot product of facing and direction). A player behind the enemy is never seen.
        /// </summary>
        public bool bSeePlayer()
        {
                Vector3 position = towardPlayer.position;

                RaycastHit hit;
                if (Physics.Linecast(headobj.position, position, out hit, layerMask.value))
                {
                        return false;
                }
                else
                {
                        //背后不死必杀机制。
                        Vector3 forward = transform.TransformDirection(Vector3.forward);
                        Vector3 toTarget = towardPlayer.position - transform.position;
                        if (Vector3.Dot(forward, toTarget) > 0)
                        {
                                return true;
                        }
                        else
                        {
                                return false;
                        }
                }
        }

        public void ApplyDamage(bool bHitHead)
        {
                // Hits on a dead enemy are ignored entirely.
                if (zState != SangShiState.Die)
                {
                        // Any hit forces the enemy into Fighting and moves its slot to the
                        // hasFightingGCount that Killed decrements on death; a searcher keeps the
                        // fighting slot it had.
                        bHited = true;
                        if (zState != SangShiState.Fighting)
                        {
                                if (zState == SangShiState.Hide || zState == SangShiState.ReadyFight) GangsterCS.hasHideGCount--;
                                if (zState == SangShiState.RandomWalk) GangsterCS.hasRandomWalkGCount--;
                                if (zState != SangShiState.FindingPlayer) GangsterCS.hasFightingGCount++;
                                zState = SangShiState.Fighting;
                        }
                        // Killed runs after the state move, so a killing blow returns the fighting
                        // slot that was just taken.
                        Killed(bHitHead);
                }
        }

        /// <summary>
        /// Public, so it can be called directly, which skips the state and counter move done in
        /// ApplyDamage.
        /// </summary>
        public void Killed(bool bHitHead)
        {
                if (bHitHead)
                {
                        // Example: gun power 50 and defense 0.25 take 25 per headshot and 12.5 per
                        // body hit, so 100 health falls to 4 headshots or 8 body hits.
                        zBlood -= 2f * GameData.gunsAttackPower[GameData.curSelectedGun] * defense;
                }
                else
                {
                        zBlood -= GameData.gunsAttackPower[GameData.curSelectedGun] * defense;
                }

                if (zBlood <= 0)
                {
                        MixedModeManager.killedCount++;
                        zBlood = 0;
                        //头部伤害双倍奖励，并且随机出现爆头祝词提示。
                        if (bHitHead)
                        {
                                // Example: 53 coins become 79 after the int cast.
                                rewardCoins = (int)(1.50f * rewardCoins);
                                MixedModeManager.headshots++;//爆头数量++（总经验值）

                                Messenger.Broadcast("ShowHeadShot");
                                Messenger.Broadcast("PlayNiceSound");
                        }
                        Messenger<float>.Broadcast("showEnemyBlood", 0);
                        // The tag changes before the search for living enemies further down, so
                        // that search sees this enemy under ZombieDeathTag.
                        gameObject.tag = ZombieModeManager.ZombieDeathTag;
                        man.Stop();
                        GameData.gCountKilled_DefaultMode++;

                        // Only a Fighting enemy holds a slot in hasFightingGCount. ApplyDamage
                        // moves every other living state into Fighting before calling here.
                        if (zState == SangShiState.Fighting)
                        {
                                GangsterCS.hasFightingGCount--;
                        }
                        zState = SangShiState.Die;

                        MixedModeManager.totalRewardCoins += rewardCoins; //得到击杀怪物的钱
                        // Removing the agent stops pathing, so the body stays where it fell.
                        NavMeshAgent agent = GetComponent("NavMeshAgent") as NavMeshAgent; //删除导航，让其成为躺尸体
                        if (agent)
                        {
                                Destroy(agent);
                        }
                        //判断是否所有的敌人都死亡。
                        GameObject[] aliveZombies = GameObject.FindGameObjectsWithTag(ZombieModeManager.ZombieTag);
                        // The wave ends when no object carries the living tag. killedCount covers
                        // all waves, so the game is won only once the total reaches needKillCount;
                        // otherwise another batch is requested.
                        if (aliveZombies.Length == 0)
                        {
                                if (MixedModeManager.killedCount >= MixedModeManager.needKillCount)
                                {
                                        Player.bGameOver = true;
                                        GameOverC.bWin = true;
                                        Messenger.Broadcast("showGameOver");
                                        Messenger.Broadcast("updatePlayData"); //保存数据
                                }
                                else //不够数量立即产生更多的敌人
                                {
                                        Messenger.Broadcast("CreateGangstersExOnMixedMode");
                                }
                        }
                }
                else
                {
                        // Remaining health as a fraction of 100. Example: 62.5 shows as 0.625.
                        Messenger<float>.Broadcast("showEnemyBlood", 0.01f * zBlood);
                }
        }

        /// <summary>
        /// 计算2个坐标的距离
        /// </summary>
        /// <param name="pos1">位置1</param>
        /// <param name="pos2">位置2</param>
        /// <returns>距离</returns>
        private float Distance2Pos(Vector3 pos1, Vector3 pos2)
        {
                // Vector3 is a struct, so the caller's vectors are unchanged. Setting both heights
                // to 0 makes this a ground-plane distance: (0,5,0) to (3,0,4) gives 5.
                pos1.y = pos2.y = 0;
                return Vector3.Distance(pos1, pos2);
        }
}
