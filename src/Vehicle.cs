/*
 * Runs a drivable vehicle and keeps a static registry of live vehicles that can be searched by
 * network ID. Each frame, Update parents the vehicle to moving platforms, ticks the reload timer
 * and turns the turret. For a local driver it also pitches the gun toward whatever the screen
 * centre hits. Damage goes through applyDamage_offline, which on reaching zero starts the
 * explosion coroutine. That coroutine ejects the driver, swaps in the damaged material and, for
 * unarmed vehicles, turns the wheels into loose physics bodies; repairTank restores health and the
 * working material.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Vehicle : MonoBehaviour
{

    /// <summary>
    /// Start adds each vehicle here and OnDestroy removes it; findByNetVehicleID also prunes
    /// entries whose objects were destroyed.
    /// </summary>
    public static List<Vehicle> allVehs = new List<Vehicle>();
    public TankDef td;
    public Transform ped_frontseat;
    public Transform ped_backseat;
    public VehicleAI vehAI;
    public int networkedID;
    /// <summary>
    /// Used only when startHealth is left at 0: TANK_HEALTH if a TankDef is found on the object,
    /// JEEP_HEALTH otherwise.
    /// </summary>
    public static int TANK_HEALTH = 2500;
    public static int JEEP_HEALTH = 250;
    public float curHealth;
    public float startHealth;
    public Character owner;
    public Transform turret;
    public Transform gun;
    public Transform tag_muzzle;
    public float targetTurretRot;
    public float targetGunRot;
    public float reloadTimeLeft;
    public List<VehicleComponent> components = new List<VehicleComponent>();
    public List<VehicleWheel> wheels = new List<VehicleWheel>();
    /// <summary>
    /// Raw difference between the turret's local yaw and its goal after the last step, not wrapped
    /// to ±180; the large start value stays until the first step writes it.
    /// </summary>
    public float lastTurrentDelta = 10000.0f;
    /// <summary>
    /// Degrees per second the turret yaws in rotateTurretTowardsTarget.
    /// </summary>
    public float turretSpeed = 30.0f;
    public float gunSpeed = 120.0f;  //Fast pitch for low response time

    // Private
    private AudioSource source;
    private Rigidbody rb;
    private float timeUntilNextWalkEvent;
    internal NetVehicle netVeh;

    /// <summary>
    /// Fires a rocket from the muzzle with no attacker and without calling NetGame.onTankShoot,
    /// unlike onAttackHeld; it checks neither health nor reload and needs tag_muzzle set.
    /// </summary>
    public void doNetworkedRocketAttack()
    {
        Ray ray = new Ray();
        ray.origin = tag_muzzle.transform.position;
        ray.direction = tag_muzzle.transform.forward;
        WeaponManager.Singleton.doRocketAttack(ray, null, false);
    }
    /// <summary>
    /// Fires only while alive and reloaded; in online play the shot is reported through
    /// NetGame.onTankShoot before the local rocket is spawned.
    /// </summary>
    public void onAttackHeld()
    {
        if (!isAlive())
            return;

        if (reloadTimeLeft > 0)
            return;

        if (tag_muzzle != null)
        {
            if( NetGame.state != NetGameState.Offline )
                NetGame.onTankShoot(this);
            Ray ray = new Ray();
            ray.origin = tag_muzzle.transform.position;
            ray.direction = tag_muzzle.transform.forward;
            WeaponManager.Singleton.doRocketAttack(ray, owner, false);
            if (owner != null)
            {
                owner.chrAudio.OnTankShoot();
            }
        }
        // One-second reload, set even when there is no muzzle; Update counts it down only while
        // the vehicle has an owner or an AI.
        reloadTimeLeft = 1 / 1.0f;
    }
    public void RemoveAllComponentsNameStartsWith(string name)
    {
        // Walks backwards so RemoveAt does not shift entries still to be checked; components whose
        // ok object is null are kept.
        for (var i = components.Count - 1; i >= 0; i--){
            VehicleComponent v =  components[i];
            if (v.ok != null && v.ok.name.StartsWith(name))
            {
                GameObject.Destroy(v.ok);
                if ( v.dam != null )
                    GameObject.Destroy(v.dam);
                components.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Fallback exit point, 2 units above the vehicle origin.
    /// </summary>
    Vector3 GetNearVehiclePosition()
    {
        return gameObject.transform.position + new Vector3(0, 2, 0);
    }
    void OnDestroy()
    {
        allVehs.Remove(this);
    }
    void Start()
    {
        // Global
        allVehs.Add(this);

        td = GetComponent<TankDef>();

        // Captures the spawn yaw so the setTurretYaw call at the end lines the turret up with the
        // hull.
        this.targetTurretRot = this.transform.eulerAngles.y;
        // Looping, fully 3D engine sound that fades linearly to silence at 50 units; a Handling
        // component must be on the same object or reading engineSound throws.
        source = gameObject.AddComponent<AudioSource>();
        source.loop = true;
        source.spatialBlend = 1;
        source.reverbZoneMix = 1;
        source.dopplerLevel = 0;
        source.maxDistance = 50f;
        source.rolloffMode = AudioRolloffMode.Linear;
        source.clip = GetComponent<Handling>().engineSound;
        source.Play();

        // Default values
        if (this.startHealth == 0)
        {
            // A startHealth of 0 means unset: a TankDef picks 2500, otherwise 250, and the value
            // is stored in both fields. A nonzero startHealth just resets curHealth to it.
            if (this.td != null)
                this.curHealth = TANK_HEALTH;
            else
                this.curHealth = JEEP_HEALTH;
            this.startHealth = this.curHealth;
        }
        else
        {
            this.curHealth = this.startHealth;
        }

        this.vehAI = GetComponent<VehicleAI>();

        setTurretYaw(this.targetTurretRot);
    }

    /// <summary>
    /// Seats 0 to 3 map to doors door_lf, door_rf, door_lr and door_rr. The point lies 0.9 units
    /// along the door's right axis, subtracted for left doors and added for right doors. A matching
    /// door without its ok object breaks out of the whole search, and any unmatched seat falls back
    /// to GetNearVehiclePosition.
    /// </summary>
    public Vector3 GetNearVehiclePositionForSeat(int seat)
    {
        foreach (VehicleComponent comp in this.components)
        {
            if (comp.type == VehicleComponentType.Door)
            {
                float dist = 0.9f;
                if (seat == 0 && comp.name.StartsWith("door_lf"))
                {
                    if (comp.ok == null)
                        break;
                    Vector3 pos = comp.ok.transform.position;
                    pos -= comp.ok.transform.right * dist;
                    return pos;
                }
                else if (seat == 1 && comp.name.StartsWith("door_rf"))
                {
                    if (comp.ok == null)
                        break;
                    Vector3 pos = comp.ok.transform.position;
                    pos += comp.ok.transform.right * dist;
                    return pos;
                }
                else if (seat == 2 && comp.name.StartsWith("door_lr"))
                {
                    if (comp.ok == null)
                        break;
                    Vector3 pos = comp.ok.transform.position;
                    pos -= comp.ok.transform.right * dist;
                    return pos;
                }
                else if (seat == 3 && comp.name.StartsWith("door_rr"))
                {
                    if (comp.ok == null)
                        break;
                    Vector3 pos = comp.ok.transform.position;
                    pos += comp.ok.transform.right * dist;
                    return pos;
                }
            }
        }
        return GetNearVehiclePosition();
    }

    /// <summary>
    /// Even seats mirror the seat transform across local x, and odd seats use it as is. For
    /// example, ped_frontseat at (0.4, 1, 0.2) gives seat 0 (-0.4, 1, 0.2) and seat 1 (0.4, 1,
    /// 0.2). A missing transform or a seat outside 0 to 3 yields Vector3.zero.
    /// </summary>
    public Vector3 GetSeatLocalPosition(int seat)
    {
        if (seat < 2)
        {
            if (this.ped_frontseat == null)
                return Vector3.zero;
            if (seat == 0)
            {
                Vector3 v = this.ped_frontseat.localPosition;
                v.x = -v.x;
                return v;
            }
            else if (seat == 1)
            {
                Vector3 v = this.ped_frontseat.localPosition;
                return v;
            }
        }
        if (seat >= 2)
        {
            if (this.ped_backseat == null)
                return Vector3.zero;
            if (seat == 2)
            {
                Vector3 v = this.ped_backseat.localPosition;
                v.x = -v.x;
                return v;
            }
            else if (seat == 3)
            {
                Vector3 v = this.ped_backseat.localPosition;
                return v;
            }
        }
        return Vector3.zero;
    }
    /// <summary>
    /// Ejects the owner only when it has a myPC controller; other owners stay seated.
    /// </summary>
    internal void detachLocalPlayer()
    {
        if (this.owner == null)
            return;
        if (this.owner.myPC == null)
            return;

        owner.removeFromVehicle();
    }
    /// <summary>
    /// Counts as the local player exactly when the owner has a myPC controller.
    /// </summary>
    internal bool isLocalPlayerInside()
    {
        if (this.owner == null)
            return false;
        if (this.owner.myPC == null)
            return false;
        return true;
    }
    /// <summary>
    /// Linear search that also removes entries Unity reports as destroyed; the i-- keeps the
    /// element that slid into slot i from being skipped. Returns the first match or null.
    /// </summary>
    internal static Vehicle findByNetVehicleID(int vehicleID)
    {
        if (Vehicle.allVehs == null)
            return null;

        for (int i = 0; i < Vehicle.allVehs.Count; i++)
        {
            if (Vehicle.allVehs[i] == null)
            {
                Vehicle.allVehs.RemoveAt(i);
                i--;
                continue;
            }
            if (Vehicle.allVehs[i].networkedID == vehicleID)
                return Vehicle.allVehs[i];
        }
        return null;
    }
    /// <summary>
    /// Forwards trigger contacts to the driver's player controller while one is seated.
    /// </summary>
    public void OnTriggerEnter(Collider other)
    {
        if (this.owner != null && this.owner.myPC != null)
            this.owner.myPC.OnTriggerEnter(other);
    }

    /// <summary>
    /// Converts the world-space goal yaw into turret-local yaw by subtracting the hull's yaw, then
    /// steps at most delta degrees the short way round. For example, a goal of 90 with the hull at
    /// 30 gives a local goal of 60.
    /// </summary>
    public void rotateTurretTowardsTargetInternal(float delta)
    {
        if (this.turret == null)
            return;
        Vector3 localEulerAngles = this.turret.localEulerAngles;
        float targetAngle = this.targetTurretRot - this.transform.eulerAngles.y;
        {
            float newYaw = Mathf.MoveTowardsAngle(localEulerAngles.y, targetAngle, delta);
            localEulerAngles.y = newYaw;
            lastTurrentDelta = localEulerAngles.y - targetAngle;

            this.turret.localEulerAngles = localEulerAngles;
        }
    }
    /// <summary>
    /// A 360-degree step lets MoveTowardsAngle reach any goal in one call, so the turret snaps
    /// straight to yaw.
    /// </summary>
    public void setTurretYaw(float yaw)
    {
        targetTurretRot = yaw;
        rotateTurretTowardsTargetInternal(360);
        rotateTurretTowardsTargetInternal(360);
        rotateTurretTowardsTargetInternal(360);
        rotateTurretTowardsTargetInternal(360);
    }
    /// <summary>
    /// Frame-rate-independent turn at turretSpeed; a dead vehicle's turret stays still.
    /// </summary>
    public void rotateTurretTowardsTarget()
    {
        if (!this.isAlive())
            return;
        rotateTurretTowardsTargetInternal(Time.deltaTime * turretSpeed);
    }
    public bool isAlive()
    {
        if (this.curHealth <= 0.0)
            return false;
        return true;
    }
    /// <summary>
    /// Compares only the vertical components of the unit aim vector and the muzzle forward, then
    /// turns that gap into an angle with Asin. The offset is subtracted because a positive x
    /// rotation in Unity tips the gun downward.
    /// </summary>
    public void moveGunPitchTowards(Vector3 targetPoint)
    {
        if (!this.isAlive())
            return;

        Vector3 targetVector = targetPoint - this.tag_muzzle.transform.position;
        targetVector.Normalize();

        Vector3 curVec = tag_muzzle.transform.forward;
        float delta = targetVector.y - curVec.y;

        // rotate gun pitch
        Vector3 localEulerAngles = gun.localEulerAngles;
        // Scales the step by calcMult, so a gap of 0.3 moves at 120 * 0.1 = 12 degrees per second.
        float mult = calcMult(delta);
        float pitchOffset = Mathf.Asin(delta) * Mathf.Rad2Deg;
        localEulerAngles.x = Mathf.MoveTowardsAngle(localEulerAngles.x, localEulerAngles.x - pitchOffset, Time.deltaTime * gunSpeed * mult);

        // Unity reports local angles as 0 to 360, so wrapping to -180 to 180 lets the ±25 clamp
        // work; for example, 350 becomes -10.
        if (localEulerAngles.x < -180)
            localEulerAngles.x += 360;
        if (localEulerAngles.x > 180)
            localEulerAngles.x -= 360;

        float MAX_GUN_ANGLE_Up = 25.0f;
        float MAX_GUN_ANGLE_Dn = -25.0f;

        if (localEulerAngles.x < MAX_GUN_ANGLE_Dn)
        {
            localEulerAngles.x = MAX_GUN_ANGLE_Dn;
        }
        if (localEulerAngles.x > MAX_GUN_ANGLE_Up)
        {
            localEulerAngles.x = MAX_GUN_ANGLE_Up;
        }

        gun.localEulerAngles = localEulerAngles;
    }
    /// <summary>
    /// Linear ramp on the absolute gap: 0.3 gives 0.1, and 3 or more gives 1.
    /// </summary>
    public static float calcMult(float delta)
    {
        float threshold = 3;
        delta = Mathf.Abs(delta);
        if (delta > threshold)
            return 1.0f;
        return delta / threshold;
    }

    public void Update()
    {
        if (System_Main.gameSpeed < 0.01f)
            return; // Don't simulate driving during pause menu

        if (NetGame.state != NetGameState.Offline && NetGame.bVehiclesEnabled == false)
        {
            // Destroy takes effect after the frame, so the rest of this Update still runs.
            GameObject.Destroy(this.gameObject);
        }

        if (timeUntilNextWalkEvent > 0)
            timeUntilNextWalkEvent -= Time.deltaTime;

        // While the vehicle is driven, a driving event goes to the AI manager every 0.25 s.
        if (this.owner != null && timeUntilNextWalkEvent <= 0)
        {
            System_AI.aiMgr.OnCharacterDriving(this.owner, CharacterAudio.GroundType.Default, 10);
            timeUntilNextWalkEvent = 0.25f;
        }

        if (rb == null)
        {
            rb = GetComponent<Rigidbody>();
        }
        if (rb != null)
        {
            // Engine pitch rises with speed: 30 units/s gives 1 + 1.5 * 0.5 = 1.75.
            source.pitch = 1.0f + 1.5f*(rb.velocity.magnitude / 60.0f);
        }

        // Check if the tank is under water
        if (System_Water.isWaterEnabled())
        {
            // More than one unit below water level costs 1000 per frame, typed as Fall so armed
            // vehicles take it too. A 2500-health vehicle dies on the third frame, a 250-health
            // one on the first.
            float waterY = System_Water.singleton.waterManager.waterLevel - 1.0f;
            if (waterY > this.transform.position.y)
            {
                this.applyDamage_offline(null, 1000.0f, ItemType.Fall);
                if (this.owner != null)
                {
                    this.owner.removeFromVehicle();
                }
            }
        }
        else
        {
            // Check if the tank has fallen outside the world
            if (this.transform.position.y < -100)
            {
                // With water disabled, dropping below y = -100 deals the same Fall damage each
                // frame.
                this.applyDamage_offline(null, 1000.0f, ItemType.Fall);
            }
        }


        // this check MUST go before other processes in the vehicle.
        // this check sets/unsets parent of the tank
        Ray ray = new Ray(this.transform.position + Vector3.up, -Vector3.up);
        RaycastHit hit;

        // Casts a 2-unit ray down from 1 unit above the origin, hitting only the Default layer.
        // Landing on a Platform-tagged collider makes the vehicle its child so it moves with the
        // platform.
        if (Physics.Raycast(ray, out hit, 2.0f, 1))
        {
            if (hit.collider.gameObject.CompareTag("Platform"))
            {
                this.transform.SetParent(hit.collider.gameObject.transform);
            }
            else
            {
                this.transform.SetParent(null);
            }
        }
        else
        {
            this.transform.SetParent(null);
        }



        if (this.vehAI != null)
        {
            if (this.turret != null)
                rotateTurretTowardsTarget();
        }

        // The timer stops once it is negative and runs only for driven or AI vehicles, so an empty
        // vehicle keeps its reload state.
        if (this.owner != null || this.vehAI != null)
        {
            // Update reload
            if (this.reloadTimeLeft >= 0)
                this.reloadTimeLeft -= Time.deltaTime;
        }

        if (this.owner != null)
        {
            if (this.owner.isAlive() == false)
            {
                // Ejects a dead driver and skips the rest of the frame, including the camera
                // update.
                this.owner.removeFromVehicle();
                return; // quit
            }

            this.owner.updateSpecialConditions();
            this.owner.recalcEyes();

            if (this.turret != null)
                rotateTurretTowardsTarget();

            if ( this.gun != null && this.owner != null && this.owner.myPC != null )
            {
                // Aims at whatever the screen-centre ray hits within 1000 units on layers 0 and 9;
                // with no hit, gun pitch is left unchanged.
                Ray aimRay = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0.5f));

                RaycastHit aimHit;
                bool didFindHit = false;
                if (Physics.Raycast(aimRay, out aimHit, 1000, 1 | 1 << 9))
                {
                    didFindHit = true;
                    moveGunPitchTowards(aimHit.point);
                }

            }
        }

        if (this.owner != null && this.owner.myPC != null)
        {
            this.owner.myPC.updatePlayerCam();
        }

    }

    public GameObject GetWheel(int i)
    {
        return new GameObject();
    }
    public int GetWheelCount()
    {
        return wheels.Count;
    }
    /// <summary>
    /// Falls back to the vehicle's own origin and forward when there is no muzzle.
    /// </summary>
    internal Ray getMuzzleRay()
    {
        Ray ray = new Ray();
        if (this.tag_muzzle)
        {
            ray.origin = tag_muzzle.transform.position;
            ray.direction = tag_muzzle.transform.forward;
            return ray;
        }
        ray.origin = transform.position;
        ray.direction = transform.forward;
        return ray;
    }
    /// <summary>
    /// Having a turret is what counts as armed; armed vehicles ignore most weapon damage and keep
    /// their wheels when destroyed.
    /// </summary>
    internal bool isArmed()
    {
        if (this.turret != null)
            return true;
        return false;
    }

    public bool isDestroyed()
    {
        if (this.curHealth <= 0)
            return true;
        return false;
    }
    
    /// <summary>
    /// Armed vehicles take only bazooka and Fall damage, while others take everything, and once
    /// health is at zero further calls do nothing. On death the AI is informed and then removed,
    /// the explosion starts and health is pinned at exactly 0. The owner's onHealthChange runs
    /// after every accepted hit.
    /// </summary>
    internal void applyDamage_offline(Character attacker, float dmg, ItemType atkWpn)
    {
        if (this.curHealth <= 0)
            return;
        if (this.isArmed())
        {
            if (atkWpn != ItemType.WP_Bazooka && atkWpn != ItemType.Fall)
                return;
        }

        this.curHealth -= dmg;

        if ( this.curHealth <= 0)
        {
            if (this.vehAI != null)
            {
                this.vehAI.onVehicleDeath(attacker, dmg, atkWpn);
                this.vehAI.enabled = false;
                UnityEngine.Object.Destroy(this.vehAI);
            }  

            this.doTankExplosion();

            if (this.owner != null)
            {
                if (atkWpn == ItemType.Fall)
                {
                    System_UINotification.SafeShow("Your has fallen outside the world!");
                }
                else
                {
                    System_UINotification.SafeShow("Your tank has been damaged! You can repair it in Extras menu (tap GREEN ICON at the bottom of the screen).");
                }
            }

            this.curHealth = 0;
        }

        if (this.owner != null)
        {
            this.owner.onHealthChange();
        }
    }

    /// <summary>
    /// Started by name, so StopCoroutine("doExplosionAnimation") can halt it.
    /// </summary>
    public void doTankExplosion()
    {
        this.StartCoroutine("doExplosionAnimation");
    }

    /// <summary>
    /// Runs five rounds: a centre blast, 0.25 s, a blast offset up to ±1 forward and ±0.5 sideways,
    /// then another 0.25 s. That is about 2.5 s in total plus any pause time. Health above 0
    /// mid-sequence ends it before the driver is ejected or the damaged look is applied.
    /// </summary>
    public IEnumerator doExplosionAnimation()
    {
        int count = 5;
        // Start with an explosion in the center
        for (int i = 0; i < count; ++i)
        {
            WeaponManager.Singleton.doFX_Explosion(this.transform.position + Vector3.up, Vector3.up);

            float front = UnityEngine.Random.RandomRange(-1f, 1f);
            float side = UnityEngine.Random.RandomRange(-0.5f, 0.5f);
            yield return new WaitForSeconds(0.25f);

            WeaponManager.Singleton.doFX_Explosion(this.transform.position + Vector3.up + this.transform.right * side + this.transform.forward * front, Vector3.up);

            // Stops if the vehicle was destroyed while waiting; Unity's overloaded == reports
            // destroyed objects as null.
            if (this == null || this.gameObject == null)
            {
                yield break;
            }

            yield return new WaitForSeconds(0.25f);

            // Holds the sequence while the game is paused.
            while (System_Main.gameSpeed < 0.01f) // we are in pause menu
            {
                yield return new WaitForEndOfFrame();
            }

            if (this.curHealth > 0)
            {
                Debug.Log("Player fixed tank during explosion!");
                yield break;
            }
        }
        if (this.owner != null)
        {
            this.owner.removeFromVehicle();
        }
        if (this.td != null)
        {
            this.setMaterial(this.td.mat_damaged);
        }

        if (!this.isArmed())
        {
            this.detachWheels();

            this.destroyInteractionComponents();
        }
    }

    private void destroyInteractionComponents()
    {
        VehicleComponentInteraction[] interactions = base.GetComponentsInChildren<VehicleComponentInteraction>();
        foreach (VehicleComponentInteraction comp in interactions)
        {
            if (comp == null)
                continue;
            // Disabling first stops the script from running again before Destroy takes effect at
            // frame end.
            comp.enabled = false;
            UnityEngine.Object.Destroy(comp);
        }
    }

    /// <summary>
    /// Strips every WheelCollider in the hierarchy and empties the wheels list; the wheel objects
    /// themselves stay attached.
    /// </summary>
    public void removeWheelColliders()
    {
        // Handle components
        WheelCollider[] comps = base.GetComponentsInChildren<WheelCollider>();
        foreach (WheelCollider comp in comps)
        {
            if (comp == null)
                continue;
            comp.enabled = false;
            UnityEngine.Object.Destroy(comp);
        }

        // Remove from list
        wheels.Clear();
    }

    /// <summary>
    /// Turns each wheel into free debris: it is unparented with its world position kept and its
    /// WheelCollider is swapped for a convex MeshCollider built from its MeshFilter. It then gets
    /// its own Rigidbody. Convex is required for a MeshCollider on a non-kinematic Rigidbody, and a
    /// wheel object without a MeshFilter would throw here.
    /// </summary>
    private void detachWheels()
    {
        // Handle components
        WheelCollider[] comps = base.GetComponentsInChildren<WheelCollider>();
        foreach (WheelCollider comp in comps)
        {
            if (comp == null)
                continue;
            comp.gameObject.transform.SetParent(null);
            GameObject wheelObject = comp.gameObject;
            UnityEngine.Object.Destroy(comp);
            var myMeshCollider = wheelObject.AddComponent<MeshCollider>();
            myMeshCollider.convex = true;

            var meshFilter = wheelObject.GetComponent<MeshFilter>();
            myMeshCollider.sharedMesh = meshFilter.sharedMesh;


            wheelObject.AddComponent<Rigidbody>();
        }

        // Remove from list
        wheels.Clear();
    }

    /// <summary>
    /// Only renderers on the Vehicle layer change; assigning sharedMaterial swaps the asset
    /// reference instead of creating a per-renderer copy.
    /// </summary>
    private void setMaterial(Material mat_damaged)
    {
        // Handle components
        MeshRenderer[] comps = base.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer comp in comps)
        {
            if (comp.gameObject.layer != LayerMask.NameToLayer("Vehicle"))
                continue;
            comp.sharedMaterial = mat_damaged;
        }
    }

    /// <summary>
    /// Counts a repair, then restores startHealth and the working material; if it runs during the
    /// explosion, the coroutine stops early.
    /// </summary>
    public void repairTank()
    {
        System_Main.IncreaseStat(StatCode.TankRepairsDone, 1);
        this.curHealth = this.startHealth;
        if (this.td != null)
        {
            this.setMaterial(this.td.mat_working);
        }

        if (this.owner != null)
        {
            this.owner.onHealthChange();
        }
    }

    /// <summary>
    /// Current health over startHealth; for example, 1250 / 2500 gives 0.5. Start makes startHealth
    /// nonzero when it was 0.
    /// </summary>
    internal float getHealthFrac()
    {
        float f = this.curHealth;
        f /= this.startHealth;
        return f;
    }

    internal Vector3 GetTankTurretCommanderLocalPos()
    {
        return new Vector3(0, 0, 0);
    }

    /// <summary>
    /// Sets world yaw only, keeping pitch and roll.
    /// </summary>
    internal void setYaw(float yaw)
    {
        Vector3 euler = this.transform.eulerAngles;
        euler.y = yaw;
        this.transform.eulerAngles = euler;
    }
}
