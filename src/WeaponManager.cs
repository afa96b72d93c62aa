/*
 * Central catalogue of weapon prefabs and shared effect prefabs, reached through the static
 * Singleton. A weapon's id is its index in the weapons array. Most lookups map an ItemType to the
 * first matching index (-1 when absent) and from there to a definition, clip size, ammo type, name
 * or a new inactive instance. The random pickers follow the singleplayer bazooka and flamer
 * preferences, where 1 means allowed and 2 means only that weapon. It also spawns impact and
 * pooled explosion effects, applies distance-scaled explosion damage and ragdoll force, launches
 * pooled rockets and finds turret prefabs by item type.
 */
using UnityEngine;


public class WeaponManager : MonoBehaviour
{
    public static WeaponManager Singleton;
    public Weapon[] weapons;
    public GameObject pfb_shell;
    public GameObject pfb_explosion;
    public GameObject pfb_BImpact_SoftBody;
    public GameObject pfb_BImpact_SoftBody_noDecal;
    public GameObject pfb_muzzleFlash1;
    public GameObject pfb_fire1;
    public GameObject pfb_rocket_full;
    public ParticleStream stream_blood;
    public GameObject shellsParent;
    public MyShellPooler shellsPooler;
    public Turret[] turrets;

    // Use this for initialization
    void Awake()
    {
        // Set in Awake as well as Start because Unity runs every Awake before any Start, so other
        // components' Start methods already find the instance.
        Singleton = this;
    }

    void Start()
    {
        // Created at runtime, replacing any object assigned in the Inspector.
        shellsParent = new GameObject("shellsParent");
        Singleton = this;
        // Ids are array positions, so reordering weapons changes every weaponId.
        for (int i = 0; i < weapons.Length; i++)
        {
            weapons[i].GetComponent<Weapon>().weaponId = i;
        }

        // Warms SimplePool with 20 instances each of the explosion and rocket prefabs that
        // doFX_Explosion and doRocketAttack spawn.
        SimplePool.Preload(pfb_explosion, 20);
        SimplePool.Preload(pfb_rocket_full, 20);
    }

    public Weapon getWeaponByIndexSafe(int index)
    {
        if (index < 0)
        {
            return null;
        }
        if (index >= weapons.Length)
        {
            return null;
        }

        return weapons[index];
    }

    /// <summary>
    /// True only for setting 1. In bazooka-only mode (2) this is false, but the random pickers test
    /// the only-mode first.
    /// </summary>
    public bool isBazookaEnabled()
    {
        if (Scene_Play.prefs_singleplayer_gamemode_allow_bazookas != 1)
        {
            return false;
        }

        return true;
    }

    public bool isOnlyBazookaGame()
    {
        if (Scene_Play.prefs_singleplayer_gamemode_allow_bazookas != 2)
        {
            return false;
        }

        return true;
    }

    public bool isFlamerEnabled()
    {
        if (Scene_Play.prefs_singleplayer_gamemode_allow_flamers != 1)
        {
            return false;
        }

        return true;
    }

