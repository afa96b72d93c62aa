using UnityEngine;
using Xunit;

public class VehicleTests : GameTest
{
	static Vehicle SpawnJeep(bool ai)
	{
		VehicleSpawner spawner = new GameObject("VehicleSpawner").AddComponent<VehicleSpawner>();
		spawner.wantedName = "Jeep1";
		spawner.hasAI = ai;
		spawner.team = AITeam.Reds;
		spawner.forcedBeh = TankBehaviour.TankForceForwarDRive;
		Frames(5);
		Vehicle veh = Find<Vehicle>();
		veh.transform.position = PlayerCharacter.Singleton.transform.position + Vector3.right;
		return veh;
	}

	[Fact]
	public void PlayerEntersDrivesVehicleDestroyedUnderHimAndLeavesIt()
	{
		Character ch = StartMatch(AIGameMode.BaseBuilding, "FirstIsland", 8, 8).ch;
		Vehicle veh = SpawnJeep(false);
		VehiclePhysics phy = veh.GetComponent<VehiclePhysics>();

		Press(KeyCode.Tab);
		Assert.Same(veh, ch.currentVehicle);

		// W drives it forward, D then turns it right as it rolls.
		Vector2 drive = DriveAndTurn(veh, KeyCode.D);
		Assert.Equal(1f, phy.controlVertical);
		Assert.Equal(1f, phy.controlHorizontal);
		Assert.True(veh.wheels[0].collider.motorTorque > 0f);
		Assert.True(drive.x > 2f && drive.y > 10f, drive.ToString());

		// The zone hurts the seated player: the vehicle takes the hits.
		float health = ch.health;
		for (int i = 0; i < 20 && !veh.isDestroyed(); i++)
			ch.applyDamage_offline(null, 100f, ItemType.Zone, ch.transform.position);
		Assert.True(veh.isDestroyed());
		Assert.Equal(health, ch.health);

		Press(KeyCode.G);
		Assert.Null(ch.currentVehicle);
		Frames(2);
		Assert.Equal(0f, phy.controlVertical);
		Input.SetKey(KeyCode.W, false);
		Input.SetKey(KeyCode.D, false);

		veh.transform.position = ch.transform.position + Vector3.right;
		Press(KeyCode.Tab);
		Assert.Null(ch.currentVehicle);
		AssertNoScriptExceptions();
	}

	[Fact]
	public void AiVehicleDrivesByItsBehaviourIsRefusedToThePlayerAndDiesToHisExplosion()
	{
		Character ch = StartMatch(AIGameMode.BaseBuilding, "FirstIsland", 8, 8).ch;
		Vehicle veh = SpawnJeep(true);
		Frames(2);
		Character crew = veh.owner;
		Assert.Equal(AITeam.Reds, crew.team);
		Assert.Equal(1f, veh.GetComponent<VehiclePhysics>().controlVertical);

		Press(KeyCode.Tab);
		Assert.Null(ch.currentVehicle);
		Vector3 start = veh.transform.position;
		Frames(10);
		Assert.True(Vector3.Dot(veh.transform.position - start, veh.transform.forward) > 0.5f, veh.transform.position.ToString());

		// Far from the other bots, so only the vehicle is in the blast.
		veh.transform.position = new Vector3(1000f, 0f, 1000f);
		int kills = ch.kills;
		WeaponManager.Singleton.doExplosion_Interaction(veh.transform.position, ch, true, false);
		Assert.True(veh.isDestroyed());
		Assert.Equal(0f, crew.health);
		Assert.Equal(kills + 1, ch.kills);
		Frames(1);
		Assert.Empty(VehicleAI.vehicleAIs);
		AssertNoScriptExceptions();
	}
}
