/*
 * Drives the locally controlled player. Each frame, Update turns look and move input into
 * camPitch, camYaw and the CharacterInput fields that the Character component reads. It also
 * tracks AFK time, crosshair state, the play-zone warning and a respawn countdown.
 * updatePlayerCam, which Update does not call, places the main camera either as a first-person
 * scope view or as a third-person orbit with wall collision and optional aim assist. Awake and
 * Start publish the instance through the static Singleton and cache the sibling components;
 * camPitch and camYaw are shared state that input, aim assist, recoil and the setters change and
 * that the camera and vehicle turrets read. Inventory methods hand out starting loadouts, pickups,
 * reload checks and bought extras through System_Inventory, and the class listens for upgrade
 * changes and, offline, for extras purchases, unsubscribing from both in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
// ================================================
//
// Controls the player's character.
//
// ================================================

public class PlayerCharacter : PlayerCharacterBase, IListener_Extras, IListener_Upgrades
{
    /// <summary>
    /// Looked up again in Start. Its slot 0 addon index decides whether updatePlayerCam adds
    /// bigHats_focusOfs.
    /// </summary>
    public CharacterAddons addons;
	/// <summary>
	/// Assigned in both Awake and Start, so the most recently started player wins. Static helpers
	/// such as setTeam, isUsingParachute, getKillCount and makeSureThatPlayerCanPush read it.
	/// </summary>
	public static PlayerCharacter Singleton = null;
    /// <summary>
    /// Helper object created in Awake and destroyed in OnDestroy. updatePlayerCam positions it and
    /// calls LookAt on it, then copies its pose onto the camera.
    /// </summary>
    GameObject camTarget = null;
    public Character ch;
    public CharacterInput inp;
    /// <summary>
    /// Static, so the last death spot outlives the player object. onPlayerDeath writes it before
    /// doing anything else.
    /// </summary>
    public static Vector3 lastDeathPosition = Vector3.zero;
    /// <summary>
    /// Seconds without input. Attack, sprint, any stick axis above 0.01 and chat edits reset it,
    /// and Update passes it to selectAFKLevel.
    /// </summary>
    public float afkTime = 0f;
    /// <summary>
    /// onPlayerDeath sets this to 5 seconds when online. Update counts it down and respawns the
    /// player when it crosses zero; zero or below means no countdown is running.
    /// </summary>
    public float timeUntilAutoNetRespawn = 0f;
    /// <summary>
    /// Update clamps camPitch into this ±88 degree range after applying look input, which keeps the
    /// orbit away from straight up and straight down.
    /// </summary>
    float maxPitch = 88f;
    float minPitch = -88f;
    /// <summary>
    /// In degrees. A positive value raises the third-person camera (camOfs.y follows its sine), so
    /// the view tilts down. In scope view it is the camera's X euler angle, which also tilts the
    /// view down.
    /// </summary>
    float camPitch = 0f;
    /// <summary>
    /// Starting at 180 puts the orbit camera on the -Z side of the look-at point (sin 180 = 0, cos
    /// 180 = -1). The character faces camYaw + 180, which is +Z, away from the camera.
    /// </summary>
    float camYaw = 180f;
    Vector3 camOfs;         // current cam offset
    Vector3 camLookAt;        // current location cam is focused on
    /// <summary>
    /// Scratch vector reused by Update for the free-turn movement direction. Only x and z are ever
    /// written.
    /// </summary>
    Vector3 dir;
    /// <summary>
    /// Unit vector from the look-at point toward the camera, recomputed on every third-person frame
    /// of updatePlayerCam.
    /// </summary>
    public Vector3 dirToCam;
    /// <summary>
    /// Orbit distances for the four modes chosen in updatePlayerCam: custom animation, normal,
    /// aiming and parachuting. Inside a vehicle the chosen radius is multiplied by 3.5.
    /// </summary>
    public float gta_camRadius = 3.5f;
    public float camRadius = 2.2f;
    public float aim_camRadius = 1f;
    public float para_camRadius = 12f;
    /// <summary>
    /// Look-at offsets in the character's local space, rotated by transform.rotation before use.
    /// The aim offset sits further right and further back than the normal one.
    /// </summary>
    public Vector3 gta_focusOfs = new Vector3(0f, 1.75f, 0f);
    public Vector3 focusOfs = new Vector3(0.56f, 1.75f, -0.15f);
    public Vector3 aim_focusOfs = new Vector3(0.8f, 1.54f, -0.38f);
    /// <summary>
    /// Added on top of the chosen focus offset when the head addon index is one of those listed in
    /// updatePlayerCam.
    /// </summary>
    public Vector3 bigHats_focusOfs = new Vector3(0.3f, 0.3f, -0.2f);
    /// <summary>
    /// World-space drop of the look-at point while crouching. It is applied after
    /// crouchFocusOfsDelta has scaled the focus height.
    /// </summary>
    public float crouchCamOfs = -0.4f;
    float slerpSpeed = 0.1f;
    public float lerpSpeedPos = 10f;
    public float lerpSpeedRot = 10f;
    public float crouchFocusOfsDelta = 1.05f;
    /// <summary>
    /// First-person weapon model shown in scope view. It is replaced when the held weapon id
    /// changes and destroyed when scope view ends.
    /// </summary>
    Weapon viewWeapon = null;
    /// <summary>
    /// Starts large so that the very first attack press counts as coming after a release interval.
    /// </summary>
    float timeSinceAttackReleased = 1000f;
    /// <summary>
    /// Per-frame look deltas in degrees, before the aim speed multiplier is applied. The Y value is
    /// stored negated from the input axis.
    /// </summary>
    float lookInputX;
    float lookInputY;
    Vector3 halves = new Vector3(0.5f, 0.5f);

    /// <summary>
    /// Cached upgrade values, re-read by cacheUpgradeValues whenever System_Upgrades reports a
    /// change.
    /// </summary>
    public float upgrade_health;
    public float upgrade_stamina;
    public float upgrade_healthRegenSpeed;
    public float upgrade_jumpForce;
    public float upgrade_runSpeed;

    public float getCamYaw()
    {
        return camYaw;
    }

    public float getCamPitch()
    {
        return camPitch;
    }

    /// <summary>
    /// Writes yaw without wrapping. Yaw is never wrapped anywhere in this class, so it can grow
    /// past 360.
    /// </summary>
    public void setCamYaw(float f)
    {
        camYaw = f;
    }

    /// <summary>
    /// Reads the five upgrade keys, then has the Character recompute its maximum sprint time and
    /// upgraded health; those recomputes must come after the fields are refreshed. It runs from
    /// Awake and on every upgrade change.
    /// </summary>
    void cacheUpgradeValues()
    {
        upgrade_health = System_Upgrades.GetUpgradeValue("extrahealth");
        upgrade_stamina = System_Upgrades.GetUpgradeValue("extrastamina");
        upgrade_healthRegenSpeed = System_Upgrades.GetUpgradeValue("extrahealthregenspeed");
        upgrade_jumpForce = System_Upgrades.GetUpgradeValue("extrajumpforce");
        upgrade_runSpeed = System_Upgrades.GetUpgradeValue("extrarunspeed");
        // notify affected components
        if (ch != null)
        {
            ch.updateMaxSprintTime();
            ch.updateMaxUpgradedHealth();
        }
    }
    
    /// <summary>
    /// Runs before Start. It registers the Singleton, fetches components, creates camTarget, and
    /// tags the Character with this controller and the player team. It then caches upgrades and
    /// subscribes to upgrade events, which OnDestroy undoes.
    /// </summary>
    private void Awake()
    {
		Singleton = this;
        inp = GetComponent<CharacterInput>();
        ch = GetComponent<Character>();
		camTarget = new GameObject("CamTarget");
        if (ch != null)
        {
            ch.myPC = this;
            ch.team = GameMode_Base.playerTeam;// - Player is always blue team- so that it's easy to implement camera and controls
        }

        addons = GetComponent<CharacterAddons>();

        cacheUpgradeValues();
        System_Upgrades.singleton.eventHandlers.AddHandler(this);
    }
    
    /// <summary>
    /// Typing in chat counts as activity for AFK purposes.
    /// </summary>
    internal void onChatTextModified()
    {
        afkTime = 0f;
    }

    void OnDestroy()
    {
        // The systems outlive the player: it leaves their handlers, and its camera target goes too.
        if (System_Upgrades.singleton != null)
            System_Upgrades.singleton.eventHandlers.RemoveHandler(this);
        if (System_UIItems.singleton != null && System_UIItems.singleton.ui_extras != null)
            System_UIItems.singleton.ui_extras.eventHandlers.RemoveHandler(this);
        Destroy(camTarget);
    }

    /// <summary>
    /// Returns true when there is no Character. OnExtraBought reports a true result as a failed
    /// repair.
    /// </summary>
    public bool repairLastUsedVehicle()
    {
        if (ch == null) return true;
        return ch.repairLastUsedVehicle();
    }

    /// <summary>
    /// Adds 150 9 mm rounds and an 8-round pistol. Range(0, 2) yields 0 or 1, so each of the two
    /// pistol types has a 50% chance.
    /// </summary>
    public void giveStartingItems_pistol()
    {
        System_Inventory.singleton.addItem(ItemType.Ammo_9mm, 150, false);
        int randoPick = UnityEngine.Random.RandomRange(0, 2);// give player random pistol
        if (randoPick == 0)
            System_Inventory.singleton.addItem(ItemType.WP_Makarov, 8, false);
        else
            System_Inventory.singleton.addItem(ItemType.WP_Revolver, 8, false);
    }

    /// <summary>
    /// Rolls 0–99. WP_Ak47 and WP_G36 each get 25% across two bands, shotgun 20%, heavy machine gun
    /// 10% and sniper 10%. The last 10% is split 3:2 between the revolver (6%) and the other pistol
    /// (4%).
    /// </summary>
    public void giveStartingItems_anyWeapon()
    {
        ItemType it;
        int randoPick = UnityEngine.Random.Range(0, 100);
        if (randoPick < 20)
            it = ItemType.WP_Ak47;
        else if (randoPick < 40)
            it = ItemType.WP_G36;
        else if (randoPick < 60)
            it = ItemType.WP_Shotgun;
        else if (randoPick < 70)
            it = ItemType.WP_HeavyMachineGun;
        else if (randoPick < 75)
            it = ItemType.WP_G36;
        else if (randoPick < 80)
            it = ItemType.WP_Ak47;
        else if (randoPick < 90)
            it = ItemType.WP_Sniper;
        else
        {
            int randoPick2 = UnityEngine.Random.Range(0,5);
            if (randoPick2 < 3)
                it = ItemType.WP_Revolver;// more revolver giveaways
            else
                it = ItemType.WP_Makarov;
        }

        // The weapon arrives with a full clip plus ten clips of its ammo type; a 30-round clip
        // yields 300 rounds.
        int maxClipSizeForItemType = WeaponManager.Singleton.getMaxClipSizeForItemType(it);
        System_Inventory.singleton.addItem(it, maxClipSizeForItemType, false);
        ItemType ammoItemType = WeaponManager.Singleton.getAmmoTypeForItemType(it);
        System_Inventory.singleton.addItem(ammoItemType, maxClipSizeForItemType * 10, false);
    }

    /// <summary>
    /// Loadouts are checked in order and the first match wins: the sniper-only AI mode, then a
    /// bazooka-only game, then bazooka-enabled games (bazooka plus a gun), then flamer-only, and
    /// otherwise guns only.
    /// </summary>
    public void giveStartingItems()
    {
        if (GameMode_Base.aiGameMode == AIGameMode.SnipersAllVsPlayer)
        {
            giveStartingItems_SNIPER();
        }
        else if (WeaponManager.Singleton != null && WeaponManager.Singleton.isOnlyBazookaGame())
        {
            // Rocket counts depend on the zombie mode: 60 versus 20 in a bazooka-only game, and 6
            // versus 3 when the bazooka comes on top of a gun.
            System_Inventory.singleton.addItem(ItemType.WP_Bazooka, 1, false);
            if (GameMode_Base.aiGameMode == AIGameMode.Zombie1vsAll || GameMode_Base.aiGameMode == AIGameMode.Zombie1vsAll)
                System_Inventory.singleton.addItem(ItemType.Ammo_Rocket, 60, false);
            else
                System_Inventory.singleton.addItem(ItemType.Ammo_Rocket, 20, false);
        }        
        else if (WeaponManager.Singleton != null && WeaponManager.Singleton.isBazookaEnabled())
        {
            System_Inventory.singleton.addItem(ItemType.WP_Bazooka, 1, false);
            if (GameMode_Base.aiGameMode == AIGameMode.Zombie1vsAll || GameMode_Base.aiGameMode == AIGameMode.Zombie1vsAll)
                System_Inventory.singleton.addItem(ItemType.Ammo_Rocket, 6, false);
            else
                System_Inventory.singleton.addItem(ItemType.Ammo_Rocket, 3, false);
            giveStartingItems_ONLYGUNs();
        }
        else if (WeaponManager.Singleton != null && WeaponManager.Singleton.isOnlyFlamerGame())
        {
            System_Inventory.singleton.addItem(ItemType.WP_Flamer, 1, false);
            System_Inventory.singleton.addItem(ItemType.Ammo_Flamer, 600, false);
        }
        else
            giveStartingItems_ONLYGUNs();
    }     

    /// <summary>
    /// Aliases for camPitch and camYaw. There is no clamping here; Update clamps pitch on its next
    /// full pass.
    /// </summary>
    internal void setRotX(float rotX)
    {
        camPitch = rotX;
    }

    public float getRotX()
    {
        return camPitch;
    }

    public float getRotY()
    {
        return camYaw;
    }

    internal void setRotY(float rotY)
    {
        camYaw = rotY;
    }

    internal void setPlayerPosition(Vector3 np)
    {
        transform.position = np;
    }
    
    /// <summary>
    /// Gives a sniper with 100 9 mm rounds. The bandage roll succeeds on 0–2 out of 0–4, so 60% of
    /// players also get three bandages.
    /// </summary>
    public void giveStartingItems_SNIPER()
    {
        System_Inventory.singleton.addItem(ItemType.WP_Sniper, 1, false);
        System_Inventory.singleton.addItem(ItemType.Ammo_9mm, 100, false);
        int randoPick = UnityEngine.Random.RandomRange(0, 5); // this is for giving bandages for this mode
        if (randoPick < 3)
            System_Inventory.singleton.addItem(ItemType.Bandage, 3, false);// small advan
    }

    /// <summary>
    /// A roll of 0–2 gives WP_G36 (60%), 3 gives WP_Ak47 (20%), and 4 gives the heavy machine gun
    /// with 100 rounds (20%).
    /// </summary>
    public void giveStartingItems_ONLYGUNs()
    {
        int randoPick = UnityEngine.Random.RandomRange(0, 5);
        if (randoPick == 0)
            System_Inventory.singleton.addItem(ItemType.WP_G36, 30, false);
        else if (randoPick == 1)
            System_Inventory.singleton.addItem(ItemType.WP_G36, 30, false);
        else if (randoPick == 2)
            System_Inventory.singleton.addItem(ItemType.WP_G36, 30, false);
        else if (randoPick == 3)
            System_Inventory.singleton.addItem(ItemType.WP_Ak47, 30, false);
        else
            System_Inventory.singleton.addItem(ItemType.WP_HeavyMachineGun, 100, false);

        // The integer Range excludes its upper bound. In the listed modes ammo is 300 × 2–5
        // (600–1500 rounds); otherwise it is 30 × 2–4 (60–120 rounds).
        if (Scene_Play.prefs_singleplayer_gamemode_id == AIGameMode.DefendBeach || Scene_Play.prefs_singleplayer_gamemode_id == AIGameMode.Zombie1vsAll || Scene_Play.prefs_singleplayer_gamemode_id == AIGameMode.ZombieTDM || Scene_Play.prefs_singleplayer_gamemode_id == AIGameMode.MazeGame || Scene_Play.prefs_singleplayer_gamemode_id == AIGameMode.DropOutGame)
            System_Inventory.singleton.addItem(ItemType.Ammo_9mm, 300 * UnityEngine.Random.RandomRange(2, 6), false);
        else
            System_Inventory.singleton.addItem(ItemType.Ammo_9mm, 30 * UnityEngine.Random.RandomRange(2, 5), false);
    }

    /// <summary>
    /// Static, so callers can retag the player without holding a reference. It does nothing until a
    /// player with a Character exists.
    /// </summary>
    internal static void setTeam (AITeam playerTeam)
    {        
        if (Singleton != null && Singleton.ch != null) Singleton.ch.team = playerTeam;
    }

    /// <summary>
    /// Repeats Awake's component lookups, announces the spawn to System_Characters, and then,
    /// offline only, fills the extras shop.
    /// </summary>
    void Start()
    {     
		Singleton = this;      
        addons = GetComponent<CharacterAddons>();
        inp = GetComponent<CharacterInput>();
        ch = GetComponent<Character>();
        
        System_Characters.onPlayerSpawn(this);

        setupExtras();
    }

    /// <summary>
    /// Strafe mode is the default. Any custom animation index other than 0 switches both the camera
    /// and movement to the free-turn style.
    /// </summary>
    public bool isStrafeMode()
    {
        if (ch != null && ch.customAnimIndex != 0) return false;
        return true;
    }

    /// <summary>
    /// Called after movement input in Update, so sprinting overrides the stick with full forward
    /// and no sideways movement.
    /// </summary>
    void updateSprint()
    {
        if (ch.isSprinting())
        {
            inp.forwardMove = 1f;
            inp.sideMove = 0f;
        }
    }

    /// <summary>
    /// Pushes the current scope state to the HUD. It runs on scope transitions and after respawn.
    /// </summary>
    void onScopeAimChanged()
    {
        if (ch == null) return;// can happen on JUST spawned anim tester
        System_HUD.singleton.uiHud.SetScopeVisibility(ch.isUsingScope());
    }

    /// <summary>
    /// Computes the main camera pose from camPitch, camYaw and the character's state. It returns
    /// early when the Character is disabled, in spectator mode or in scope view, so only the
    /// third-person path writes pitch and yaw back into inp at the end.
    /// </summary>
    public void updatePlayerCam()
    {
        Camera cam = Camera.main;

        if (ch.enabled == false) return;

        // In spectator mode scope is forced off and the HUD is updated once on the transition; the
        // spectator camera then owns the view.
        if (SpectatorCamera.isSpectatorModeActive())
        {
            inp.bAimScope = false;
            if (bPrevBAimScope != inp.bAimScope)
            {
                onScopeAimChanged();
                bPrevBAimScope = inp.bAimScope;
            }
            return;
        }

        // check whether avatar is holding scope weapon for us - this is used for scope visibility
        inp.bAimScope = false;
        // Scope view needs a scoped weapon and held aim. bPrevBAimScope makes the HUD call fire
        // only when this state flips.
        if (ch.curWeapon != null && ch.curWeapon.bHasScope && inp.bAim)
            inp.bAimScope = true;

        if (bPrevBAimScope != inp.bAimScope)
        {
            onScopeAimChanged();
            bPrevBAimScope = inp.bAimScope;
        }

        if (inp.bAimScope)
        {
            // on/off viewweapon
            cam.transform.position = transform.position + new Vector3(0f, 1.5f, 0f) + transform.forward * 0.5f;
            // First-person pose: 1.5 units up and 0.5 ahead of the body, facing camYaw + 180, the
            // same heading the character uses.
            cam.transform.eulerAngles = new Vector3(camPitch, camYaw + 180f, 0f);

            // A view model whose weapon id no longer matches the held weapon is replaced, and it
            // is removed when nothing is held.
            if (viewWeapon != null)
            {
                // check if view weapon current type is same as avatar's weapon type
                if (ch.curWeapon == null)
                {
                    GameObject.Destroy(viewWeapon.gameObject);
                    viewWeapon = null;
                }
                else if (ch.curWeapon.weaponId != viewWeapon.weaponId)
                {
                    GameObject.Destroy(viewWeapon.gameObject);
                    viewWeapon = WeaponManager.Singleton.instanceWeaponForId(ch.curWeapon.weaponId);
                }
            }

            // The view model sits 0.3 below and 0.1 ahead of the camera, with its pitch negated
            // relative to the camera's X angle.
            if (viewWeapon != null)
            {
                viewWeapon.gameObject.active = true;
                // update viewweapon position
                viewWeapon.transform.position = cam.transform.position - cam.transform.up * 0.3f + cam.transform.forward * 0.1f;
                viewWeapon.transform.eulerAngles = new Vector3(-camPitch, camYaw, 0f);
            }
            return;
        }
        else
        {
            // Leaving scope view drops the view model, so a fresh one is built the next time scope
            // view starts.
            if (viewWeapon != null)
            {
                GameObject.Destroy(viewWeapon.gameObject);
                viewWeapon = null;
            }

            Vector3 focusOfs;
            float radius;

            // Offset and radius are chosen in priority order: custom animation first, then
            // parachute (normal offset with radius 12), then aiming, then the default pair.
            if (isStrafeMode() == false)
            {
                focusOfs = gta_focusOfs;
                radius = gta_camRadius;
            }
            else
            {
                if (ch.parachute != null)
                {
                    focusOfs = this.focusOfs;
                    radius = para_camRadius;
                }
                else
                {

                    if (inp.bAim)
                    {
                        focusOfs = aim_focusOfs;
                        radius = aim_camRadius;
                    }
                    else
                    {
                        focusOfs = this.focusOfs;
                        radius = camRadius;
                    }
                }
            }

            int hatIndex;

            // Slot 0 addon indices 1, 5, 6 and 11 each add the bigHats offset; any other index
            // leaves the offset unchanged.
            if (addons != null)
            {
                hatIndex = addons.getCurrentAddon(0);

                if (hatIndex == 1)
                {
                    focusOfs += bigHats_focusOfs;
                }

                if (hatIndex == 5)
                {
                    focusOfs += bigHats_focusOfs;
                }

                if (hatIndex == 6)
                {
                    focusOfs += bigHats_focusOfs;
                }

                if (hatIndex == 11)
                {
                    focusOfs += bigHats_focusOfs;
                }
            }

            // Applied after the mode choice, so the default 2.2 becomes 7.7 and the aiming radius
            // of 1 becomes 3.5.
            if (ch.currentVehicle != null)
            {
                radius = radius * 3.5f;
            }

            // Crouching scales the focus height, e.g. 1.75 × 1.05 = 1.8375. The look-at point is
            // later lowered by 0.4, which leaves it about 1.44 above the pivot for an upright
            // body.
            if (ch.bCrouch)
            {
                focusOfs.y = focusOfs.y * crouchFocusOfsDelta;
            }

            Vector3 eyes;
            Vector3 muzzle;

            // The orbit centre is the turret's camera base if the player uses a turret; otherwise
            // the vehicle's turret or its body plus one unit up; otherwise the character's own
            // position.
            if (ch.usingTurret != null)
            {
                eyes = ch.usingTurret.getCamBasePosition();
            }
            else if (ch.currentVehicle != null)
            {
                if (inp.bAttack)
                {
                    // NOTE: this depends on the attack input event being called BEFORE this is called. Should be, though.
                    ch.currentVehicle.onAttackHeld();
                }

                if (ch.currentVehicle.turret != null)
                {
                    eyes = ch.currentVehicle.turret.transform.position;
                    // Vehicle turrets follow the camera: the turret takes the character heading
                    // camYaw + 180, and the gun takes camPitch as its elevation.
                    ch.currentVehicle.targetTurretRot = camYaw + 180f;
                }
                else
                {
                    eyes = ch.currentVehicle.transform.position + Vector3.up;
                }

                if (ch.currentVehicle.tag_muzzle != null)
                {
                    muzzle = ch.currentVehicle.tag_muzzle.transform.position;
                }

                ch.currentVehicle.targetGunRot = camPitch;
            }
            else
            {
                eyes = transform.position;
            }

            // focusOfs is in local space, so rotating it by the body rotation keeps the shoulder
            // offset on the same side as the character turns.
            camLookAt = eyes + transform.rotation * focusOfs;

            if (ch.bCrouch)
            {
                camLookAt += Vector3.up * crouchCamOfs;
            }

            // Orbit direction from yaw and pitch. For yaw 180 and pitch 30 this gives (0, 0.5,
            // -1), which normalizes to (0, 0.447, -0.894); at radius 2.2 the camera sits about
            // 0.98 up and 1.97 back along -Z.
            camOfs.x = Mathf.Sin(camYaw * Mathf.Deg2Rad);
            camOfs.y = Mathf.Sin(camPitch * Mathf.Deg2Rad);
            camOfs.z = Mathf.Cos(camYaw * Mathf.Deg2Rad);
            camOfs.Normalize();
            camOfs *= radius;
            camOfs += camLookAt;

            dirToCam = camOfs - camLookAt;
            dirToCam.Normalize();

            RaycastHit rh;
            // Mask 1 tests only the Default layer. On a hit, the camera moves to the hit point and
            // then back toward the look-at point by 20% of the hit distance, so a hit at 2.0
            // leaves it 1.6 away.
            if (Physics.Raycast(camLookAt, dirToCam, out rh, radius, 1))
            {
                camOfs = rh.point;
                float f = rh.distance * 0.2f;
                camOfs = camOfs - dirToCam * f;
            }
            
            // camTarget carries the final pose so that LookAt can compute the rotation before it
            // is copied onto the camera.
            camTarget.transform.position = camOfs;
            camTarget.transform.LookAt(camLookAt);
            

            if (cam != null)
            {
                Vector3 ofs = camTarget.transform.position - cam.transform.position;
                float d = ofs.sqrMagnitude;
                if (d > 5f)
                {
                    // teleport
                    cam.transform.rotation = camTarget.transform.rotation;
                    cam.transform.position = camTarget.transform.position;
                }
                else
                {
                    cam.transform.rotation = camTarget.transform.rotation;
                    cam.transform.position = camTarget.transform.position;
                }

            }

            // auto-aim
            if (System_Settings.singleton.GetAimAssist() == 1)
            {
                // Aim assist needs the setting at 1, held aim, no sprinting and an idle weapon
                // state.
                if (inp.bAim && ch.isSprinting() == false && ch.wpState == CharWeaponState.Idle)
                {
                    updateAutoAim();
                }
            }
        }

        // Only the third-person path reaches this point. The scope and spectator paths return
        // earlier, so in those modes inp keeps the pitch and yaw from the last third-person frame.
        inp.pitch = camPitch;
        inp.camYaw = camYaw;
    }

    /// <summary>
    /// Network zombification switches the team, sets health to 500 and re-skins the character.
    /// Items are reported to the server before the inventory is wiped, because the report reads the
    /// slots.
    /// </summary>
    internal void onNetEventZombify()
    {
        ch.team = AITeam.Zombies;
        ch.health = 500;// no longer gets opped
        ch.setZombieSkinIfNeeded();
        ch.setupSkinForTeamIfRequired();

        sendAllItemsDropToServer();
        System_Inventory.singleton.deleteAllIventorySlots();
    }

    /// <summary>
    /// Returns false when there is no player or no Character.
    /// </summary>
    internal static bool isUsingParachute()
    {
        if (Singleton == null) return false;
        if (Singleton.ch == null) return false;
        if (Singleton.ch.isParachuting()) return true;
        return false;
    }

    internal void checkForDeletedObjects()
    {
    }

    /// <summary>
    /// Offline only. It picks the living, non-follower, non-allied character whose eye direction
    /// best matches the camera forward and that is not blocked on the Default layer. It then turns
    /// toward that target at 100 degrees per second if the dot product is above 0.8, which means
    /// within about 37 degrees.
    /// </summary>
    void updateAutoAim() // Auto-Aim for mid-ranged only
    {
        if (NetGame.state != NetGameState.Offline)
            return;

        // find closest enemy that player is aiming towards        
        float bestDot = -1f;
        Character bestTarget = null;

        Camera cam = Camera.main;
        foreach (Character c in Character.chars)// even clients HAVE chars
        {
            if (c == this.ch) continue;
            if (c.isAlive() == false) continue;

            if (c.myAI != null && c.myAI.myLeader == ch) continue;// dont set following players

            // Team filtering applies only in these team modes and in zombie games; in any other
            // mode, same-team characters stay as candidates.
            if (GameMode_Base.aiGameMode == AIGameMode.TankAttack && c.team == ch.team) continue;
            if (GameMode_Base.aiGameMode == AIGameMode.TeamDeathMatch && c.team == ch.team) continue;
            if (GameMode_Base.aiGameMode == AIGameMode.DefendBeach && c.team == ch.team) continue;
            if (GameMode_Base.isZombieGame() && c.team == ch.team) continue;

            Vector3 ofs = c.getEyes() - cam.transform.position;
            Vector3 dir = ofs.normalized;
            float dot = Vector3.Dot(dir, cam.transform.forward);
            // The raycast runs only for a candidate that would improve bestDot. An occluded
            // candidate does not raise the bar for later ones.
            if (dot > bestDot)
            {
                Ray r = new Ray(cam.transform.position, dir);

                // check if there are any obstacles in the way
                float distance = ofs.magnitude;
                RaycastHit rh;
                bool hit = Physics.Raycast(r, out rh, distance, 1);

                if (hit == false)
                {
                    bestDot = dot;
                    bestTarget = c;
                }
            }
        }

        if (bestTarget != null && bestDot > 0.8f)
        {
            float defaultSlerpSpeed = 100f;
            aimTowards(bestTarget.getEyes(), defaultSlerpSpeed);
        }
    }

    /// <summary>
    /// Turns camYaw and camPitch toward the world point p, starting from the current centre view
    /// ray. Each axis moves at most speed × deltaTime × calcMult degrees per call, and the return
    /// value is the summed absolute yaw and pitch difference measured before the step.
    /// </summary>
    float aimTowards(Vector3 p, float speed)
    {
        Ray curR = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0.5f));

        // see where we are looking
        Vector3 curDir = curR.direction;
        curDir.Normalize();
        // Yaw from atan2(x, z) matches the camera heading. Pitch from acos(y) is measured from
        // straight up, so 90 is level and 180 is straight down.
        float curCamYaw = Mathf.Atan2(curDir.x, curDir.z) * Mathf.Rad2Deg;
        float curCamPitch = Mathf.Acos(curDir.y) * Mathf.Rad2Deg;

        // see where we want to be
        Vector3 dir = p - curR.origin;
        dir.Normalize();
        float dCamYaw = Mathf.Atan2(dir.x, dir.z) * Mathf.Rad2Deg;
        float dCamPitch = Mathf.Acos(dir.y) * Mathf.Rad2Deg;

        // calculate diff
        float diffCamYaw = dCamYaw - curCamYaw;
        // diffCamPitch is added to camPitch straight away; because both angles share the same measure,
        // a target above the view gives a negative delta, which raises the camera.
        float diffCamPitch = dCamPitch - curCamPitch;

        // how much we can move in one sec
        float spd = speed * Time.deltaTime;

        // adjust multiplier
        float yawMult = calcMult(diffCamYaw);
        // calcMult shrinks the step near the target. At 7.5 degrees off it gives 0.5, so at speed
        // 100 and 60 frames per second each step is about 0.83 degrees.
        float pitchMult = calcMult(diffCamPitch);

        // rotate
        camYaw = Mathf.MoveTowardsAngle(camYaw, camYaw + diffCamYaw, spd * yawMult);

        // Only pitch is wrapped into ±180 here; yaw stays unbounded. Update's ±88 clamp then
        // applies to pitch on the next frame.
        camPitch = Mathf.MoveTowardsAngle(camPitch, camPitch + diffCamPitch, spd * pitchMult);

        if (camPitch > 180f)
            camPitch = camPitch - 360f;
        else if (camPitch < -180f)
            camPitch = camPitch + 360f;

        return Mathf.Abs(diffCamYaw) + Mathf.Abs(diffCamPitch);
    }

    /// <summary>
    /// Scales the turn rate linearly with the angular error up to 15 degrees; 3 degrees gives 0.2
    /// and anything over 15 gives 1. The sign is dropped.
    /// </summary>
    public static float calcMult (float a)
    {
        a = Mathf.Abs(a);
        if (a > 15) return 1f;// 15 degree off - multiplier is 100%
        return a / 15f; // if player is looking in different way - rotate faster
    }

    /// <summary>
    /// Copies each inventory slot's count and type into a same-length array and sends it to the
    /// server when a NetGame exists. The inventory itself is left as it is.
    /// </summary>
    internal void sendAllItemsDropToServer()
    {
        // NOTE: we don't remove items
        List<InventorySlot> slots = System_Inventory.singleton.slots;
        ItemOnList[] items = new ItemOnList[slots.Count];
        for (int i = 0; i < items.Length; ++i)
        {
            items[i].count = slots[i].count;
            items[i].type = slots[i].type;
        }

        if (NetGame.Singleton != null)// notify server
            NetGame.Singleton.onLocalPlayerDeathDropItems(items);
    }

    /// <summary>
    /// Routes trigger entries by layer: layer 13 objects go to TriggerTargetZone and layer 14
    /// objects to TriggerOneTimeSpawn. Other layers and missing components are ignored.
    /// </summary>
    public void OnTriggerEnter(Collider other)
    {
        GameObject o = other.gameObject;
        if (o == null) return;

        if (o.layer == 13)
        {
            TriggerTargetZone t = o.GetComponent<TriggerTargetZone>();
            if (t != null)
            {
                t.onPlayerEntered(this);
            }
        }
        else if (o.layer == 14)
        {
            TriggerOneTimeSpawn t = o.GetComponent<TriggerOneTimeSpawn>();
            if (t != null)
            {
                t.onPlayerEntered(this);
            }
        }
    }
    
    /// <summary>
    /// Adds a SpectatorCamera to the main camera only if there is none, so repeated calls reuse it.
    /// The player leaves any vehicle or turret and all action flags are cleared before input is
    /// handed over.
    /// </summary>
    internal void startSpectator()
    {
        Camera cam = Camera.main;
        SpectatorCamera scam = cam.GetComponent<SpectatorCamera>();
        if (scam == null)
        {
            scam = cam.gameObject.AddComponent<SpectatorCamera>();
        }

        ch.removeFromVehicle();
        ch.removeFromTurret();
        inp.bAim = false;
        inp.bSprint = false;
        inp.bAimScope = false;
        inp.bAttack = false;

        // start sending input to scam instead, which will update avatar status accordingly
        scam.enabled = true;
        scam.inp = inp;

        // avatar should be almost controlled by external input now
        System_Interaction.singleton.SetActive(false);// hide interaction as we are spectating
        System_Characters.Trigger_OnLocalPlayerBecameSpectator();
        System_HUD.singleton.uiHud.SetSpecMode(true);
    }   
    
    /// <summary>
    /// Maps the new active item to a weapon id (-1 when there is none) and queues that weapon
    /// unless it is already the current one. An already queued weapon of the same item type is
    /// kept; otherwise it is destroyed and replaced.
    /// </summary>
    internal void onActiveItemChange(ItemType activeItemType)
    {
        int weaponId = WeaponManager.Singleton.getIndexForitemType(activeItemType);
        if (weaponId == -1 && activeItemType != ItemType.None)
        {
            Core.DebugLog("onActiveItemChange: item " + activeItemType + " has no sccritped weapon?");
        }

        if (weaponId == ch.getCurWeaponID())
        {
            // nothing changed
            return;
        }

        if (ch.nextWeapon == null)
        {
            Weapon nextWeapon = WeaponManager.Singleton.instanceWeaponForId(weaponId);
            ch.setNextWeapon(nextWeapon);
        }
        else
        {
            if (ch.nextWeapon.itemType == activeItemType)
            {
                // keep
                return;
            }

            // change
            Destroy(ch.nextWeapon.gameObject);
            Weapon nextWeapon = WeaponManager.Singleton.instanceWeaponForId(weaponId);
            ch.setNextWeapon(nextWeapon);
        }
    }

    public void onButtonJump()
    {
        ch.onButtonJump();
    }

    public void toggleCrouch()
    {
        ch.toggleCrouch();
    }

    /// <summary>
    /// Flips aim. updatePlayerCam and Update read bAim every frame.
    /// </summary>
    public void toggleAim()
    {
        inp.bAim = !inp.bAim;
    }

    /// <summary>
    /// Last scope state reported to the HUD. updatePlayerCam compares against it so
    /// onScopeAimChanged fires only on change.
    /// </summary>
    private bool bPrevBAimScope;

    /// <summary>
    /// Last crosshair visibility sent to the HUD. It starts false, so the first visible state
    /// triggers a toggle.
    /// </summary>
    private bool lastCrossState;

    /// <summary>
    /// Seconds until the outside-zone warning may repeat; scaled by System_Main.gameSpeed.
    /// </summary>
    float timeUntilNextLeftZoneWarning = 0f;

    public ItemPickup lastPickupHit;

    /// <summary>
    /// Time.time of the last no-ammo HUD notice, which limits that notice to once per second.
    /// </summary>
    private float lastFastNotifToReloadTime;

    /// <summary>
    /// Per-frame input step, and its order matters. Zombies are ejected and timers advance before
    /// the GUI check; that check zeroes movement and returns before look, movement and AFK
    /// accumulation run, and a disabled Character stops the method at the same stage.
    /// </summary>
    void Update()
    {
        if (System_InputController.singleton == null)
        {
            return; // If we don't return here then we might get bad note ref on update...
        }

        if (ch != null)
        {
            // Zombie team members cannot stay in turrets or vehicles. This also catches a player
            // zombified while mounted.
            if (ch.usingTurret != null)
            {
                if (ch.team == AITeam.Zombies)
                {
                    ch.removeFromTurret();
                }
            }
            if (ch.currentVehicle != null)
            {
                if (ch.team == AITeam.Zombies)
                {
                    ch.removeFromVehicle();
                }
            }
        }

        // First, update AFK time
        if (inp != null)
        {
            if (inp.bAttack) afkTime = 0f;
            if (inp.bSprint) afkTime = 0f;
        }

        if (timeUntilAutoNetRespawn > 0f)
        {
            timeUntilAutoNetRespawn = timeUntilAutoNetRespawn - Time.deltaTime;
            if (timeUntilAutoNetRespawn <= 0f)
            {
                System_GameMode_BR.respawnPlayer();
            }
        }

        if (System_HUD.singleton != null)
            System_HUD.singleton.uiHud.UpdateExitVehTouchButtonVis();

        // The build and construct systems hear a press only after attack has been released for
        // more than 0.05 s. Holding attack keeps the timer at 0.
        if (inp.bAttack)
        {
            if (timeSinceAttackReleased > 0.05f)
            {
                if (BuildSystem.Singleton != null) BuildSystem.Singleton.onPlayerAttackDownAfterInterval();
                if (ConstructingSystem.Singleton != null) ConstructingSystem.Singleton.onPlayerAttackDownAfterInterval();
            }
            timeSinceAttackReleased = 0f;
        }
        else timeSinceAttackReleased = timeSinceAttackReleased + Time.deltaTime;

        
        // The crosshair hides while the weapon is busy outside an armed vehicle, in an unarmed
        // vehicle and in scope view, and a turret forces it visible. The HUD is told only when the
        // state changes.
        bool crosshairState = true;
        if (ch.wpState != CharWeaponState.Idle && ch.isInArmedVehicle() == false) crosshairState = false;
        if (ch.isInArmedVehicle() == false && ch.isInVehicle()) crosshairState = false;
        if (inp.bAimScope) crosshairState = false;
        if (ch.usingTurret != null) crosshairState = true; // always

        if (crosshairState != lastCrossState)
        {
            lastCrossState = crosshairState;
            System_HUD.singleton.ToggleCrosshair(crosshairState);
        }

        // An open GUI zeroes movement, attack and sprint and skips the rest of Update, so camera
        // look and AFK counting pause as well.
        if (System_InputController.singleton != null && System_InputController.singleton.isAnyGUIBlockingInput())
        {
            inp.forwardMove = 0f;
            inp.sideMove = 0f;
            inp.bAttack = false;
            inp.bSprint = false;
            return;
        }

        if (ch.enabled == false) return;

        // Warns at most once per 5 game-speed-scaled seconds while outside System_GameZone. The
        // countdown only runs while positive, so zone checks resume once it has expired.
        if(timeUntilNextLeftZoneWarning > 0)
        {
            timeUntilNextLeftZoneWarning -= Time.deltaTime * System_Main.gameSpeed;
        }
        else if(System_GameZone.gameZone != null)
        {
            if(!System_GameZone.isWithinGameZone(transform.position))
            {
                System_UINotification.SafeShow("WARNING!!! You are outside game zone - you are taking damage! Get back into game zone fast!");
                timeUntilNextLeftZoneWarning = 5;
            }
        }

        // debug, checking custom anims
        if (Input.GetKeyDown(KeyCode.F1))
        {
            ch.stopCustomAnim();
        }

        if (Input.GetKeyDown(KeyCode.F2))
        {
            ch.startCustomAnim(1);
        }

        if (Input.GetKeyDown(KeyCode.F3))
        {
            ch.startCustomAnim(2);
        }

        if (Input.GetKeyDown(KeyCode.F4))
        {
            ch.startCustomAnim(3);
        }

        // Without look actions there is no look this frame. The Y axis is negated, so pushing up
        // lowers camPitch, which lifts the view.
        if (System_InputController.lookX == null)
        {
            lookInputX = 0;
            lookInputY = 0;
        }
        else
        {
            lookInputX = System_InputController.lookX.value;
            lookInputY = -System_InputController.lookY.value;
        }

        // Look speed is 10% in scope view, 50% while aiming and 100% otherwise, so a 4 degree
        // input becomes 0.4 in scope view.
        float camSpeedMultiplier;
        if (inp.bAimScope) camSpeedMultiplier = 0.1f;
        else if (inp.bAim) camSpeedMultiplier = 0.5f; // slower in aim-mode
        else camSpeedMultiplier = 1f;

        camYaw += lookInputX * camSpeedMultiplier;
        camPitch += lookInputY * camSpeedMultiplier;
        if (camPitch > maxPitch)
        {
            camPitch = maxPitch;
        }
        if (camPitch < minPitch)
        {
            camPitch = minPitch;
        }

        // Keeps the public default orbit radius at 0.5 or more.
        float minCamRadius = 0.5f;
        if (camRadius < minCamRadius) camRadius = minCamRadius;

        float actionMoveX;
        float actionMoveY;

        if (System_InputController.actionMoveX == null)
        {
            actionMoveX = 0f;
            actionMoveY = 0f;
        }
        else
        {
            actionMoveX = System_InputController.actionMoveX.value;
            actionMoveY = System_InputController.actionMoveY.value;
        }

        // Any axis beyond 0.01 counts as activity, even without a button press.
        float axisLim = 0.01f;// not actually button press but any input
        if (Mathf.Abs(actionMoveX) > axisLim) afkTime = 0f;
        if (Mathf.Abs(actionMoveY) > axisLim) afkTime = 0f;
        if (Mathf.Abs(lookInputX) > axisLim) afkTime = 0f;
        if (Mathf.Abs(lookInputY) > axisLim) afkTime = 0f;

        bool bInputStrafe = isStrafeMode();

        // Strafe movement, also used while parachuting, passes the stick straight through and
        // faces the character away from the camera at camYaw + 180.
        if (bInputStrafe || ch.parachute != null)
		{
            inp.forwardMove = actionMoveY;
            inp.sideMove = actionMoveX;

            inp.yaw = camYaw + 180f;
        }
        else
        {
            inp.forwardMove = 0f;
            inp.sideMove = 0f;

            // Call it crazy, but, TAB doesn't have movement of requested direction, it rotates on A and D. So...            
            dir.x = actionMoveX;
            dir.z = actionMoveY;

            // A stick deflection above 0.1 (0.01 squared) turns the character toward the stick
            // direction relative to the camera and moves at full forward speed whatever the
            // deflection. Pushing the stick right gives 90 degrees, so yaw becomes camYaw + 270.
            if (dir.sqrMagnitude > 0.01f)
            {
                float targetAngle = Mathf.Atan2(dir.x, dir.z) * Mathf.Rad2Deg;

                inp.forwardMove = 1f;

                if (Mathf.Abs(inp.forwardMove) > 0.1f)
                {
                    inp.yaw = camYaw + 180f + targetAngle;
                }
            }
        }
        
        updateSprint();

        // afkTime grows only when none of the early returns above were taken. NetGame is notified
        // whenever the level changes, both on passing 60 seconds and when activity drops the level
        // back to None.
        afkTime = afkTime + Time.deltaTime;
        AFKLevel newAFKLevel = selectAFKLevel(afkTime);
        if (newAFKLevel != afkLevel)
        {
            NetGame.onAFKTimeReached((int)afkTime);
            afkLevel = newAFKLevel;
        }
    }

    AFKLevel afkLevel = AFKLevel.None;

    static AFKLevel selectAFKLevel(float afkTime)
    {
        // because game may have disconnect rule in it - we start notifying at the beginning
        if (afkTime < 60) return AFKLevel.None;

        return AFKLevel.OneMinute;
    }

    /// <summary>
    /// Moves the player one unit above a random camp spot of its team. It does nothing if no spot
    /// is found.
    /// </summary>
    internal void teleportToCampSpot()
    {
        AI_CampSpot csp = CharacterAI.getRandomCampSpot(ch.team, true);
        if (csp == null) return;

        transform.position = csp.transform.position + Vector3.up;
    }

    internal static int getKillCount()
    {
        if (Singleton == null) return 0;
        return Singleton.ch.kills;
    }

    internal void immediatelyRemoveNextOrCurWeapon()
    {
        ch.immediatelyRemoveNextOrCurWeapon();
    }

    /// <summary>
    /// Records the death spot and dismounts the player. In endless network modes and two AI modes
    /// it shows a kill notice, which mentions respawning only while GameMode_BR.timeLeft exceeds
    /// 30, and starts spectating; other modes show the summary with a 1-based rank. Online,
    /// spectating starts again, reusing the SpectatorCamera, and with auto-respawn Update respawns
    /// the player after 5 seconds.
    /// </summary>
    internal void onPlayerDeath(bool bShowKilledNotif = true)
    {
        lastDeathPosition = transform.position;
        ch.removeFromTurret();
        if (ch.currentVehicle != null)
            ch.removeFromVehicle();

        if (NetGame.gameType == MultiGameType.ENDLESS_DM ||
            NetGame.gameType == MultiGameType.ENDLESS_TDM ||
            GameMode_Base.aiGameMode == AIGameMode.DefendBeach ||
            GameMode_Base.aiGameMode == AIGameMode.TankAttack)
        {
            if (bShowKilledNotif)
            {
                if (GameMode_BR.timeLeft > 30f)
                    System_UINotification.SafeShow("You were killed! You will respawn soon...");
                else
                    System_UINotification.SafeShow("You were killed!");
            }
            Singleton.startSpectator();
        }
        else
        {
            if (bShowKilledNotif)
                System_GameSummary.singleton.ui_playerSummary.Show(Singleton.ch.rank + 1, Character.chars.Count, Singleton.ch.kills, "You were killed!", string.Empty);
        }
        
        if (NetGame.state != NetGameState.Offline)
        {
            Singleton.startSpectator();
            if (NetGame.isAutoRespawnEnabled())
            {
                timeUntilAutoNetRespawn = 5f;
            }
        }
    }

    /// <summary>
    /// Rejects null pickups and dead players, and online any inventory above 20 slots blocks the
    /// pickup. During a network game the server is told first; then the pickup is hidden, added to
    /// the inventory, voiced and destroyed.
    /// </summary>
    public void pickupItem(ItemPickup lastPickupHit)
    {
        if (lastPickupHit == null) return;
        if (ch != null && ch.isAlive() == false) return;

        if (NetGame.state != NetGameState.Offline && System_Inventory.singleton.slots.Count > 20)//no capacity limit on offline
        {
            System_UINotification.SafeShow("You can't pick up more items!");
            return;
        }

        if (NetGame.state == NetGameState.Playing)
        {
            NetGame.Singleton.OnItemPickedUp(lastPickupHit);
        }

        lastPickupHit.gameObject.active = false;
        int count;
        // Weapons lying in the world, as opposed to player drops, come with a full clip plus
        // random ammo: 1–6 rockets for the bazooka and 10–29 rounds for the sniper or shotgun.
        // Player drops keep their recorded count.
        if (!lastPickupHit.bDroppedByPlayer && WeaponManager.Singleton.isWeapon(lastPickupHit.itemType))
        {
            // little bit more ammo
            count = WeaponManager.Singleton.getMaxClipSizeForItemType(lastPickupHit.itemType);

            if (lastPickupHit.itemType == ItemType.WP_Bazooka)
            {
                int rando = UnityEngine.Random.RandomRange(1, 7);
                System_Inventory.singleton.addItem(ItemType.Ammo_Rocket, rando, false);
            }

            if (lastPickupHit.itemType == ItemType.WP_Sniper)
            {
                int rando = UnityEngine.Random.RandomRange(10, 30);
                System_Inventory.singleton.addItem(ItemType.Ammo_9mm, rando, false);
            }
            if (lastPickupHit.itemType == ItemType.WP_Shotgun)
            {
                int rando = UnityEngine.Random.RandomRange(10, 30);
                System_Inventory.singleton.addItem(ItemType.Ammo_Shotgun, rando, false);
            }
        }
        else
        {
            count = lastPickupHit.count;
        }
        System_Inventory.singleton.addItem(lastPickupHit.itemType, count, false);// will evtl. update UI
        CharacterAudio ca = GetComponent<CharacterAudio>();
        ca.OnPickupItem(true, lastPickupHit.itemType);
        Destroy(lastPickupHit.gameObject);
        lastPickupHit = null;
    }

    /// <summary>
    /// Checks run in order: not fists, active slot found, clip not already full, and a weapon held
    /// with ammo in the inventory. Only then does the Character start reloading.
    /// </summary>
    public void requestReload()
    {
        SlotType st = System_Characters.getActiveSlotType();
        if (st == SlotType.Fists)
        {
            Core.DebugLog("You cant reload fists");
            return;
        }

        InventorySlot isl = System_Inventory.singleton.getInventorySlotOfSlotType(st);

        if (isl == null)
        {
            Core.DebugLog("Cant reload, failed to find slot");
            return;
        }

        if(isClipFull())
        {
            Core.DebugLog("Can't reload - clip is already full");
            return;
        }
        if (!canReloadCurrentWeapon())
            return;

    
        Core.DebugLog("RELOADING!");
        ch.startReload();
    }

    /// <summary>
    /// The active slot's count is the number of loaded rounds, so a count equal to the clip size
    /// means full. Without a slot it reports full, which blocks reloading.
    /// </summary>
    bool isClipFull()
    {
        SlotType st = System_Characters.getActiveSlotType();
        InventorySlot isl = System_Inventory.singleton.getInventorySlotOfSlotType(st);
        if(isl != null)
        {
            int amt = WeaponManager.Singleton.getMaxClipSizeForItemType(isl.type);
            return isl.count == amt;
        }
        return true;
    }

    /// <summary>
    /// Needs a held weapon and at least one round of its ammo type somewhere in the inventory.
    /// </summary>
    bool canReloadCurrentWeapon()
    {
        if (ch.curWeapon == null)
        {
            Core.DebugLog("Cant erload because has no weapon");
            return false;
        }

        SlotType st = System_Characters.getActiveSlotType();
        InventorySlot isl = System_Inventory.singleton.getInventorySlotOfSlotType(st);

        ItemType ammoType = ch.curWeapon.ammoType;

        int totalAmmo = System_Inventory.singleton.getItemCount(ammoType);

        if (totalAmmo == 0)
        {
            if (Time.time - lastFastNotifToReloadTime > 1f)
            {
                System_HUD.singleton.TriggerFastNotifcation("Cant reload because has no ammo for the weapon!", string.Empty, System_HUD.DefaultFastNotifDuration);
                lastFastNotifToReloadTime = Time.time;
            }

            Core.DebugLog("Cant reload because has no ammo for the weapon");
            return false;
        }

        // everything alright!
        return true;
    }

    /// <summary>
    /// A missing slot counts as empty here but as full in isClipFull.
    /// </summary>
    bool isClipEmpty()
    {
        SlotType st = System_Characters.getActiveSlotType();
        InventorySlot isl = System_Inventory.singleton.getInventorySlotOfSlotType(st);
        if (isl != null)
        {
            return isl.count == 0;
        }

        return true;
    }

    /// <summary>
    /// Returns the active slot's loaded rounds, or 0 when there is no slot.
    /// </summary>
    int getCurClipCount()
    {
        SlotType st = System_Characters.getActiveSlotType();
        InventorySlot isl = System_Inventory.singleton.getInventorySlotOfSlotType(st);
        if (isl != null)
        {
            return isl.count;
        }

        return 0;
    }

    /// <summary>
    /// Places the player, lets the Character respawn without sending a message, and then refreshes
    /// the HUD scope state to match.
    /// </summary>
    internal  void respawnAt(float x, float y, float z, bool bSpectatorMode = false)
    {
        transform.position = new Vector3(x, y, z);
        bool bSendMsg = false;
        ch.handleRespawn(bSendMsg, bSpectatorMode);
        // update avatar
        onScopeAimChanged();
    }
    
    public void onItemDropped(ItemType t)
    {
        // play the sound
        // not for throw - no sound
        CharacterAudio ca = GetComponent<CharacterAudio>();
        ca.OnPickupItem(true, t);
    }    

    public void throwWeapon()
    {

    }

    /// <summary>
    /// Offline only. It fills the extras shop with mode-specific entries, a support summon whose
    /// label depends on CurrentProjectType, and fixed weapon, item, ally, mode and helmet offers
    /// with their prices. It then subscribes to purchases; OnDestroy removes that subscription.
    /// </summary>
    public void setupExtras()
    {
        if (NetGame.state != NetGameState.Offline) return;

        if (System_UIItems.singleton == null) return;
        if (System_UIItems.singleton.ui_extras == null) return;

        UI_Extras e = System_UIItems.singleton.ui_extras;

        if (GameMode_Base.aiGameMode == AIGameMode.TankAttack)
        {
            // NOTE: no Block IDs for UGC yet
            e.AddExtra(UI_Extras.CreateBuyableExtra("Repair Tank", "repair_tank", 10));
        }

        if (GameMode_Base.aiGameMode == AIGameMode.BaseBuilding)
        {
            e.AddExtra(UI_Extras.CreateBuyableExtra("Get Wood", "get_wood", 5));
        }

        string queenName;
        if (CurrentProjectType.type == ProjectType.TABSBattleRoyale)
            queenName = "Call Support";
        else if (CurrentProjectType.type == ProjectType.UgandanKnucklesBattleRoyale)
            queenName = "Summon Da Queen for Support";
        else
            queenName = "Call Girlfriend for Support";

        e.AddExtra(UI_Extras.CreateBuyableExtra(queenName, "summon_queen", 100));

        e.AddExtra(UI_Extras.CreateBuyableExtra("Get AKM", "give_akm", 10));
        e.AddExtra(UI_Extras.CreateBuyableExtra("Get Hammer for Building", "give_hammer", 10));
        e.AddExtra(UI_Extras.CreateBuyableExtra("Get Wrench for Constructing", "give_wrench", 10));
        e.AddExtra(UI_Extras.CreateBuyableExtra("Get Planks (100)", "give_wood", 10));
        e.AddExtra(UI_Extras.CreateBuyableExtra("Get Scrap (100)", "give_scrap", 10));
        e.AddExtra(UI_Extras.CreateBuyableExtra("Get GKM", "give_gkm", 10));
        e.AddExtra(UI_Extras.CreateBuyableExtra("Get Rifle", "give_enfield", 10));
        e.AddExtra(UI_Extras.CreateBuyableExtra("Get Heavy Machinegun", "give_machinegun", 15));
        e.AddExtra(UI_Extras.CreateBuyableExtra("Get Bazooka", "give_bazooka", 25));
        e.AddExtra(UI_Extras.CreateBuyableExtra("Get Flamer", "give_flamer", 25));
        e.AddExtra(UI_Extras.CreateBuyableExtra("Get Shotgun", "give_shotgun", 15));
        e.AddExtra(UI_Extras.CreateBuyableExtra("Get Sniper", "give_sniper", 25));
        e.AddExtra(UI_Extras.CreateBuyableExtra("Get Medkits", "give_medkits", 10));
        e.AddExtra(UI_Extras.CreateBuyableExtra("Heal Player", "heal_player", 5));

        // Ally label depends on the project type and is overridden in the three team modes.
        string charName = "Knuckle";
        if (CurrentProjectType.type != ProjectType.UgandanKnucklesBattleRoyale)
            charName = "Somebody";
        if (GameMode_Base.aiGameMode == AIGameMode.TeamDeathMatch || GameMode_Base.aiGameMode == AIGameMode.TankAttack || GameMode_Base.aiGameMode == AIGameMode.DefendBeach)
            charName = "Friend";
            
        e.AddExtra(UI_Extras.CreateBuyableExtra("Spawn " + charName + " (with Random Gun)", "spawn_friend", 20));
        e.AddExtra(UI_Extras.CreateBuyableExtra("Spawn " + charName + " (with Bazooka)", "spawn_friend_bazooka", 20));
        e.AddExtra(UI_Extras.CreateBuyableExtra("Spawn " + charName + " (with Flamer)", "spawn_friend_flamer", 20));
        e.AddExtra(UI_Extras.CreateBuyableExtra("Spawn Zombie","spawn_ebola_virus", 20));
        
        e.AddExtra(UI_Extras.CreateBuyableExtra("Enable Flying Mode", "enable_flying_mode", 20));
        if(CurrentProjectType.type == ProjectType.UgandanKnucklesBattleRoyale)
            e.AddExtra(UI_Extras.CreateBuyableExtra("Enable Invisible Mode", "enable_invisible_mode", 20));
        e.AddExtra(UI_Extras.CreateBuyableExtra("Enable Super Speed Mode", "enable_speed_mode", 20));
        e.AddExtra(UI_Extras.CreateBuyableExtra("Enable Super Jump Mode", "enable_jump_mode", 20));

        e.AddExtra(UI_Extras.CreateBuyableExtra("Get Spartan Helmet", "give_Helmet_Spartan", 5));
        e.AddExtra(UI_Extras.CreateBuyableExtra("Get Barbute Helmet", "give_Helmet_Barbute", 5));
        e.AddExtra(UI_Extras.CreateBuyableExtra("Get Assault Helmet", "give_Helmet_M88", 5));
        e.AddExtra(UI_Extras.CreateBuyableExtra("Get Bust Helmet", "give_Helmet_Bust", 5));
        e.AddExtra(UI_Extras.CreateBuyableExtra("Get Biker Helmet", "give_Helmet_RX7GP", 5));
        e.AddExtra(UI_Extras.CreateBuyableExtra("Get War Helmet", "give_Helmet_Stanhelm", 5));

        e.eventHandlers.AddHandler(this);
    }

    /// <summary>
    /// Recoil: in scope view camPitch drops by 1 degree; otherwise WP_Enfield drops it by 2.5.
    /// Lowering pitch tilts the view upward in both camera modes.
    /// </summary>
    internal void OnShoot(Character character, Ray r, Weapon curWeapon)
    {
        if (curWeapon == null) return;

        if(inp.bAimScope)
        {
            camPitch = camPitch - 1f;
        }
        else if(curWeapon.itemType == ItemType.WP_Enfield)
        {
            camPitch = camPitch - 2.5f;
        }
    }

    // ======================= EXTRAS EVENT HANDLERS ====================
    internal void refreshQueenHealth()
    {
        if (ch != null)
            ch.refreshSpecialConditionsText();
    }

    /// <summary>
    /// Label used in summon notices: one for two project types, one for the enum's default value
    /// and another for all the rest.
    /// </summary>
    public static string getQueenName()
    {
        if (CurrentProjectType.type == ProjectType.TABSBattleRoyale || CurrentProjectType.type == ProjectType.BlockyBattleRoyale)
            return "Support";

        string queenName;
        if (CurrentProjectType.type == default(ProjectType))
            queenName = "Girlfriend";
        else
            queenName = "Queen";
        return queenName;
    }

    /// <summary>
    /// Tests each purchase id in turn; a match grants its items and shows a notice. Online
    /// purchases are refused outright, an id that matches nothing still returns Allow, and offline
    /// only summon_queen can refuse.
    /// </summary>
    public BuyableExtrasBuyResult OnExtraBought(BuyableExtras e)
    {
        if (NetGame.state != NetGameState.Offline) return BuyableExtrasBuyResult.Disallow; 

        if (e.id.CompareTo("give_machinegun") == 0)
        {
            System_Inventory.singleton.addItem(ItemType.WP_HeavyMachineGun, 100, false);
            System_Inventory.singleton.addItem(ItemType.Ammo_9mm, 300, false);
            System_UINotification.SafeShow("You have received heavy machinegun and lot's of ammo!");
        }

        if (e.id.CompareTo("give_bazooka") == 0)
        {
            System_Inventory.singleton.addItem(ItemType.WP_Bazooka, 1, false);
            System_Inventory.singleton.addItem(ItemType.Ammo_Rocket, 50, false);
            System_UINotification.SafeShow("You have received the bazooka!");
        }

        if (e.id.CompareTo("give_akm") == 0)
        {
            System_Inventory.singleton.addItem(ItemType.WP_Ak47, 30, false);
            System_Inventory.singleton.addItem(ItemType.Ammo_9mm, 300, false);
            System_UINotification.SafeShow("You have received the AKM!");
        }

        if (e.id.CompareTo("give_enfield") == 0)
        {
            System_Inventory.singleton.addItem(ItemType.WP_Enfield, 8, false);
            System_Inventory.singleton.addItem(ItemType.Ammo_9mm, 300, false);
            System_UINotification.SafeShow("You have received the Rifle!");
        }

        if (e.id.CompareTo("give_gkm") == 0)
        {
            System_Inventory.singleton.addItem(ItemType.WP_G36, 30, false);
            System_Inventory.singleton.addItem(ItemType.Ammo_9mm, 300, false);
            System_UINotification.SafeShow("You have received the GKM!");
        }
        if (e.id.CompareTo("give_hammer") == 0)
        {
            System_Inventory.singleton.addItem(ItemType.Hammer, 1, false);
            System_UINotification.SafeShow("You have received the Hammer!");
        }
        if (e.id.CompareTo("give_wrench") == 0)
        {
            System_Inventory.singleton.addItem(ItemType.WP_Wrench, 1, false);
            System_UINotification.SafeShow("You have received the Wrench!");
        }
        if (e.id.CompareTo("give_wood") == 0)
        {
            System_Inventory.singleton.addItem(ItemType.Plank, 100, false);
            System_UINotification.SafeShow("You have received 100 Planks!");
        }
        if (e.id.CompareTo("give_scrap") == 0)
        {
            System_Inventory.singleton.addItem(ItemType.Scrap, 100, false);
            System_UINotification.SafeShow("You have received 100 Scrap!");
        }
        if (e.id.CompareTo("give_flamer") == 0)
        {
            System_Inventory.singleton.addItem(ItemType.WP_Flamer, 100, false);
            System_Inventory.singleton.addItem(ItemType.Ammo_Flamer, 1000, false);
            System_UINotification.SafeShow("You have received the flamethrower!");
        }
        if (e.id.CompareTo("give_shotgun") == 0)
        {
            System_Inventory.singleton.addItem(ItemType.WP_Shotgun, 8, false);
            System_Inventory.singleton.addItem(ItemType.Ammo_Shotgun, 100, false);
            System_UINotification.SafeShow("You have received the shotgun!");
        }
        if (e.id.CompareTo("give_sniper") == 0)
        {
            System_Inventory.singleton.addItem(ItemType.WP_Sniper, 1, false);
            System_Inventory.singleton.addItem(ItemType.Ammo_9mm, 100, false);
            System_UINotification.SafeShow("You have received the sniper rifle!");
        }

        if (e.id.CompareTo("give_Helmet_Spartan") == 0)
        {
         
            System_Inventory.singleton.addItem(ItemType.Helmet_Spartan, 1, false);
            System_UINotification.SafeShow("You have received the Spartan Helmet!");
        }
        if (e.id.CompareTo("give_Helmet_Barbute") == 0)
        {

            System_Inventory.singleton.addItem(ItemType.Helmet_Barbute, 1, false);
            System_UINotification.SafeShow("You have received the Barbute Helmet!");
        }
        if (e.id.CompareTo("give_Helmet_M88") == 0)
        {

            System_Inventory.singleton.addItem(ItemType.Helmet_M88, 1, false);
            System_UINotification.SafeShow("You have received the Assault Helmet!");
        }

        if (e.id.CompareTo("give_Helmet_Bust") == 0)
        {

            System_Inventory.singleton.addItem(ItemType.Helmet_Bust, 1, false);
            System_UINotification.SafeShow("You have received the Bust Helmet!");
        }

        if (e.id.CompareTo("give_Helmet_RX7GP") == 0)
        {

            System_Inventory.singleton.addItem(ItemType.Helmet_rx7gp, 1, false);
            System_UINotification.SafeShow("You have received the Biker Helmet!");
        }

        if (e.id.CompareTo("give_Helmet_Stanhelm") == 0)
        {

            System_Inventory.singleton.addItem(ItemType.Helmet_Stanhelm, 1, false);
            System_UINotification.SafeShow("You have received the War Helmet!");
        }

        if (e.id.CompareTo("give_pistol") == 0)
        {
            System_Inventory.singleton.addItem(ItemType.WP_Makarov, 8, false);
            System_Inventory.singleton.addItem(ItemType.Ammo_9mm, 300, false);
            System_UINotification.SafeShow("You have received the Pistol!");
        }

        if (e.id.CompareTo("give_revolver") == 0)
        {
            System_Inventory.singleton.addItem(ItemType.WP_Revolver, 8, false);
            System_Inventory.singleton.addItem(ItemType.Ammo_9mm, 300, false);
            System_UINotification.SafeShow("You have received the Revolver!");
        }


        if (e.id.CompareTo("give_medkits") == 0)
        {
            System_Inventory.singleton.addItem(ItemType.FirstAidKit, 5, false);
            System_Inventory.singleton.addItem(ItemType.Bandage, 5, false);
            System_UINotification.SafeShow("You have received 5 first aid kits!");
        }
        if (e.id.CompareTo("get_wood") == 0)
        {
            int give_amt = 10;
            System_Inventory.singleton.addItem(ItemType.Plank, give_amt, false);
            System_UINotification.SafeShow("You have received " + give_amt + " wood!");
        }

        if (e.id.CompareTo("heal_player") == 0)
        {
            ch.addHealth(100);
            System_UINotification.SafeShow("You have healed yourself!");
        }

        // A true result from repairLastUsedVehicle is reported as failure.
        if (e.id.CompareTo("repair_tank") == 0)
        {
            if (repairLastUsedVehicle())
                System_UINotification.SafeShow("Something went wrong!");
            else
                System_UINotification.SafeShow("You have repaired the tank!");
        }

        // Allies spawn 0.5–2 units ahead and 2 up, on getSpawnFriendTeam's team, with no weapon, a
        // bazooka or a flamer depending on the id.
        if (e.id.CompareTo("spawn_friend") == 0)
        {
            AITeam friendlyTeam = getSpawnFriendTeam();
            Vector3 p = transform.position + transform.forward * UnityEngine.Random.Range(0.5f, 2.0f) + transform.up * 2f;
            System_AI.aiMgr.spawnAI(p, friendlyTeam, ItemType.None, CharacterType.Knubles, false);
            System_UINotification.SafeShow("You have spawned new friend!");
        }

        if (e.id.CompareTo("spawn_friend_bazooka") == 0)
        {
            AITeam friendlyTeam = getSpawnFriendTeam();
            Vector3 p = transform.position + transform.forward * UnityEngine.Random.Range(0.5f, 2.0f) + transform.up * 2f;
            System_AI.aiMgr.spawnAI(p, friendlyTeam, ItemType.WP_Bazooka, CharacterType.Knubles, false);
            System_UINotification.SafeShow("You have spawned new friend!");
        }
        if (e.id.CompareTo("spawn_friend_flamer") == 0)
        {
            AITeam friendlyTeam = getSpawnFriendTeam();
            Vector3 p = transform.position + transform.forward * UnityEngine.Random.Range(0.5f, 2.0f) + transform.up * 2f;
            System_AI.aiMgr.spawnAI(p, friendlyTeam, ItemType.WP_Flamer, CharacterType.Knubles, false);
            System_UINotification.SafeShow("You have spawned new friend!");
        }

        // The zombie spawns further out, 3.5–6 units ahead, on the zombie team.
        if (e.id.CompareTo("spawn_ebola_virus") == 0)
        {
            AITeam enemiesTeam = AITeam.Zombies;
            Vector3 p = transform.position + transform.forward * UnityEngine.Random.Range(3.5f, 6.0f) + transform.up * 2f;
            System_AI.aiMgr.spawnAI(p, enemiesTeam, ItemType.None, CharacterType.Knubles, false);
            System_UINotification.SafeShow("You have spawned the Zombie!");
        }

        if (e.id.CompareTo("test_ai_para") == 0)
        {
            AITeam enemiesTeam = AITeam.Reds;
            Vector3 p = ParachutingSpawnZone.getRandomSpawnInAnyZone();
            System_AI.aiMgr.spawnAI(p, enemiesTeam, ItemType.WP_Bazooka, CharacterType.Knubles, true);
        }

        // Only one follower is allowed. The support character spawns 0.75 ahead with a heavy
        // machine gun, gets 3000 health in two modes or 1000 otherwise, follows the player and
        // aims with an accuracy multiplier of 8.
        if (e.id.CompareTo("summon_queen") == 0)
        {
            string queenName = getQueenName();
            if (ch.followers.Count != 0)
            {
                System_UINotification.SafeShow("You can't have two " + queenName + "s at once.");
                return BuyableExtrasBuyResult.Disallow;
            }

            Vector3 p = transform.position + transform.forward * 0.75f + transform.up * 2f;
            CharacterAI newAI = System_AI.aiMgr.spawnAI(p, ch.team, ItemType.WP_HeavyMachineGun, CharacterType.Queen, false);
            if (newAI != null)
            {
                int hp;
                if (GameMode_Base.aiGameMode == AIGameMode.TankAttack || GameMode_Base.aiGameMode == AIGameMode.DefendBeach)
                    hp = 3000;
                else
                    hp = 1000;
                newAI.ch.setupHealth(hp);
                if (CurrentProjectType.type == ProjectType.UgandanKnucklesBattleRoyale)
                    newAI.transform.localScale = Vector3.one * 2f;
                newAI.setLeader(ch);
                newAI.accuracyMultiplier = 8f;
            }
            System_Main.IncreaseStat(StatCode.QueensSummoned, 1);
            System_UINotification.SafeShow("You have spawned the " + queenName + "!");
        }

        // Timed modes last 60 seconds, matching the one-minute notices. Invisibility also switches
        // transparency on.
        if (e.id.CompareTo("enable_flying_mode") == 0)
        {
            ch.enableFlyingMode(60f);
            System_UINotification.SafeShow("Now you can fly for 1 minutes!");
        }

        if (e.id.CompareTo("enable_invisible_mode") == 0)
        {
            ch.enableInvisibleMode(60f);
            ch.SetTransparencyMode(true);
            System_UINotification.SafeShow("Now you are magically invisible! No one can see you for 1 minute.");
        }

        if (e.id.CompareTo("enable_speed_mode") == 0)
        {
            ch.enableSuperSpeedMode(60f);
            System_UINotification.SafeShow("Now you are as fast as lighting for 1 minute!");
        }

        if (e.id.CompareTo("enable_jump_mode") == 0)
        {
            ch.enableSuperJumpMode(60f);
            System_UINotification.SafeShow("Now you can jump high for 1 minute!");
        }
        return BuyableExtrasBuyResult.Allow;
    }

    /// <summary>
    /// Both overloads return false until System_Inventory exists.
    /// </summary>
    internal bool canBuy(Buildable placingBuildable)
    {
        if (System_Inventory.singleton == null) return false;
        return System_Inventory.singleton.canBuy(placingBuildable);
    }

    internal bool canBuy(Constructable placingBuildable)
    {
        if (System_Inventory.singleton == null) return false;
        return System_Inventory.singleton.canBuy(placingBuildable);
    }

    public void revokeDeath()
    {
    }

    /// <summary>
    /// A zombie player's allies join the survivors; otherwise they share the player's team.
    /// </summary>
    private AITeam getSpawnFriendTeam()
    {
        AITeam team;
        if (this.ch.team == AITeam.Zombies)
        {
            team = AITeam.Survivors;
        }
        else
        {
            team = this.ch.team;
        }
        return team;
    }

    /// <summary>
    /// Building mode means holding the Hammer item. Constructing mode, below, means holding the
    /// wrench.
    /// </summary>
    internal bool isBuildingModeActive()
    {
        if (ch.curWeapon == null) return false;
        if (ch.curWeapon.itemType == ItemType.Hammer) return true;
        return false;
    }

    internal bool isConstructingModeActive()
    {
        if (ch.curWeapon == null) return false;
        if (ch.curWeapon.itemType == ItemType.WP_Wrench) return true;
        return false;
    }

    /// <summary>
    /// Any change, whatever its key, re-reads all five values.
    /// </summary>
    public void OnUpgradeValueChanged(string upgradeKey, float oldValue, float newValue)
    {
        cacheUpgradeValues();
    }

    /// <summary>
    /// Adds CharacterPushing to the player only if it is missing, so later calls do nothing.
    /// </summary>
    internal static void makeSureThatPlayerCanPush()
    {
        if (Singleton != null)
        {
            CharacterPushing pushing = Singleton.GetComponent<CharacterPushing>();
            if (pushing == null)
            {
                Singleton.gameObject.AddComponent<CharacterPushing>();
            }
        }
    }
}
