/*
 * Drives one computer-controlled character through a per-frame task state machine. LateUpdate
 * clears the character's input, runs the logic method for currentTask, then turns the
 * NavMeshAgent's velocity into forward and side input. Logic methods switch tasks by assigning
 * currentTask, and a task of None makes the next frame pick a leader, goal point, random target or
 * free camp spot. A throttled look pass finds the nearest visible enemy and writes enemy,
 * lastSeenEnemyPos and timeSinceSeenEnemy, which aiming, chasing and inspecting all read. Death
 * frees the claimed camp spot, removes the agent and rolls item drops by game mode.
 */
using UnityEngine;
using UnityEngine.AI;

public class CharacterAI : MonoBehaviour
{
    /// <summary>
    /// Rolled in Start: a fixed 0.1 or a uniform value in 0.1–1.0, and often 0 in maze games.
    /// </summary>
    public float hearingScale = 1.0f;
    /// <summary>
    /// Full view angle in degrees; Start turns it into fieldOfViewDot once, so later changes do not
    /// affect sight unless that dot is recomputed.
    /// </summary>
    public float fieldOfView = 180f;
    /// <summary>
    /// Top turn rate handed to aimTowards; it is scaled by frame time and game speed, so at 50
    /// frames per second one frame allows 5.2 degrees.
    /// </summary>
    float aimAngleChangeSpeed = 260f; //260 degrees per second



    /// <summary>
    /// Selects which logic method LateUpdate runs; None makes the next frame choose a fresh goal.
    /// </summary>
    public AITask currentTask;
    public NavMeshAgent agent;
    static public float PATH_REFRESH_INTERVAL = 15f;

    /// <summary>
    /// Empty scene object created in Start and moved to lastSeenEnemyPos on every aim.
    /// </summary>
    GameObject target_dummy;
    float navRefreshTime;
    public float yawCorrection = 0f;

    bool bFollow;
    public Character myLeader;
    public ItemType wantedWeapon;

    float elapsedLook = 0f;
    static public float LOOK_REFRESH_INTERVAL = 1f;

    int nextPoint = 0;
    public Character ch;


    public string nickName;

    public GameObject target;

    public AI_CampSpot target_campSpot;
    public GoalPoint target_goalPoint;
    public AI_RandomTarget target_random;

    internal VehicleAI myVeh;


    CharacterInput ci;
    CharacterClothes cc;
    /// <summary>
    /// Seconds since the look pass last confirmed an enemy. It starts large so a new AI neither
    /// shoots nor chases, drops to 0 on each sighting, and is pushed far up when the enemy dies or
    /// turns invisible; tasks compare it with 0.01, 0.05, 0.2 and 2.
    /// </summary>
    public float timeSinceSeenEnemy = 999f;
    /// <summary>
    /// Firing window: aimAndShootEnemy sets attack only while timeSinceSeenEnemy is below this.
    /// </summary>
    float howLongShootAfterSeen = 0.05f;

    /// <summary>
    /// Last known ground state; LateUpdate compares it with the off-mesh-link flag to detect
    /// landing.
    /// </summary>
    bool bOnGround = true;


    Ray seeRay = new Ray();
    /// <summary>
    /// One buffer shared by every AI's sight raycasts; each call's hits are read before the next
    /// call, and hits beyond 32 are not reported.
    /// </summary>
    public static RaycastHit[] hits = new RaycastHit[32];


    /// <summary>
    /// Snapshot of one possible enemy from the cheap view check, keeping the direction and distance
    /// that the later ray test needs.
    /// </summary>
    private class EnemyCandidate {
        public Character ch;
        public Vector3 lastSeeDelta;
        public Vector3 lastSeeDir;
        public float lastSeeDist;
    }
    /// <summary>
    /// Reused candidate pool: entries are created on first use and kept, so a look pass stops
    /// allocating once filled, and at most 64 characters are considered per pass.
    /// </summary>
    EnemyCandidate[] cands = new EnemyCandidate[64];
    /// <summary>
    /// Sort order for candidates: non-null entries by ascending distance, nulls last. Distances 12,
    /// null, 4 sort as 4, 12, null.
    /// </summary>
    static int compareByDistance(EnemyCandidate x, EnemyCandidate y) {
        if (x == null) {
            if (y == null) return 0;
            else return +1;
        } else {
            if (y == null) return -1;
            else 
            return x.lastSeeDist.CompareTo(y.lastSeeDist);
        }
    }

    /// <summary>
    /// Cosine of half the field of view: 180 degrees gives 0, so only targets in the forward half
    /// pass; 360 gives -1, so every direction passes.
    /// </summary>
    public float fieldOfViewDot;
    public Character enemy;
    /// <summary>
    /// Point the AI aims at and walks to; updated on sightings, when the enemy is very close, and
    /// for a player during the first second of an inspect.
    /// </summary>
    Vector3 lastSeenEnemyPos = Vector3.zero;

    [HideInInspector]
    internal float accuracyMultiplier = 1f;

    float moveTowardsEnemyIfDistLargerThan;
    float moveAwayFromEnemyIfDistSmallerThan;


    /// <summary>
    /// Movement-disabled is just the HoldPositionForever task; clearing it sets the task to None,
    /// so the next frame picks a new goal.
    /// </summary>
    public bool bMovementDisabled {
        get {
            return currentTask == AITask.HoldPositionForever;
        }
        set {
            if (value) currentTask = AITask.HoldPositionForever;
            else currentTask = AITask.None;
        }
    }


    /// <summary>
    /// Picks a cloth color id in 0..clothColorNum-1, since the int Range excludes its upper bound.
    /// </summary>
    Color getRandomColor() {
        int id = Random.Range(0, System_Main.clothColorNum);
        return System_Main.ClothColorIdToColor(id);
    }

    /// <summary>
    /// Rebuilds the agent's path: it saves the destination, toggles the agent off and on, warps it
    /// onto its own position, and only if that leaves it on the navmesh clears the path and
    /// requests the saved destination again with automatic repathing.
    /// </summary>
    internal void internalPathRefresh() {
        if (agent != null) {

            var dest = agent.destination;
            agent.enabled = false;
            agent.enabled = true;
            agent.Warp(agent.transform.position);
            if (agent.isOnNavMesh) {
                agent.ResetPath();
                agent.SetDestination( Vector3.zero );
                agent.autoRepath = true;
                agent.SetDestination(dest);
            }
        }
    }

    /// <summary>
    /// Schedules three refreshes by method name at 0.1, 0.5 and 1 second after one mesh change;
    /// renaming internalPathRefresh breaks these string-based Invoke calls without a compile error.
    /// </summary>
    internal void onNavmeshModified() {
        Invoke("internalPathRefresh", 0.1f);
        Invoke("internalPathRefresh", 0.5f);
        Invoke("internalPathRefresh", 1.0f);

    }

    public void setAngles(Vector3 eu) {
        this.agent.transform.eulerAngles = eu;
    }
    internal void setMovementDisabled(bool newBDisableMovement) {
        bMovementDisabled = newBDisableMovement;
    }

    /// <summary>
    /// Warps the agent instead of moving the transform, so the agent's own position follows the
    /// move.
    /// </summary>
    internal void setPosition(Vector3 newPos) {
        agent.Warp(newPos);
    }

    /// <summary>
    /// Shared counter that gives each AI instance a distinct id in creation order.
    /// </summary>
    static int nextAIUniqueID = 0;
    int myUniqueID;

    /// <summary>
    /// Reports this follower's destruction to its leader, the counterpart of setLeader adding it.
    /// </summary>
    void OnDestroy() {
        if (myLeader != null)
            myLeader.onFollowerDeath(this);
    }

    /// <summary>
    /// Takes the next unique id, and links the character back to this AI when ch was assigned
    /// before Start looks it up.
    /// </summary>
    void Awake()
    {
        myUniqueID = nextAIUniqueID;
        nextAIUniqueID++;

        if (ch != null)
            ch.myAI = this;
    }

