/*
 * Marker component that asks VehicleManager.Singleton to spawn the vehicle named wantedName at the
 * marker's own position and euler angles. Awake destroys the marker whenever NetGame.state is not
 * Offline, unless bAlsoForMultiplayer is set. Start optionally rolls against chanceToSpawn,
 * schedules spawnVehicle after 0.1 seconds, and removes the marker's renderer and collider.
 * spawnVehicle retries every 0.25 seconds until the manager exists, then optionally overrides
 * startHealth and adds a VehicleAI with the configured team and forced behaviour.
 */
using System;
using UnityEngine;

public class VehicleSpawner : MonoBehaviour
{
    public string wantedName = "Tank";

    public int networkedSpawnID;

    public bool hasChanceToSpawn;

    /// <summary>
    /// Spawn probability compared with a roll in [0,1]. A value of 1 always spawns, and 0.25 spawns
    /// about one start in four.
    /// </summary>
    public float chanceToSpawn = 1f;

    public bool hasCustomHealth;

    public int customHealth;

    public bool hasAI;
        
    public AITeam team;
    public TankBehaviour forcedBeh;

    public bool bAlsoForMultiplayer = false;

    private void Awake()
    {
		if (bAlsoForMultiplayer == false)
		{
			if (NetGame.state != NetGameState.Offline)
			{
				// Disabled before Destroy so Start does not run, because destruction only happens
				// at the end of the frame.
				base.enabled = false;
				UnityEngine.Object.Destroy(base.gameObject);
				return;
			}
		}
    }

    private void Start()
    {
        float roll;
        if (hasChanceToSpawn)
        {
            roll = UnityEngine.Random.RandomRange(0f, 1f);
            if (roll > chanceToSpawn)
            {
                UnityEngine.Object.Destroy(base.gameObject);
                return;
            }
        }
        // Invoke looks spawnVehicle up by name, so renaming it breaks both this call and the retry
        // below.
        base.Invoke("spawnVehicle", 0.1f);
        MeshRenderer markerRenderer = base.GetComponent<MeshRenderer>();
        if (markerRenderer != null)
        {
            markerRenderer.enabled = false;
            UnityEngine.Object.Destroy(markerRenderer);
        }
        Collider markerCollider = base.GetComponent<Collider>();
        if (markerCollider != null)
        {
            markerCollider.enabled = false;
            UnityEngine.Object.Destroy(markerCollider);
        }
    }

    public void spawnVehicle()
    {
        if (VehicleManager.Singleton != null)
        {
            GameObject vehicleObject = VehicleManager.Singleton.spawnVehicle(this.wantedName, base.transform.position, base.transform.eulerAngles);
            if (vehicleObject != null)
            {
                Vehicle vehicle = vehicleObject.GetComponent<Vehicle>();
                if (vehicle != null)
                {
                    if (this.hasCustomHealth)
                    {
                        vehicle.startHealth = this.customHealth;
                    }
                    if (this.hasAI)
                    {
                        VehicleAI vehicleAI = vehicle.gameObject.AddComponent<VehicleAI>();
                        vehicleAI.team = this.team;
                        vehicleAI.forcedBeh = this.forcedBeh;
                    }
                }
            }
            return;
        }
        base.Invoke("spawnVehicle", 0.25f);
    }
}