    public bool isOnlyFlamerGame()
    {
        if (Scene_Play.prefs_singleplayer_gamemode_allow_flamers != 2)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Linear scan that returns the first weapon with this item type, or -1. Every entry must be
    /// non-null.
    /// </summary>
    public int getIndexForitemType(ItemType itemType)
    {
        for (int i = 0; i < weapons.Length; i++)
        {
            Weapon w = weapons[i];
            if (w.itemType == itemType)
            {
                return i;
            }
        }

        return -1;
    }

    public Weapon instanceWeaponForitemType(ItemType itemType)
    {
        int ind = getIndexForitemType(itemType);
        if (ind == -1)
        {
            return null;
        }
        return instanceWeaponForId(ind);
    }

    internal static ItemType getFirstItemOfClass(WeaponClass wc)
    {
        for (int i = 0; i < Singleton.weapons.Length; i++)
        {
            Weapon w = Singleton.weapons[i];
            if (w.weaponClass == wc)
            {
                return w.itemType;
            }
        }
        return ItemType.None;
    }

    /// <summary>
    /// RandomWeaponClass delegates to the general picker. Otherwise it makes weapons.Length
    /// independent random draws, so repeats and misses are possible. For the Bazooka class the
    /// bazooka item is accepted whatever its weaponClass. If no draw matches, it falls back to the
    /// first weapon of the class, or None.
    /// </summary>
    internal static ItemType getRandomItemOfClass(WeaponClass wc)
    {
        if (wc == WeaponClass.RandomWeaponClass)
        {
            return Singleton.getRandomWeaponItemType();
        }

        

        for (int i = 0; i < Singleton.weapons.Length; i++)
        {
            int randomIndex = Random.RandomRange(0, Singleton.weapons.Length);
            randomIndex = randomIndex % Singleton.weapons.Length;
            Weapon w = Singleton.weapons[randomIndex];
            if(wc==WeaponClass.Bazooka)
            {
                if (w.itemType == ItemType.WP_Bazooka)
                {
                    return w.itemType;
                }
            }

            if (w.weaponClass != wc)
            {
                continue;
            }

            return w.itemType;
        }
        return getFirstItemOfClass(wc);
    }

    /// <summary>
    /// The only-modes return the bazooka or flamer index, which is -1 if that weapon is absent.
    /// Otherwise the index is incremented before the first check, so a random start of 4 among 5
    /// weapons checks 0, 1, 2, 3 and then 4. Hammer, wrench, and rocket or flamer weapons whose
    /// mode is off are skipped. When every weapon is rejected it returns 0.
    /// </summary>
    public int getRandomWeaponId()
    {
        if (isOnlyBazookaGame())
        {
            return getIndexForitemType(ItemType.WP_Bazooka);
        }

        if (isOnlyFlamerGame())
        {
            return getIndexForitemType(ItemType.WP_Flamer);
        }
        int index = Random.RandomRange(0, weapons.Length);
        for (int i = 0; i < weapons.Length; i++)
        {
            index++;
            index %= weapons.Length;
            Weapon w = weapons[index];
            if (w.itemType == ItemType.Hammer)
            {
                continue;
            }
            if (w.itemType == ItemType.WP_Wrench)
            {
                continue;
            }
            if (w.ammoType==ItemType.Ammo_Rocket)
            {
                if(isBazookaEnabled()==false)
                {
                    continue;
                }
            }
            if (w.ammoType == ItemType.Ammo_Flamer)
            {
                if (isFlamerEnabled() == false)
                {
                    continue;
                }
            }
            return index;
        }
        return 0;
    }

    /// <summary>
    /// Maps the -1 an only-mode can return to None.
    /// </summary>
    public ItemType getRandomWeaponItemType()
    {
        int index = getRandomWeaponId();
        if (index < 0)
        {
            return ItemType.None;
        }

        return weapons[index].itemType;
    }

    /// <summary>
    /// Same filters as getRandomWeaponId, except whole Grenade and Melee classes are skipped and
    /// the random start itself is checked first. Example: with 4 weapons and a start of 2, it
    /// checks 2, 3, 0 and then 1. It returns 0 when nothing qualifies.
    /// </summary>
    public int getRandomGunId()
    {
        if (isOnlyBazookaGame())
        {
            return getIndexForitemType(ItemType.WP_Bazooka);
        }

        if (isOnlyFlamerGame())
        {
            return getIndexForitemType(ItemType.WP_Flamer);
        }
        int firstIndex = Random.RandomRange(0, weapons.Length);
        for (int i = 0; i < weapons.Length; i++)
        {
            int randomIndex = (firstIndex + i) % weapons.Length;
            if (weapons[randomIndex].weaponClass == WeaponClass.Grenade)
            {
                continue;
            }
            if (weapons[randomIndex].weaponClass == WeaponClass.Melee)
            {
                continue;
            }

            if (weapons[randomIndex].ammoType == ItemType.Ammo_Rocket)
            {
                if (isBazookaEnabled() == false)
                {
                    continue;
                }
            }
            if (weapons[randomIndex].ammoType == ItemType.Ammo_Flamer)
            {
                if (isFlamerEnabled() == false)
                {
                    continue;
                }
            }
            return randomIndex;
        }
        return 0;
    }

    /// <summary>
    /// Returns a new clone that has already been deactivated, so it stays hidden until the caller
    /// activates it. Out-of-range ids give null.
    /// </summary>
    public Weapon instanceWeaponForId(int id)
    {
        if (id < 0)
        {
            return null;
        }
        if (id >= weapons.Length)
        {
            return null;
        }

        GameObject source = weapons[id].gameObject;
        GameObject spawned = GameObject.Instantiate(source) as GameObject;
        spawned.active = false;
        return spawned.GetComponent<Weapon>();
    }

    public Weapon getWeaponDefForId(int id)
    {
        if (id < 0)
        {
            return null;
        }
        if (id >= weapons.Length)
        {
            return null;
        }

        return weapons[id];
    }
    public Weapon getWeaponDefForItemType(ItemType t)
    {
        int ind = getIndexForitemType(t);
        return getWeaponDefForId(ind);
    }

    public int getMaxClipSizeForItemType(ItemType t)
    {
        int ind = getIndexForitemType(t);
        if (ind == -1)
        {
            return 0;
        }
        return weapons[ind].maxClip;
    }

    public ItemType getAmmoTypeForItemType(ItemType t)
    {
        int ind = getIndexForitemType(t);
        if (ind == -1)
        {
            return ItemType.None;
        }

        return weapons[ind].ammoType;
    }

    /// <summary>
    /// Picks the decal or no-decal prefab, and silently shows nothing when the chosen prefab is
    /// unassigned. Each call instantiates a new object facing along the normal n.
    /// </summary>
    public void doFX_BulletHit(Vector3 p, Vector3 n, bool bLeaveDecal)
    {
        GameObject impact;
        if (bLeaveDecal == false)
        {
            if (pfb_BImpact_SoftBody_noDecal == null)
            {
                return;
            }
            impact = GameObject.Instantiate<GameObject>(pfb_BImpact_SoftBody_noDecal);
        }
        else
        {
            if (pfb_BImpact_SoftBody == null)
            {
                return;
            }
            impact = GameObject.Instantiate<GameObject>(pfb_BImpact_SoftBody);
        }
        impact.transform.position = p;
        impact.transform.forward = n;
    }

    /// <summary>
    /// Explosions reach 12 units, with linear falloff. Vehicles take damage locally whatever the
    /// network state. Characters take local damage with kill credit when offline; online, the hit
    /// goes through NetGame instead. Force is applied only to characters that are no longer alive.
    /// </summary>
    public void doExplosion_Interaction(Vector3 p, Character owner, bool bApplyDamage, bool bApplyForce)
    {
        float maxDist = 12f;

        for (int i = 0; i < VehicleAI.vehicleAIs.Count; i++)
        {
            VehicleAI v = VehicleAI.vehicleAIs[i];
            Vector3 dif = v.transform.position - p;
            float dist = dif.magnitude;
            if (dist > maxDist)
            {
                continue;
            }

            float t = dist / maxDist;
            t = Mathf.Clamp01(t);
            t = 1 - t;

            // Damage is 250 at the centre, falling linearly to 0 at 12 units. Example: at 3 units
            // t is 0.75, so the damage is (int)187.5, which is 187.
            int dmg = (int)(100 * t * 2.5f);

            if (bApplyDamage)
            {
                //local apply

                if (v.applyDamage_offline(owner, dmg, ItemType.WP_Bazooka) == true)
                {

                }
            }
        }


        for (int i = 0; i < Character.chars.Count; i++)
        {
            Character ch = Character.chars[i];
            Vector3 dif = ch.transform.position - p;
            float dist = dif.magnitude;
            if (dist > maxDist)
            {
                continue;
            }

            float t = dist / maxDist;
            t = Mathf.Clamp01(t);
            t = 1 - t;

            int dmg = (int)(100 * t * 2.5f);

            if (bApplyDamage)
            {
                if (NetGame.state == NetGameState.Offline)
                {
                    //local apply
                    if (ch.applyDamage_offline(owner, dmg, ItemType.WP_Bazooka, ch.transform.position) == true)
                    {
                        if (owner != null)
                        {
                            if (owner.myPC != null)
                            {
                                // The stat counts only when the owner has myPC, while addKill
                                // applies to any owner.
                                System_Main.IncreaseStat(StatCode.ExplodedEnemies, 1);
                            }
                            owner.addKill();
                        }
                    }
                }
                else
                {
                    if (NetGame.Singleton != null)
                    {
                        NetGame.Singleton.onRocketHitCharacter(this, owner, ch, dmg);
                    }
                }
            }
            if (bApplyForce)
            {
                if (ch.isAlive() == false)
                {
                    // The push is the horizontal direction away from the blast with y set to 6,
                    // then renormalized, so it points mostly upward. Its size is 1000 times t, for
                    // example 500 at 6 units. A character exactly above or below the blast is
                    // pushed straight up.
                    Vector3 forceDir = dif;
                    forceDir.y = 0;
                    forceDir.Normalize();
                    forceDir.y = 6;
                    forceDir.Normalize();
                    ch.applyRagdollForce(forceDir * t * 1000);
                }
            }
        }
    }

    /// <summary>
    /// dSquare is a squared distance. The method returns true when there is no main camera. Within
    /// that distance it returns false; beyond it, it returns true only if the point falls outside
    /// the 0..1 viewport or behind the camera.
    /// </summary>
    public static bool isCameraNotLookingAndIsFartherThan(Vector3 p, float dSquare)
    {
        Camera cam = Camera.main;
        if (cam == null)
        {
            return true;
        }
        Vector3 vCam = cam.transform.position - p;
        float sqrMagn = vCam.sqrMagnitude;
        if (sqrMagn < dSquare)
        {
            return false;
        }

        Vector3 vScreen = cam.WorldToViewportPoint(p);
        if (vScreen.x < 0)
        {
            return true;
        }

        if (vScreen.y < 0)
        {
            return true;
        }

        if (vScreen.x > 1)
        {
            return true;
        }

        if (vScreen.y > 1)
        {
            return true;
        }

        // A negative viewport z means the point is behind the camera.
        if (vScreen.z < 0)
        {
            return true;
        }


        return false;
    }

    public void doFX_Explosion(Vector3 p, Vector3 n)
    {
        if (pfb_explosion == null)
        {
            return;
        }

        // With 100 passed as the squared distance, explosions within 10 units always show, and
        // farther ones only when on screen.
        if (isCameraNotLookingAndIsFartherThan(p, 100f))
        {
            return;
        }

        GameObject explosion = SimplePool.Spawn(pfb_explosion, p, Quaternion.LookRotation(n));
        // Adds DePoolAfterTime if the pooled object lacks one, and resets its timeout to 2 on
        // every spawn.
        DePoolAfterTime de = explosion.GetComponent<DePoolAfterTime>();
        if (de == null)
        {
            de = explosion.AddComponent<DePoolAfterTime>();
        }
        if (de != null)
        {
            de.timeout = 2f;
        }
    }

    /// <summary>
    /// Out-of-range ids return diagnostic text instead of throwing.
    /// </summary>
    internal string getNameForId(int itemId)
    {
        if (itemId < 0)
        {
            return "negative index";
        }
        if (itemId >= weapons.Length)
        {
            return "index overflow";
        }

        Weapon w = weapons[itemId].GetComponent<Weapon>();
        return w.uiName;
    }

    internal bool isWeapon(ItemType itemType)
    {
        int itemIndex = getIndexForitemType(itemType);
        if (itemIndex == -1)
        {
            return false;
        }
        return true;
    }

    internal void doRocketAttack(Ray r, Character character, bool bImmediateExplode)
    {
        // Rockets come from the pool, so every runtime field is reset here.
        GameObject spawned = SimplePool.Spawn(pfb_rocket_full, r.origin, Quaternion.LookRotation(r.direction));
        Rocket rocket = spawned.GetComponent<Rocket>();
        rocket.bImmediateExplode = bImmediateExplode;
        rocket.speed = 40;
        spawned.transform.position = r.origin;
        spawned.transform.forward = r.direction;
        rocket.owner = character;
        rocket.myFX.active = true;
        rocket.elapsedTime = 0;
        rocket.dieTime = 0;
    }

    internal ItemType getItemTypeForWeaponIndex(int index)
    {
        if (index < 0)
        {
            return ItemType.None;
        }
        if (index >= weapons.Length)
        {
            return ItemType.None;
        }

        Weapon weapon = weapons[index];
        // Guards against empty entries in the weapons array.
        if (weapon == null)
        {
            return ItemType.None;
        }

        return weapon.itemType;
    }

    /// <summary>
    /// A turret prefab matches by the itemType of its own Weapon component. Null entries and
    /// prefabs without a Weapon component are skipped, and null is returned when the manager or the
    /// turrets array is missing.
    /// </summary>
    internal static Turret findTurretPrefab(ItemType it)
    {
        if (Singleton == null)
        {
            return null;
        }

        if (Singleton.turrets == null)
        {
            return null;
        }

        for (int i = 0; i < Singleton.turrets.Length; i++)
        {
            if (Singleton.turrets[i] == null)
            {
                continue;
            }
            Weapon w = Singleton.turrets[i].GetComponent<Weapon>();
            if (w == null)
            {
                continue;
            }
            if (w.itemType == it)
            {
                return Singleton.turrets[i];
            }
        }

        return null;
    }

    internal static bool isTurret(ItemType it)
    {
        Turret t = findTurretPrefab(it);
        if (t != null)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns a new clone of the matching turret prefab, or null when there is none.
    /// </summary>
    internal static Turret instantiateTurret(ItemType it)
    {
        Turret srcTurret = findTurretPrefab(it);
        if (srcTurret != null)
        {
            return Instantiate<Turret>(srcTurret);
        }

        return null;
    }
}