    void Start()
    {
        // AIs that drive a vehicle skip all on-foot setup.
        if (myVeh != null)
            return;

        if(isQueen()) {
            nickName = PlayerCharacter.getQueenName();
            gameObject.name = "AI_" + ch.team + "_" + nickName;
        } else {
            nickName = CharacterNames.getRandomNameAnyStyle();
            gameObject.name = "AI_" + ch.team + "_" + nickName;
        }

        // Keep-away and approach distances: in zombie games the AI backs off below 5–8 m and the
        // approach threshold lies 1–25 m beyond that; elsewhere it backs off below 2 m and
        // approaches beyond 3–10 m.
        if (GameMode_Base.isZombieGame()) {
            moveAwayFromEnemyIfDistSmallerThan = UnityEngine.Random.Range(5f, 8f);
            moveTowardsEnemyIfDistLargerThan = moveAwayFromEnemyIfDistSmallerThan + UnityEngine.Random.Range(1, 25f);
        } else {
            moveAwayFromEnemyIfDistSmallerThan = 2f;
            moveTowardsEnemyIfDistLargerThan = UnityEngine.Random.Range(3f, 10f);
        }

        // Rolls 0..9; 6 to 9 (four in ten) give a fixed 0.1, any other roll a uniform value in
        // 0.1–1.0.
        if (Random.RandomRange(0,10) > 5)
            hearingScale = 0.1f;
        else
            hearingScale = Random.RandomRange(0.1f, 1.0f);

        // In maze games rolls 4 to 9 (six in ten) override that with 0.
        if (GameMode_Base.aiGameMode == AIGameMode.MazeGame && Random.Range(0,10) > 3) {
            hearingScale = 0.0f;
        }
        
        target_dummy = new GameObject("target_dummy");


        // Character, input and clothes sit on the same object; ch is looked up here because the
        // code below uses it without null checks.
        ch = GetComponent<Character>();
        if (ch != null)
            ch.myAI = this;

        ci = GetComponent<CharacterInput>();
        cc = GetComponent<CharacterClothes>();

        // Outside team deathmatch and beach defence every AI gets a random shirt, legs and shoes,
        // each in its own random color.
        if (GameMode_Base.aiGameMode != AIGameMode.TeamDeathMatch &&
            GameMode_Base.aiGameMode != AIGameMode.DefendBeach &&
            cc != null) {
            cc.setShirt(cc.getRandomShirtIndex());
            cc.setLegs(cc.getRandomLegsIndex());
            cc.setShoes(cc.getRandomShoesIndex());

            cc.setShirtColor(getRandomColor());
            cc.setLegsColor(getRandomColor());
            cc.setShoesColor(getRandomColor());
        }

        // Tank mode sees all round; beach defence does so on rolls 0 to 7 (eight in ten), else 180
        // degrees.
        if (GameMode_Base.aiGameMode == AIGameMode.TankAttack) {
            fieldOfView = 360f;
        } else if (GameMode_Base.aiGameMode == AIGameMode.DefendBeach) {
            if (Random.RandomRange(0, 10) < 8) 
                fieldOfView = 360f;
            else
                fieldOfView = 180f;
        }

        // Computed once here; canSee_noRay compares against it.
        fieldOfViewDot = Mathf.Cos(Mathf.Deg2Rad * (fieldOfView * 0.5f));

        ch.setZombieSkinIfNeeded();
        ch.setupSkinForTeamIfRequired();

        // Non-queens get a random helmet on rolls 0 to 24 of 0..99, one time in four.
        if (!isQueen() && Random.RandomRange(0, 100) < 25) {
            CharacterAnimator ca = ch.GetComponent<CharacterAnimator>();
            ca.setHelmet(ItemManager.getRandomHelmetType());
        }

        notifyLeaderAboutHealthChange();

        // In tank or arena mode, or in any scene with a vehicle spawner, the AI gets a sphere
        // collider of radius 0.5 centred 1 m up with a kinematic rigidbody, so physics does not
        // move it.
        if (GameMode_Base.aiGameMode == AIGameMode.TankAttack || 
            GameMode_Base.aiGameMode == AIGameMode.Arena || 
            isThereAnyVehicleSpawner()) {

            SphereCollider sp = gameObject.AddComponent<SphereCollider>();
            sp.radius = 0.5f;
            sp.center = new Vector3(0, 1, 0);

            Rigidbody rb = gameObject.AddComponent<Rigidbody>();
            rb.isKinematic = true;
        }

        gameObject.layer = 21;
        transform.SetParent(transform);
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;

        // Zombies skip the weapon step; makeSureThatAIHasWeapon strips them anyway.
        if(ch.team != AITeam.Zombies)
            makeSureThatAIHasWeapon();
    }

    /// <summary>
    /// Scans all loaded objects of that type on each call and is true when at least one exists.
    /// </summary>
    public static bool isThereAnyVehicleSpawner() {
        var vss = GameObject.FindObjectsOfType<VehicleSpawner>();
        if (vss == null)
            return false;
        if (vss.Length == 0)
            return false;
        return true;
    }

    /// <summary>
    /// Treats the player's current eye position as a fresh sighting and heads there; with
    /// timeSinceSeenEnemy at 0, the inspect task switches to chasing on its next frame.
    /// </summary>
    internal void alertAboutPlayer() {
        if (PlayerCharacter.Singleton == null)
            return;

        Debug.Log("Time: " + Time.time + " alerting about player " + this.name);

        Character och = PlayerCharacter.Singleton.ch;

        enemy = och;
        lastSeenEnemyPos = och.getEyes();
        timeSinceSeenEnemy = 0f;
        startInspectEnemyPos();
    }

    void makeSureThatAIHasWeapon() {

        // Non-queen zombies stay unarmed: an existing weapon is removed and none is given.
        if(ch.team == AITeam.Zombies && !isQueen()) {
            //remove weapon if already has one
            if (ch.curWeapon != null)
                ch.immediatelyRemoveNextOrCurWeapon();
            return;
        }

        // A current or a pending weapon both count as armed, so no second weapon is queued.
        if(ch.curWeapon != null)
            return;
        if(ch.nextWeapon != null)
            return;

        int weaponId;
        // No wanted weapon means a random gun; otherwise the id for the wanted type.
        if (wantedWeapon == ItemType.None) {
            weaponId = WeaponManager.Singleton.getRandomGunId();
        } else {
            weaponId = WeaponManager.Singleton.getIndexForitemType(wantedWeapon);
        }

        ch.setNextWeapon( WeaponManager.Singleton.instanceWeaponForId(weaponId) );
    }

    /// <summary>
    /// Starts walking to a heard sound unless the AI already has an enemy, holds position or is
    /// heading to a camp spot; without an agent on the navmesh it does nothing.
    /// </summary>
    internal void startInspectSound(Vector3 v) {
        if (enemy != null)
            return;
        if (currentTask == AITask.HoldPositionForever)
            return;
        if (currentTask == AITask.GoToCampSpot)
            return;

        if (agent == null) return;
        if (!agent.isOnNavMesh) return;

        inspectingSoundPos = v;
        currentTask = AITask.InspectSound;
        agent.SetDestination(v);
        agent.stoppingDistance = 1f; //how close to get before giving up
    }


    /// <summary>
    /// Chooses the next task in priority order: follow the leader, go after the player in parachute
    /// and base-building modes, a team goal point, a random target, then a free camp spot. It
    /// returns false only when none exists, and the task then stays None.
    /// </summary>
    bool goToRandomCampSpot() {

        
        // A spot claimed before is freed, whatever comes next.
        clearPrevTarget();
        //if has leaders - go follow leader
        if(myLeader != null) {
            currentTask = AITask.FollowTheLeader;
            return true;
        }

        if (GameMode_Base.aiGameMode == AIGameMode.ParachutesAttack ||
            GameMode_Base.aiGameMode == AIGameMode.BaseBuilding) {
            alertAboutPlayer();
            return true;
        }

        // The goal-point and random-target branches leave target unset; only the camp-spot branch
        // sets it, which clearPrevTarget needs to free the spot later.
        var gp = GoalPoint.GetRandomGoalPointForTeam(ch.team);
       

        if(gp != null) {
            target_campSpot = null;
            target_goalPoint = gp;
            target_random = null;
            currentTask = AITask.GoToGoalPoint;
            return true;
        }

        var rt = AI_RandomTarget.getRandomRandomTarget();

        if (rt != null) {
            target_campSpot = null;
            target_goalPoint = null;
            target_random = rt;
            currentTask = AITask.GoToRandomTarget;
            return true;
        }


        var spot = getRandomCampSpot(ch.team);

        if(spot == null) {
            return false;
        }


        // Claims the spot so getRandomCampSpot skips it for other AIs until clearPrevTarget or
        // death releases it.
        spot.owner = this;
        target_goalPoint = null;
        target_random = null;
        target_campSpot = spot;


        //go to campspot
        currentTask = AITask.GoToCampSpot;
        target = spot.gameObject;

        return true;
    }

    /// <summary>
    /// Claims a free spot like goToRandomCampSpot but places the AI 1 m above it at once; with no
    /// free spot nothing changes.
    /// </summary>
    public void teleportToCampSpot() {
        var spot = getRandomCampSpot(ch.team);

        if (spot == null)
            return;

        spot.owner = this;
        target_campSpot = spot;

        currentTask = AITask.GoToCampSpot;
        target = spot.gameObject;
        agent.Warp(spot.transform.position + Vector3.up);
    }

