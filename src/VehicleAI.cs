using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drives an AI tank: a bot of its team sits inside as the crew, the turret turns to the nearest
/// enemy and fires when it points at it, and the tank drives by forcedBeh. Explosions damage the
/// tank through it.
/// </summary>
public class VehicleAI : MonoBehaviour
{
    public static List<VehicleAI> vehicleAIs = new List<VehicleAI>();

    public AITeam team;
    public TankBehaviour forcedBeh;

    Vehicle veh;
    VehiclePhysics phy;
    Character crew;

    void Awake()
    {
        vehicleAIs.Add(this);
        veh = GetComponent<Vehicle>();
        phy = GetComponent<VehiclePhysics>();
    }

    void OnDestroy()
    {
        vehicleAIs.Remove(this);
    }

    void Start()
    {
        if (System_AI.aiMgr == null)
            return;
        CharacterAI ai = System_AI.aiMgr.spawnAI(transform.position, team);
        if (ai == null)
            return;
        // Set before the bot's own Start, which then skips its on-foot setup.
        ai.myVeh = this;
        crew = ai.ch;
        crew.myAIVeh = this;
        crew.warpToVehicle(veh, 0);
    }

    public bool isAlive()
    {
        return veh.isAlive();
    }

    Character findEnemy()
    {
        Character best = null;
        float bestDist = 100f;
        for (int i = 0; i < Character.chars.Count; i++)
        {
            Character ch = Character.chars[i];
            if (ch == crew || !ch.isAlive())
                continue;
            if (team != AITeam.None && ch.team == team)
                continue;
            float d = Vector3.Distance(ch.transform.position, transform.position);
            if (d < bestDist)
            {
                bestDist = d;
                best = ch;
            }
        }
        return best;
    }

    void Update()
    {
        if (System_Main.gameSpeed < 0.01f || !isAlive())
            return;

        phy.controlVertical = forcedBeh == TankBehaviour.TankForceForwarDRive ? 1f : 0f;
        phy.controlHorizontal = 0f;

        Character enemy = findEnemy();
        if (enemy == null)
            return;

        Vector3 toEnemy = enemy.transform.position - transform.position;
        veh.targetTurretRot = Mathf.Atan2(toEnemy.x, toEnemy.z) * Mathf.Rad2Deg;

        // The default tank turns toward the enemy and closes in to 30 m.
        if (forcedBeh == TankBehaviour.DefaultTankBeh)
        {
            phy.controlHorizontal = Mathf.Clamp(Mathf.DeltaAngle(transform.eulerAngles.y, veh.targetTurretRot) / 45f, -1f, 1f);
            if (toEnemy.magnitude > 30f)
                phy.controlVertical = 1f;
        }

        if (veh.gun != null && veh.tag_muzzle != null)
            veh.moveGunPitchTowards(enemy.getEyes());

        if (Mathf.Abs(Mathf.DeltaAngle(0f, veh.lastTurrentDelta)) < 5f)
            veh.onAttackHeld();
    }

    /// <summary>
    /// Damage from outside the team; true when it destroyed the tank.
    /// </summary>
    public bool applyDamage_offline(Character attacker, float dmg, ItemType atkWpn)
    {
        if (attacker != null && team != AITeam.None && attacker.team == team)
            return false;
        bool wasAlive = isAlive();
        veh.applyDamage_offline(attacker, dmg, atkWpn);
        return wasAlive && !isAlive();
    }

    /// <summary>
    /// The destroyer gets the kill and the crew dies with the tank.
    /// </summary>
    public void onVehicleDeath(Character attacker, float dmg, ItemType atkWpn)
    {
        if (attacker != null && attacker != crew)
            attacker.addKill();
        if (crew == null)
            return;
        crew.health = 0;
        System_Characters.Trigger_OnPlayerDeath(crew.getNickName(), attacker != null ? attacker.getNickName() : "Zone", atkWpn);
        GameMode_Base.Singleton.refreshPlayerCounts();
    }
}