    /// <summary>
    /// Walks the whole list once from a random start, wrapping around, and returns the first
    /// unowned spot that suits the team and lies in the game zone when a zone exists and it is
    /// required. With 5 spots and start 3 the order is 3, 4, 0, 1, 2; an empty list gives start 0,
    /// no pass, and null.
    /// </summary>
    static public AI_CampSpot getRandomCampSpot(AITeam team, bool bMustBeInSafeZone = true) {

        int startAt = UnityEngine.Random.RandomRange(0, AI_CampSpot.allCampSpots.Count);

        for(int i = 0; i < AI_CampSpot.allCampSpots.Count; i++) {

            int correctedIndex = (i + startAt) % AI_CampSpot.allCampSpots.Count;

            var cs = AI_CampSpot.allCampSpots[correctedIndex];
            // Team-specific spots serve only their own team; other spots serve anyone.
            if (cs.bTeamSpecific && cs.team != team) {
                continue;
            }

            if (bMustBeInSafeZone && System_GameZone.gameZone != null && !System_GameZone.isWithinGameZone(cs.transform.position))
                continue;

            if (cs.owner == null) {
                return cs;
            }
        }

        return null;
    }

    /// <summary>
    /// Releases the owned camp spot, but only when target is set; the camp-spot paths set target
    /// together with the spot.
    /// </summary>
    void clearPrevTarget() {
        if(target != null) {
            if(target_campSpot != null) {
                target_campSpot.owner = null;
            }
            target_campSpot = null;
            target = null;
        }
    }

    /// <summary>
    /// Only beach defence reports this; in other modes it is always false.
    /// </summary>
    public bool isGoingToTeamSpecificCampSpot() {

        if (GameMode_Base.aiGameMode != AIGameMode.DefendBeach)
            return false;

        //get team
        if(target != null && target_campSpot != null && target_campSpot.bTeamSpecific) {
            return true;
        }

        return false;

    }

    /// <summary>
    /// Sends the agent to lastSeenEnemyPos and marks the task; without an agent on the navmesh the
    /// task is left unchanged.
    /// </summary>
    void startInspectEnemyPos() {

        if (agent == null) return;
        if (!agent.isOnNavMesh) return;

        currentTask = AITask.InspectEnemyPos;
        agent.SetDestination(lastSeenEnemyPos);
        agent.stoppingDistance = 1f; //how close to get before giving up
    }



    public bool isQueen() {
        return ch.isQueen();
    }

    /// <summary>
    /// Drops one gold bar 0.25 m above the eyes plus a random offset of up to 0.25 m, spreading
    /// repeated drops; removeTime is passed through unchanged.
    /// </summary>
    public void spawnDroppedGoldbar(float removeTime) {
        Vector3 spawnPos = ch.getEyes() + Vector3.up * 0.25f + 0.25f * UnityEngine.Random.insideUnitSphere;
        ItemManager.Singleton.instantiateItemPickupAndSetupPhysics(ItemType.GoldBar, spawnPos, 1, ItemPickup.getAndIncreaseNetItemCounter(), removeTime);
    }

    /// <summary>
    /// Same placement as the gold bar, for one plank.
    /// </summary>
    public void spawnDroppedWood(float removeTime) {
        Vector3 spawnPos = ch.getEyes() + Vector3.up * 0.25f + 0.25f * UnityEngine.Random.insideUnitSphere;
        ItemManager.Singleton.instantiateItemPickupAndSetupPhysics(ItemType.Plank, spawnPos, 1, ItemPickup.getAndIncreaseNetItemCounter(), removeTime);
    }

    /// <summary>
    /// Rolls 0..9: 6 to 9 give bandages (four in ten), 0 to 5 a first aid kit; the count is 1 or 2
    /// because the int Range excludes 3.
    /// </summary>
    public void spawnRandomMedkitOrBandage(float removeTime) {

        var rnd = UnityEngine.Random.RandomRange(0, 10);

        ItemType t;

        if (rnd > 5) {
            t = ItemType.Bandage;
        } else {
            t = ItemType.FirstAidKit;
        }

        Vector3 spawnPos = ch.getEyes() + Vector3.up * 0.25f + 0.25f * UnityEngine.Random.insideUnitSphere;
        ItemManager.Singleton.instantiateItemPickupAndSetupPhysics(t, spawnPos, UnityEngine.Random.Range(1, 3), ItemPickup.getAndIncreaseNetItemCounter(), removeTime);
    }

    /// <summary>
    /// Frees the camp spot, tears down the agent, informs the leader, then rolls weapon, ammo, med,
    /// gold, wood and bonus drops, several of which end the method early depending on mode and
    /// chance.
    /// </summary>
    public void onCharacterDeath(Character killer) {

        if(target_campSpot != null) {
            //free camping spot
            target_campSpot.owner = null;
            target_campSpot = null;
        }

        // Restarts the ragdoll timer so the first stillness test comes 0.5 s after death.
        timeUntilNextRagdollCheck = 0.5f;

        // Stopped, disabled and destroyed; from now on LateUpdate takes its dead branch, which
        // checks agent for null.
        if(agent != null) {
            if(agent.isOnNavMesh) {
                agent.Stop();
            }
            agent.enabled = false;
            Destroy(agent);
        } else {
            Debug.Log("onCharacterDeath: [" + name + "] agent is null");
        }

        notifyLeaderAboutHealthChange();

        float dropTime;

        // Pickups last 30 s in beach and tank modes, 300 s elsewhere.
        if (GameMode_Base.aiGameMode == AIGameMode.DefendBeach ||
            GameMode_Base.aiGameMode == AIGameMode.TankAttack) {
            dropTime = 30f;
        } else {
            dropTime = 300f; //5 min
        }

        // A queen's drops last 1000 s longer, 1030 or 1300 in total.
        if(isQueen()) {
            dropTime = dropTime + 1000;
        }

        bool bIsDropOutGame = GameMode_Base.aiGameMode == AIGameMode.DropOutGame;

        // Drop-out games remove the weapon and drop nothing at all.
        if (bIsDropOutGame) {
            ch.immediatelyRemoveNextOrCurWeapon();
            return;
        } else {

            // Drops the held weapon type at the eyes, with its full clip size as the amount.
            ItemManager.Singleton.instantiateItemPickupAndSetupPhysics(ch.getCurWeaponItemType(), ch.getEyes(), ch.getCurWewaponMaxClipCount(), ItemPickup.getAndIncreaseNetItemCounter(), dropTime);


            // In beach defence the camera's squared distance decides: within 20 m drops continue;
            // up to about 31.6 m (squared 1000) rolls 6 to 9 end the method; farther always ends
            // it. Ending here also skips removing the held weapon and every later drop.
            if (Camera.main != null) {
                Vector3 dv = Camera.main.transform.position - transform.position;
                
                float dist = dv.sqrMagnitude;

                if (dist < 20 * 20) {
                    //spawn bullets and meds
                } else if (dist < 1000) {
                    if(GameMode_Base.aiGameMode == AIGameMode.DefendBeach && Random.RandomRange(0, 10) > 5)
                        return;
                } else {
                    if (GameMode_Base.aiGameMode == AIGameMode.DefendBeach)
                        return;
                }
            }

            // The held weapon is removed once a pickup of its type exists.
            ch.immediatelyRemoveNextOrCurWeapon();
        }

            // Turns on the helmet's pickup component so the worn helmet can be collected.
            CharacterAnimator ca = GetComponent<CharacterAnimator>();
            if (ca != null && ca.curHelmet != null) {
                var ip = ca.curHelmet.GetComponent<ItemPickup>();
                if (ip != null) {
                    ip.enabled = true;
                }
            }

            // Ammo rolls happen unless the game allows only bazookas or flamers, though a queen
            // always rolls. The chance is 20 in tank, 95 in arena, 75 elsewhere; a queen's is
            // multiplied by 5, reaching 100 or more, so she always drops. The amount is 3 to 6
            // times 25, 75 to 150.
            if((!WeaponManager.Singleton.isOnlyBazookaGame() && !WeaponManager.Singleton.isOnlyFlamerGame()) || isQueen()) {
            int chance;

            if (GameMode_Base.aiGameMode == AIGameMode.TankAttack)
                chance = 20;
            else if (GameMode_Base.aiGameMode == AIGameMode.Arena)
                chance = 95;
            else
                chance = 75;

            if (isQueen()) {
                chance = chance * 5;
            }

            int roll = UnityEngine.Random.RandomRange(0, 100);
            if (roll < chance) {
                Vector3 spawnPos = ch.getEyes() + Vector3.up * 0.25f + 0.25f * UnityEngine.Random.insideUnitSphere;
                ItemManager.Singleton.instantiateItemPickupAndSetupPhysics(ItemType.Ammo_9mm, spawnPos, UnityEngine.Random.Range(3, 7) * 25, ItemPickup.getAndIncreaseNetItemCounter(), dropTime);
            }
        }

        if (isQueen()) {
            spawnDroppedGoldbar(dropTime);
            spawnDroppedGoldbar(dropTime);
        }

        if (GameMode_Base.aiGameMode == AIGameMode.BaseBuilding) {
            spawnDroppedWood(dropTime);
        }

        // Only a kill by the player, of an AI that would attack that player, rolls for meds and a
        // gold bar.
        if ((killer != null) && (killer.myPC != null)) {
            //he was killed by the player

            if (killer != null && killer.myPC != null && shouldAttackOther(killer)) {

                if (PlayerCharacter.Singleton != null) {
                    { //spawn meds according to player's current health
                        int chance = 25; //spawn with 25% chance if player health is at least 50



                        // Below 25 health the chance rises to 75, below 50 to 50.
                        if (PlayerCharacter.Singleton.ch.health < 25f)
                            chance = 75;
                        else if (PlayerCharacter.Singleton.ch.health < 50f)
                            chance = 50;

                        int roll = UnityEngine.Random.RandomRange(0, 100);
                        if (roll < chance) {
                            spawnRandomMedkitOrBandage(dropTime);
                        }
                    }
                }

                {
                    // Gold bar chance is 40 in tank, arena and beach modes, 75 elsewhere.
                    int chance;
                    if (GameMode_Base.aiGameMode == AIGameMode.TankAttack || GameMode_Base.aiGameMode == AIGameMode.Arena || GameMode_Base.aiGameMode == AIGameMode.DefendBeach)
                        chance = 40;
                    else
                        chance = 75;
                    int roll = UnityEngine.Random.RandomRange(0, 100);
                    if (roll < chance) {
                        spawnDroppedGoldbar(dropTime);
                    }
                }
            }
        }

        // Arena deaths add a med on roll 9 of 0..9, one in ten.
        if(GameMode_Base.aiGameMode == AIGameMode.Arena && Random.RandomRange(0, 10) > 8) {
            spawnRandomMedkitOrBandage(dropTime);
        }


        // A queen always drops three med rolls' worth of items.
        if (isQueen()) {
            spawnRandomMedkitOrBandage(dropTime);
            spawnRandomMedkitOrBandage(dropTime);
            spawnRandomMedkitOrBandage(dropTime);
        }

        // Rolls above 10 (89 of 100) end here, so only 11 in 100 tank-mode deaths reach the bonus
        // loot.
        if (GameMode_Base.aiGameMode == AIGameMode.TankAttack && UnityEngine.Random.RandomRange(0, 100) > 10)
            return;

        // Multiplier for the bonus item count: 3 for a queen, 2 in maze games, else 1.
        int w;
        if (isQueen())
            w = 3;
        else if (GameMode_Base.aiGameMode == AIGameMode.MazeGame)
            w = 2;
        else
            w = 1;

        // Bonus loot comes on rolls 76..99, 24 in 100. The count is Range(w, 3w) with an exclusive
        // top: 1–2 items for w 1, 2–5 for w 2, 3–8 for a queen; each item is ammo (60–120), a
        // bandage, a first aid kit or pills, with equal odds.
        if (Random.RandomRange(0, 100) > 75) {
            int dropCount = UnityEngine.Random.Range(w, 3 * w);
            for (int i = 0; i < dropCount; i++) {
                int dropKind = UnityEngine.Random.RandomRange(0, 4);

                if (dropKind == 0) {
                    Vector3 spawnPos = ch.getEyes() + Vector3.up * 0.25f + 0.25f * UnityEngine.Random.insideUnitSphere;
                    ItemManager.Singleton.instantiateItemPickupAndSetupPhysics(ItemType.Ammo_9mm, spawnPos, UnityEngine.Random.Range(2, 5) * 30, ItemPickup.getAndIncreaseNetItemCounter(), dropTime);
                } else if (dropKind == 1) {
                    Vector3 spawnPos = ch.getEyes() + Vector3.up * 0.25f + 0.25f * UnityEngine.Random.insideUnitSphere;
                    ItemManager.Singleton.instantiateItemPickupAndSetupPhysics(ItemType.Bandage, spawnPos, 1, ItemPickup.getAndIncreaseNetItemCounter(), dropTime);
                } else if (dropKind == 2) {
                    Vector3 spawnPos = ch.getEyes() + Vector3.up * 0.25f + 0.25f * UnityEngine.Random.insideUnitSphere;
                    ItemManager.Singleton.instantiateItemPickupAndSetupPhysics(ItemType.FirstAidKit, spawnPos, 1, ItemPickup.getAndIncreaseNetItemCounter(), dropTime);
                } else if (dropKind == 3) {
                    Vector3 spawnPos = ch.getEyes() + Vector3.up * 0.25f + 0.25f * UnityEngine.Random.insideUnitSphere;
                    ItemManager.Singleton.instantiateItemPickupAndSetupPhysics(ItemType.Pills, spawnPos, 1, ItemPickup.getAndIncreaseNetItemCounter(), dropTime);
                }
            }
        }
    }

    /// <summary>
    /// Only followers of a leader may sprint.
    /// </summary>
    public bool canSprint() {
        if (myLeader == null)
            return false;

        return true;
    }

    /// <summary>
    /// Walks to the random target and switches to a chase as soon as a living enemy is known; a
    /// destroyed target resets the task. The destination is sent every frame, tracking the target's
    /// current position.
    /// </summary>
    void logic_GoToRandomTarget() {
        if(target_random == null) {
            currentTask = AITask.None;
            return;
        }

        updateLookInterval();

        checkForEnemyDeath();

        if (enemy != null) {
            currentTask = AITask.ChaseAndAttackEnemy;
            return;
        }

        lerpYawTowardsDefault();
        agent.SetDestination(target_random.transform.position);
    }

    /// <summary>
    /// Unlike the other travel tasks it aims and fires on the way, and breaks off to chase only
    /// when the enemy is within 10 m and nearer than the spot: enemy 8 m with the spot 30 m away
    /// switches, enemy 8 m with the spot 5 m away keeps going.
    /// </summary>
    void logic_GoToCampSpot() {
        if(target_campSpot == null) {
            currentTask = AITask.None;
            return;
        }

        updateLookInterval();

        checkForEnemyDeath();
        aimAndShootEnemy();

        if (enemy != null) {
            // lastDistToEnemy was just refreshed by aimAndShootEnemy above, so this order matters.
            lastDistToTarget = Vector3.Distance(transform.position, target_campSpot.transform.position);
            if (lastDistToEnemy < 10f && lastDistToTarget > lastDistToEnemy) {
                Debug.Log("" + gameObject.name + " decided to abandon campspot route and chase enemy!");
                currentTask = AITask.ChaseAndAttackEnemy;
                return;
            }
        } else {
            lerpYawTowardsDefault();
        }

        agent.SetDestination(target_campSpot.transform.position);

        // On arrival the AI holds position for good and keeps its claim on the spot.
        if (hasReachedDestination()) {
            currentTask = AITask.HoldPositionForever;
        }
        
    }

    /// <summary>
    /// Arrived means no path is still being computed, the remaining distance is within
    /// stoppingDistance, and the agent either has no path or has fully stopped.
    /// </summary>
    bool hasReachedDestination() {
        if (!agent.pathPending) {
            if (agent.remainingDistance <= agent.stoppingDistance) {
                if (!agent.hasPath || agent.velocity.sqrMagnitude == 0f) {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Follows the leader's current position each frame, switching to a chase when a living enemy
    /// is known and to None when the leader is gone.
    /// </summary>
    void logic_FollowTheLeader() {
        if(myLeader == null) {
            currentTask = AITask.None;
            return;
        }

        updateLookInterval();

        checkForEnemyDeath();

        if(enemy != null) {
            currentTask = AITask.ChaseAndAttackEnemy;
            return;
        }

        lerpYawTowardsDefault();
        agent.SetDestination(myLeader.transform.position);
    }

    /// <summary>
    /// Walks to the goal point the same way, resetting to None when it is destroyed.
    /// </summary>
    void logic_GoToGoalPoint() {
        if (target_goalPoint == null) {
            currentTask = AITask.None;
            return;
        }

        updateLookInterval();

        checkForEnemyDeath();
        if (enemy != null) {
            currentTask = AITask.ChaseAndAttackEnemy;
            return;
        }

        lerpYawTowardsDefault();
        agent.SetDestination(target_goalPoint.transform.position);
    }

    /// <summary>
    /// Forgets a dead enemy and sets the time since sighting very high, so a chase turns into
    /// inspecting and no shot is fired.
    /// </summary>
    void checkForEnemyDeath() {
        if(enemy != null) {
            if(enemy.isAlive() == false) {
                timeSinceSeenEnemy = 9999f;
                enemy = null;
            }
        }
    }
    /// <summary>
    /// Walks to the last seen enemy position; queens go back to following their leader instead.
    /// </summary>
    void logic_inspectEnemyPos() {

        if(isQueen()) {
            currentTask = AITask.FollowTheLeader;
            return;
        }

        updateLookInterval();

        // Under 0.01 means the look pass just reset the time to 0, a new sighting.
        if(timeSinceSeenEnemy < 0.01f) {
            currentTask = AITask.ChaseAndAttackEnemy;
            return;
        }


        // Reaching the spot without a sighting ends the task, so the next frame chooses a new
        // goal.
        if(checkForTargetReached()) {
            currentTask = AITask.None;
            return;
        }

        // For a player enemy the spot follows the player's transform during the first second after
        // the sighting, heading where the player went rather than where it was seen.
        if(enemy != null && enemy.myPC != null && (timeSinceSeenEnemy < 1f)) {
            lastSeenEnemyPos = enemy.transform.position;
        }

        lerpYawTowardsDefault();
        agent.SetDestination(lastSeenEnemyPos);
    }

    /// <summary>
    /// Walks to the heard sound with the same queen, new-sighting and arrival rules as the enemy
    /// inspect.
    /// </summary>
    void logic_inspectSoundPos() {
        
        if (isQueen()) {
            currentTask = AITask.FollowTheLeader;
            return;
        }

        updateLookInterval();

        if (timeSinceSeenEnemy < 0.01f) {
            currentTask = AITask.ChaseAndAttackEnemy;
            return;
        }


        if (checkForTargetReached()) {
            currentTask = AITask.None;
            return;
        }

        lerpYawTowardsDefault();
        agent.SetDestination(inspectingSoundPos);
    }

    /// <summary>
    /// After 0.2 s without a sighting the chase becomes a walk to the last seen spot. Otherwise it
    /// aims and shoots; a non-zombie within 10 m of a zombie backs away, and every other case
    /// closes in. lastDistToEnemy is measured by aimAndShootEnemy just before it is read.
    /// </summary>
    void logic_chaseAndAttackEnemy() {

        updateLookInterval();

        if(timeSinceSeenEnemy > 0.2f) {
            startInspectEnemyPos();
            return;
        }

        aimAndShootEnemy();

        //move towards enemy
        if ((ch.team != AITeam.Zombies) && (enemy != null) && (enemy.team == AITeam.Zombies) && (lastDistToEnemy < 10f)) {
            moveAwayFromEnemy();
        } else {
            moveTowardsEnemy();
        }

        checkForEnemyDeath();
    }

    /// <summary>
    /// Turns the local yaw back toward 0 at up to 360 degrees per second, undoing the turn that
    /// aiming applied.
    /// </summary>
    void lerpYawTowardsDefault() {

        Vector3 eu = transform.localEulerAngles;
        eu.y = Mathf.MoveTowardsAngle(eu.y, 0f, Time.deltaTime * 360f);
        transform.localEulerAngles = eu;
    }


    /// <summary>
    /// Aims and shoots at lastSeenEnemyPos, and the agent is stopped again on every frame.
    /// </summary>
    void logic_holdPositionForever() {
        updateLookInterval();

        aimAndShootEnemy();



        agent.Stop();
    }

    /// <summary>
    /// Arrival test with 0.25 m slack past stoppingDistance: with stoppingDistance 1 it is true
    /// below 1.25 m.
    /// </summary>
    bool checkForTargetReached() {
        //check if target has reached

        if (agent.remainingDistance < (agent.stoppingDistance + 0.25f)) {
            return true;
        }

        return false;
    }

    void logic_default() {

    }

    /// <summary>
    /// Runs the look pass, the weapon check and the same-team cleanup only once accumulated time
    /// exceeds an interval. The base is 0.4 s once the enemy has been unseen for over 2 s, else
    /// LOOK_REFRESH_INTERVAL, and it is multiplied by distance band from the main camera.
    /// </summary>
    void updateLookInterval() {
        float interval;
        if (timeSinceSeenEnemy > 2f)
            interval = 0.4f;
        else
            interval = LOOK_REFRESH_INTERVAL;

        // Without a main camera the look pass never runs and elapsedLook stops advancing.
        if (Camera.main == null)
            return;

        const float LOD00_SQR_DIST = 50 * 50;
        const float LOD01_SQR_DIST = 100 * 100;
        const float LOD02_SQR_DIST = 150 * 150;

        // Doubling the squared distance pulls each band in, so they end at about 35, 71 and 106 m
        // instead of 50, 100 and 150. At 40 m, 1600 × 2 = 3200 falls in band 1, and a 0.4 s base
        // becomes 1.6 s.
        float d = (transform.position - Camera.main.transform.position).sqrMagnitude * 2f;


        int lookLOD;
        if (d < LOD00_SQR_DIST) {
            lookLOD = 0;
        } else if (d < LOD01_SQR_DIST) {
            lookLOD = 1;
            interval *= 4;
        } else if (d < LOD02_SQR_DIST) {
            lookLOD = 2;
            interval *= 7;
        } else {
            lookLOD = 3;
            interval *= 10;
        }

        // elapsedLook is reset to 0 rather than reduced, so time past the interval is dropped.
        if (elapsedLook > interval) {

            elapsedLook = 0f;

            updateLook(lookLOD);

            //ensure that is has weapon
            if(GameMode_Base.aiGameMode != AIGameMode.DropOutGame)
                makeSureThatAIHasWeapon();

            //zombie game - if has enemy - but enemy has the same team. forget it
            if(GameMode_Base.isZombieGame()&& enemy != null && enemy.team == ch.team) {
                enemy = null;
            }

        } else {
            // Advances by game-scaled time, so slow motion slows looking too.
            elapsedLook += Time.deltaTime * System_Main.gameSpeed;
        }
    }

    float timeUntilNextRagdollCheck = 0.5f;


    /// <summary>
    /// Every 0.5 s it walks the ragdoll bodies in order; the first one still moving faster than
    /// about 0.003 m/s ends the check. Bodies checked before it gain 0.15 linear and angular drag
    /// each time, damping them over repeated checks, and once every body is still the ragdoll is
    /// removed.
    /// </summary>
    void updateAutoRagdollRemoval() {
        if (ch == null)
            return;

        if (ch.ragdollBodies == null)
            return;

        timeUntilNextRagdollCheck -= Time.deltaTime;

        if (timeUntilNextRagdollCheck > 0f) {
            return;
        }
        timeUntilNextRagdollCheck = 0.5f;

        for (int i = 0; i < ch.ragdollBodies.Length; i++) {
            Rigidbody ragdollBody = ch.ragdollBodies[i];
            //if any object is moving:
            if (ragdollBody.velocity.sqrMagnitude > 0.00001f) {
                return;
            }

            //make it less and less stable
            ragdollBody.drag += 0.15f;
            ragdollBody.angularDrag += 0.15f;
        }

        ch.removeRagdoll();
    }

    /// <summary>
    /// Cleared by LateUpdate on every living, on-mesh frame.
    /// </summary>
    public bool bOnNavPath = false;
    Vector3 lastDirToPathPoint;

    /// <summary>
    /// Target of the sound inspect, set by startInspectSound.
    /// </summary>
    Vector3 inspectingSoundPos;
    /// <summary>
    /// Eye distance to lastSeenEnemyPos, written by aimAndShootEnemy and read by chase and
    /// camp-spot logic in the same frame.
    /// </summary>
    public float lastDistToEnemy;






    /// <summary>
    /// Gates run in order: paused time does nothing, near-zero game speed freezes the agent,
    /// vehicle AIs are skipped, dead ones run ragdoll removal, and burning ones stop with no task
    /// logic. Then come parachute descent, the navmesh check, input reset, task logic and movement
    /// input.
    /// </summary>
    void LateUpdate() {
        if (Time.timeScale < 0.01f) {
            return;
        }

        if(System_Main.gameSpeed < 0.01f) {
            if(agent != null) {
                agent.speed = 0f;
                agent.velocity = Vector3.zero;
            }
            return;
        }

        if (myVeh != null)
            return;

        if (!ch.isAlive()) {
            updateAutoRagdollRemoval();

            if (agent != null) {
                agent.speed = 0f;
                agent.velocity = Vector3.zero;
            }
            return;
        }

        if (ch.isBurning()) {
            if (agent != null) {
                agent.speed = 0f;
            }

            return;
        }

        //handle parachute
       if(ch.parachute != null) {
            // paraVel points from paraTarget to the AI; the AI moves against it at 15 m/s, toward
            // the target.
            Vector3 moveP = transform.position - paraTarget;
            paraVel = moveP;

            // A negative y means the AI has dropped below the target: it lands by snapping to the
            // nearest navmesh point within 10000 m, or is killed with zone damage when none
            // exists, then the parachute is removed and the task reset.
            if (paraVel.y < 0f) {
                //SamplePosition
                NavMeshHit hit;
                if (NavMesh.SamplePosition(transform.position, out hit, 10000f, NavMesh.AllAreas)) {
                    agent.Warp(hit.position);
                    transform.localPosition = Vector3.zero;
                } else {
                    ch.applyDamage_offline(null, 1000000f, ItemType.Zone, transform.position);
                }

                currentTask = AITask.None;

                ch.detachParachute();

                return;
            }

            float moveSpeed = 15f;

            paraVel.Normalize();
            transform.Translate(-paraVel * Time.deltaTime * moveSpeed);


            // On the first parachute frame the task is marked and the landing point is sampled
            // once as the nearest navmesh point.
            if (currentTask != AITask.Parachute) {
                currentTask = AITask.Parachute;

                //SamplePosition
                NavMeshHit hit;
                if(NavMesh.SamplePosition(transform.position, out hit, 10000f, NavMesh.AllAreas)) {
                    paraTarget = hit.position;
                }
                
            }

            return;
        }



        //not on NAV mesh - cannot do pathfinding
        if (!agent.isOnNavMesh)
            return;

        // Walking speed is 3 for a queen, 2 for everyone else.
        agent.speed = isQueen() ? 3f : 2f;



        // Off-mesh links count as airborne; on landing, velocity and path are cleared and the
        // destination set to the current spot, stopping leftover link motion before the task sets
        // a new one.
        bool bNewOnGround = !agent.isOnOffMeshLink;

        if(bOnGround != bNewOnGround) {
            //changed
            if (bNewOnGround) { //touched the ground again
                agent.velocity = Vector3.zero;
                agent.Stop();
                agent.SetDestination(agent.transform.position);
                agent.Resume();
            }

            bOnGround = bNewOnGround;
        }
        ch.bOnGround = bOnGround;
        if (!bOnGround) {
            // Crossing a link runs at speed 10.
            agent.speed = 10f;
        }
        // Inputs are cleared every frame so each task sets only the ones it needs; any input not
        // set this frame stays off.
        bOnNavPath = false;
        ci.bAttack = false;
        ci.bAim = false;
        ci.bSprint = false;
        ci.forwardMove = 0f;
        ci.sideMove = 0f;

        switch(currentTask) {
            case AITask.GoToCampSpot:
                logic_GoToCampSpot();
                break;
            case AITask.GoToGoalPoint:
                logic_GoToGoalPoint();
                break;
            case AITask.GoToRandomTarget:
                logic_GoToRandomTarget();
                break;
            case AITask.InspectSound:
                logic_inspectSoundPos();
                break;
            case AITask.ChaseAndAttackEnemy:
                logic_chaseAndAttackEnemy();
                break;
            case AITask.InspectEnemyPos:
                logic_inspectEnemyPos();
                break;
            case AITask.HoldPositionForever:
                logic_holdPositionForever();
                break;
            case AITask.FollowTheLeader:
                logic_FollowTheLeader();
                break;
            // With no task a new goal is chosen; if none exists the AI still looks around and
            // starts a chase on a fresh sighting.
            case AITask.None:
                if(!goToRandomCampSpot()) {
                    updateLookInterval();
                    if (timeSinceSeenEnemy < 0.01f) {
                        currentTask = AITask.ChaseAndAttackEnemy;
                        return;
                    }
                }
                break;
        }

        // Runs after the task logic, so input reflects the destination just set.
        simulateCharacterMovement();
    }


    /// <summary>
    /// Projects the agent's velocity direction onto the body's forward and right axes, giving
    /// inputs from -1 to 1; moving 45 degrees to the right gives about 0.71 forward and 0.71 side.
    /// Speeds under about 0.32 m/s (squared 0.1) count as standing.
    /// </summary>
    void simulateCharacterMovement() {
        if(agent != null) {
            Vector3 agVel = agent.velocity;

            if(agVel.sqrMagnitude < 0.1f) {
                ci.forwardMove = 0f;
                ci.sideMove = 0f;
            } else {

                agVel.Normalize();
                float forwardDot = Vector3.Dot(agVel, transform.forward);
                float sideDot = Vector3.Dot(agVel, transform.right);


                ci.forwardMove = forwardDot;
                ci.sideMove = sideDot;
            }
        }
    }


    /// <summary>
    /// While moving, casts 1 m ahead from the eyes on the Default layer and opens a closed Door
    /// found on the hit object or its parent.
    /// </summary>
    void doDoorOpening() {
        if (Mathf.Abs(ci.forwardMove) > 0.1f) {
            Ray ra = new Ray(ch.getEyes(), transform.forward);
            RaycastHit rh;
            if(Physics.Raycast(ra, out rh, 1f, LayerMask.GetMask(new string[] {"Default"}))) {
                //something is in front of you, force opening!
                GameObject hitObj = rh.collider.gameObject;

                Door d = hitObj.GetComponent<Door>();
                if(d == null && hitObj.transform.parent != null) {
                    d = hitObj.transform.parent.GetComponent<Door>();
                }

                if(d != null) {
                    if(d.isClosed()) {
                        d.startOpening();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Aims at lastSeenEnemyPos on every call, even without an enemy. An enemy within about 2.83 m
    /// horizontally (squared 8) has its eye position refreshed here every frame, while the look
    /// pass may be seconds apart.
    /// </summary>
    void aimAndShootEnemy() {
        if(enemy != null) {
            Vector3 dv = enemy.transform.position - transform.position;
            dv.y = 0f;
            if(dv.sqrMagnitude < 8f) {
                lastSeenEnemyPos = enemy.getEyes();
            }
        }



        ci.bAim = true;
        float aimError = aimTowards(lastSeenEnemyPos, aimAngleChangeSpeed);

        target_dummy.transform.position = lastSeenEnemyPos;

        Vector3 dv2 = ch.getEyes() - lastSeenEnemyPos;
        lastDistToEnemy = dv2.magnitude;

        // Fires when the combined yaw and pitch error is under 25 degrees or the target is under 2
        // m away, but only within howLongShootAfterSeen of the last sighting; an unarmed AI also
        // needs to be within 5 m.
        if (aimError < 25 || lastDistToEnemy < 2) {
            if(timeSinceSeenEnemy < howLongShootAfterSeen) {
                if(ch.curWeapon != null) {
                    ci.bAttack = true;
                } else {
                    if (dv2.magnitude < 5f) {
                        ci.bAttack = true;
                    } else {
                        ci.bAttack = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sets a destination 5 m straight away from the enemy on the horizontal plane. Normalize
    /// yields zero for a near-zero vector, so when the enemy stands on the AI's spot it backs off
    /// along its own rear instead.
    /// </summary>
    void moveAwayFromEnemy() {
        float distance = 5f;
        agent.stoppingDistance = 2;

        Vector3 dv = transform.position - lastSeenEnemyPos;
        dv.y = 0;
        dv.Normalize();

        if (dv.sqrMagnitude < 0.1f) {
            dv = -transform.forward;
        }

        agent.SetDestination(transform.position + dv * distance);
    }

    /// <summary>
    /// Armed AIs, and every AI in drop-out games, stop 5 m short; unarmed ones walk all the way.
    /// Once inside the stopping distance the body turns toward the enemy.
    /// </summary>
    void moveTowardsEnemy() {
        
        if (ch.curWeapon != null || GameMode_Base.aiGameMode == AIGameMode.DropOutGame) {

            agent.stoppingDistance = 5; //stop moving when enough
            agent.SetDestination(lastSeenEnemyPos);

        } else {
            agent.stoppingDistance = 0;
            agent.SetDestination(lastSeenEnemyPos);
        }


        if (agent.remainingDistance < agent.stoppingDistance) {
            InstantlyTurn(lastSeenEnemyPos);
        }
    }

    /// <summary>
    /// Stops and turns toward the enemy when canMoveTowardsEnemy forbids approaching.
    /// </summary>
    void logicWhileSeeEnemy() {
        if (!canMoveTowardsEnemy()) {
            agent.Stop();
            InstantlyTurn(lastSeenEnemyPos);
        }
    }

    /// <summary>
    /// Each call rotates a fraction Time.deltaTime × 2 of the remaining angle toward the point, 4%
    /// at 50 frames per second, so facing converges over many frames. Points within 0.01 m
    /// horizontally are skipped, as LookRotation needs a nonzero direction.
    /// </summary>
    void InstantlyTurn(Vector3 destination) {
        float speed = 2f;

        Vector3 direction = destination - agent.transform.position;
        direction.y = 0;

        if (Mathf.Abs(direction.x) < 0.01f && Mathf.Abs(direction.z) < 0.01f) {
            //do not do anything
            return;
        }

        Vector3 dirNormalied = direction.normalized;
        Quaternion toRotation = Quaternion.LookRotation(dirNormalied);
        agent.transform.rotation = Quaternion.Slerp(agent.transform.rotation, toRotation, Time.deltaTime * speed);
    }

    /// <summary>
    /// Camp-spot AIs never approach. A follower more than 20 m from its leader approaches only an
    /// enemy within 20 m of that leader, and followers ignore bMovementDisabled; everyone else
    /// approaches unless movement is disabled.
    /// </summary>
    bool canMoveTowardsEnemy() {
        if (target_campSpot != null)
            return false;


        if(myLeader != null) {

            Vector3 dv = myLeader.transform.position - transform.position;

            float leaderSqrDist = dv.sqrMagnitude;

            const float BERSERK_LEADER_RADIUS_SQUARED_DIST = 20 * 20;


            if(leaderSqrDist > BERSERK_LEADER_RADIUS_SQUARED_DIST) { //leader is more than 20 meters away
                Vector3 dv2 = myLeader.transform.position - lastSeenEnemyPos;
                float leaderToEnemySqrDist = dv2.sqrMagnitude;

                if (leaderToEnemySqrDist > BERSERK_LEADER_RADIUS_SQUARED_DIST) {
                    //do not move towards enemy!
                    return false;
                }
            }

        

            return true;
        }

        if (bMovementDisabled)
            return false;

        return true;
    }

    /// <summary>
    /// Vertical distance counts one eighth as much: a target 4 m ahead and 8 m up gives 4² + 1² =
    /// 17, inside a radius of 5 (25).
    /// </summary>
    bool isTargetWithinRange(float r) {
        if (target == null) return false;

        float rS = r * r;

        Vector3 v = target.transform.position - transform.position;
        v.y *= 0.125f;

        return rS > v.sqrMagnitude;
    }


    public float timeSinceStuck = 0f;

    #region LastframeValues
    public Vector3 lastDeltaToTarget;
    public float lastDistToTarget;
    Vector3 paraTarget;
    Vector3 paraVel;

    #endregion

    public int navRefreshCocunter = 0;

    public Vector3 navMoveDirXYZ = Vector3.zero;

    float yawDelta;
    float pitchDelta;

    /// <summary>
    /// Slows yaw steps near the aim point: deltas from 0 to 8 degrees scale the step by delta/8 (2
    /// degrees gives 0.25), while larger or negative deltas get the full step.
    /// </summary>
    float getSmoothScale(float delta) {
        float cutoff = 8f;
        if (delta > cutoff || delta < 0f) return 1f;

        float v = delta / cutoff;
        v = Mathf.Clamp01(v);
        return v;
    }

    /// <summary>
    /// Turns toward lastSeenEnemyPos from the muzzle ray, or from the eyes along the body's forward
    /// without a muzzle, and returns the yaw plus pitch error in degrees measured before this step.
    /// Airborne AIs don't turn and report 99999, so they never pass the firing test.
    /// </summary>
    float aimTowards(Vector3 p, float speed) {
        if(bOnGround == false) {
            return 99999f;
        }

        Vector3 forward;
        Vector3 p0;

        if (ch.curWeaponMuzzle == null) {
            forward = transform.forward;
            p0 = ch.getEyes();
        } else {
            var ray = ch.getMuzzleRay(ch.curWeaponMuzzle);
            forward = ray.direction;
            p0 = ray.origin;
        }

        forward.Normalize();

        // Yaw comes from the horizontal direction and pitch from the angle to straight up: 0 is
        // up, 90 level, 180 down.
        float curYaw = Mathf.Atan2(forward.x, forward.z) * Mathf.Rad2Deg;
        float curPitch = Mathf.Acos(forward.y) * Mathf.Rad2Deg;

        Vector3 d = lastSeenEnemyPos - p0;
        d.Normalize();

        float targetYaw = Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg;
        float targetPitch = Mathf.Acos(d.y) * Mathf.Rad2Deg;


        yawDelta = targetYaw - curYaw;
        pitchDelta = targetPitch - curPitch;



        float step = speed * Time.deltaTime * System_Main.gameSpeed;

        // The scale uses the yaw difference before wrapping.
        float scale = getSmoothScale(yawDelta);

        ci.pitch = Mathf.MoveTowardsAngle(ci.pitch, ci.pitch + pitchDelta, step);

        if (ci.pitch > 180f)  ci.pitch -= 360f;
        if (ci.pitch < -180f) ci.pitch += 360f;


        // Wraps to the short way round: target 170 and current -170 give 340, which becomes -20.
        if (yawDelta > 180f)  yawDelta -= 360f;
        if (yawDelta < -180f) yawDelta += 360f;

        var stepY = Mathf.Abs(step * scale);
        var yawDeltaAbs = Mathf.Abs(yawDelta);

        float eulerY;
        // The body turns by at most stepY; pitch instead moves ci.pitch and is clamped to ±160.
        if (yawDeltaAbs > stepY) {
            eulerY = Mathf.Sign(yawDelta) * stepY;
        } else {
            eulerY = yawDelta;
        }

        transform.Rotate(0f, eulerY, 0f);

        float PITCH_MAX_ALLOWED = 160f;
        if(ci.pitch > (PITCH_MAX_ALLOWED)) {
            ci.pitch = PITCH_MAX_ALLOWED;
        } else if(ci.pitch < -(PITCH_MAX_ALLOWED)) {
            ci.pitch = -(PITCH_MAX_ALLOWED);
        }

        return Mathf.Abs(yawDelta) + Mathf.Abs(pitchDelta);
    }

    /// <summary>
    /// When zone damage hits an AI whose destination lies outside the zone, it drops its target and
    /// walks to a random target inside; a destination already inside is kept.
    /// </summary>
    internal void onZoneDamageTaken(float dmg) {



        if (agent == null) return;
        if (!agent.isOnNavMesh) return;


        if (System_GameZone.isWithinGameZone(agent.destination))
            return;

        var rt = System_GameZone.getRandomTargetWithinZone(1f);

        if (rt != null) {
            clearPrevTarget();
            target_goalPoint = null;

            currentTask = AITask.GoToRandomTarget;
            target_random = rt;
            agent.destination = rt.transform.position;
        }

    }

    void lerpCharacterYawTowards(float yaw) {

    }



    /// <summary>
    /// Line-of-sight test along lastSeeDir for lastSeeDist, fields that must be set first. No hit
    /// means a clear view; otherwise only the nearest hit decides: the target itself, or a layer-15
    /// collider whose Vehicle is the one the target rides in.
    /// </summary>
    bool canSee_Ray(Character och) {
        if (och == null) return false;

        seeRay.origin = ch.getEyes();
        seeRay.direction = lastSeeDir;

        int hitsCount = Physics.RaycastNonAlloc(seeRay, hits, lastSeeDist, AIManager.aiCanSeeMask);
        if (hitsCount == 0) {
            return true;
        }

        // The hits come in no order: the nearest one is the first blocker.
        var rh = hits[0];
        for (int i = 1; i < hitsCount; i++) {
            if (hits[i].distance < rh.distance)
                rh = hits[i];
        }
        if (rh.collider.gameObject == och.gameObject) {
            return true;
        }

        if (rh.collider.gameObject.layer != 15)
            return false;

        var vehComp = rh.collider.gameObject.GetComponentInChildren<Vehicle>();
        if (vehComp == null)
            vehComp = rh.collider.gameObject.GetComponentInParent<Vehicle>();

        if (vehComp == null)
            return false;

        if (vehComp != och.currentVehicle) {
            return false;
        }
        return true;
    }

    Vector3 lastSeeDelta;
    Vector3 lastSeeDir;
    float lastSeeDist;

    /// <summary>
    /// Cheap filter with no raycast: invisible characters fail, and a character in a vehicle is
    /// aimed at 0.8 m above the vehicle origin. It stores delta, direction and distance in the
    /// lastSee fields for the ray test. The view cone is skipped for queens, maze and drop-out
    /// games, and views of 359 degrees or more.
    /// </summary>
    bool canSee_noRay(Character och) {
        if (och.isInvisible())
            return false;

        //find where is here angle and distance

        Vector3 aimPoint;

        if (och.currentVehicle != null) {
            aimPoint = och.currentVehicle.transform.position + Vector3.up * 0.8f;
        } else {
            aimPoint = och.getEyes();
        }

        lastSeeDelta = aimPoint - ch.getEyes();

        lastSeeDir = lastSeeDelta.normalized;
        lastSeeDist = lastSeeDelta.magnitude;

        if (!isQueen() && GameMode_Base.aiGameMode != AIGameMode.MazeGame && GameMode_Base.aiGameMode != AIGameMode.DropOutGame && fieldOfView < 359f) {
            float forwardDot = Vector3.Dot(lastSeeDir, transform.forward);

            if (fieldOfViewDot > forwardDot) {
                return false;
            }
        }

        return true;
    }


    /// <summary>
    /// Never self or own leader. When everyone is united against the player, a follower attacks
    /// anyone but the player, while an AI without a leader attacks followers and the player and
    /// ignores other AIs. Otherwise zombies spare zombies, all-vs-player, sniper and maze modes
    /// target only the player, and team modes spare teammates.
    /// </summary>
    public bool shouldAttackOther(Character och) {
        if (och == ch)
            return false;

        if(myLeader != null) {
            if (myLeader == och)
                return false;
        }

        if(GameMode_Base.isEveryoneUnitedAgainstPlayer()) {
            //if I have leader
            //then he is a human
            if(myLeader != null) {
                if (och.myPC != null) {
                    return false;
                }
            } else { //i am not a slave
                if (och.myAI != null && och.myAI.myLeader != null) {
                    //he is a slave? - attack!
                    return true;
                } else {
                    if(och.myPC == null) {
                        return false;
                    }
                }
            }
        } else { //not EveryoneUnitedAgainstPlayer
            if (och.team == AITeam.Zombies && ch.team == AITeam.Zombies)
                return false;
        
            if (GameMode_Base.aiGameMode == AIGameMode.AllVsPlayer ||
                GameMode_Base.aiGameMode == AIGameMode.SnipersAllVsPlayer) {
                if (och.myPC == null)
                    return false;
            }

            if (GameMode_Base.aiGameMode == AIGameMode.MazeGame) {
                if (och.myPC == null)
                    return false;
            }

            if (GameMode_Base.aiGameMode == AIGameMode.TeamDeathMatch) {
                if (och.team == ch.team)
                    return false;
            }

            if (GameMode_Base.aiGameMode == AIGameMode.DefendBeach) {
                if (och.team == ch.team)
                    return false;
            }

            if (GameMode_Base.aiGameMode == AIGameMode.Zombie1vsAll) {
                if (och.team == ch.team)
                    return false;
            }

            if (GameMode_Base.aiGameMode == AIGameMode.ZombieTDM) {
                if (och.team == ch.team)
                    return false;
            }

            if (GameMode_Base.aiGameMode == AIGameMode.TankAttack) {
                if (och.team == ch.team)
                    return false;
            }
        }
        return true;
    }

    

    /// <summary>
    /// Two phases: every living character this AI may attack that passes the view cone becomes a
    /// candidate, candidates are sorted nearest first, and rays are cast in that order until one
    /// sees through, so the nearest visible enemy wins with as few raycasts as needed.
    /// </summary>
    void updateLook(int lookLOD) {
        // Starts at the camera's far distance and becomes the enemy's distance only on a hit;
        // drop-out games then ignore anything over 20 m.
        float minSeeDist = AutoCameraUpdater.zFarReadOnly;
        Character seenEnemy = null;

        int candCount = 0;
        for (int i = 0; i < Character.chars.Count; i++) {
            Character och = Character.chars[i];

            if (shouldAttackOther(och) == false) //don't attack self, or your queen
                continue;

            if (och.isAlive() == false)
                continue;

            if (canSee_noRay(och)) {
                if (candCount < cands.Length) {
                    if (cands[candCount] == null)
                        cands[candCount] = new EnemyCandidate();
                    cands[candCount].ch = och;
                    cands[candCount].lastSeeDist = lastSeeDist;
                    cands[candCount].lastSeeDelta = lastSeeDelta;
                    cands[candCount].lastSeeDir = lastSeeDir;
                    candCount++;
                }
            }
        }

        System.Array.Sort(cands, 0, candCount, System.Collections.Generic.Comparer<EnemyCandidate>.Create(compareByDistance));

        int checksCount  = 0;
        for(int i = 0; i < candCount; i++) {
            if (cands[i] == null)
                continue;

            checksCount++;

            // canSee_Ray reads these fields, so each candidate's saved values are restored before
            // its ray.
            lastSeeDir = cands[i].lastSeeDir;
            lastSeeDelta = cands[i].lastSeeDelta;
            lastSeeDist = cands[i].lastSeeDist;

            if (canSee_Ray(cands[i].ch)) {
                minSeeDist = cands[i].lastSeeDist;
                seenEnemy = cands[i].ch;
                break;
            }
        }

        if (GameMode_Base.aiGameMode == AIGameMode.DropOutGame && minSeeDist > 20f) {
            seenEnemy = null;
        }

        if (seenEnemy != null) {
            enemy = seenEnemy;

            timeSinceSeenEnemy = 0f;

            lastSeenEnemyPos = seenEnemy.getEyes();
        } else {
            // With no sighting the time grows by one frame's scaled time per look pass, not by the
            // whole interval; at 0.02 s frames the 0.2 s chase limit is crossed after about ten
            // empty passes.
            timeSinceSeenEnemy += Time.deltaTime * System_Main.gameSpeed;
        }
    }

    /// <summary>
    /// Restarts the path point index unless movement is disabled or there is no target.
    /// </summary>
    public void refreshNavPath() {
        if (bMovementDisabled)
            return;

        if (target == null)
            return;

        nextPoint = 0;
    }

    void updateNavigation() {

        if (target == null)
            return;

        Vector3 p1 = Vector3.zero;

        bOnNavPath = true;
    }




    /// <summary>
    /// Only a leader controlled by the player is told to refresh the queen's health.
    /// </summary>
    void notifyLeaderAboutHealthChange() {
        if (myLeader != null && myLeader.myPC != null)
            myLeader.myPC.refreshQueenHealth();
    }

    /// <summary>
    /// Ignored while heading to or holding a camp spot. A player attacker other than the leader
    /// becomes the enemy and a fresh sighting, but only when there is no enemy yet or it is the
    /// same one.
    /// </summary>
    internal void onDamageTakenFrom(Character attacker, float dmg, ItemType atkWpn) {

        if (currentTask == AITask.GoToCampSpot)
            return;
        if (currentTask == AITask.HoldPositionForever)
            return;

        if (attacker == null)
            return;

        notifyLeaderAboutHealthChange();

        if(enemy == null || enemy == attacker) {

            if(attacker.myPC != null && attacker != myLeader) {
                enemy = attacker;
                timeSinceSeenEnemy = 0f;
                lastSeenEnemyPos = attacker.getEyes();

                startInspectEnemyPos();

            }

        }
    }

    /// <summary>
    /// Clears the enemy and moves the last seen point and distance far away.
    /// </summary>
    internal void resetCharacterAI() {
        enemy = null;
        lastDistToEnemy = 100000f;
        lastSeenEnemyPos = new Vector3(10000f, 10000f, 10000f);
    }

    /// <summary>
    /// Here ch is the parameter, hiding the field of the same name. Adding 10000 pushes
    /// timeSinceSeenEnemy past every threshold, so a chase falls back to inspecting.
    /// </summary>
    internal void onCharacterBecameInvisible(Character ch) {
        if(enemy != null && enemy == ch) {
            enemy = null;
            timeSinceSeenEnemy += 10000f;

            //ignore this enemy
        }
    }

    /// <summary>
    /// Registers this AI's character among the new leader's followers; newLeader must not be null.
    /// </summary>
    internal void setLeader(Character newLeader) {
        myLeader = newLeader;
        myLeader.followers.Add(ch);
    }
}
