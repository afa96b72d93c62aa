using System.Linq;
using UnityEngine;
using Xunit;

public class VehicleTests : GameTest
{
	// The tank map's vehicles from its spawners: the player's tank, or the Blues' AI tank, brought
	// beside the player.
	static Vehicle MapVehicle(bool ai)
	{
		Frames(5);
		Vehicle veh = Object.FindObjectsOfType<Vehicle>().Single(v => (v.GetComponent<VehicleAI>() != null) == ai);
		veh.transform.position = PlayerCharacter.Singleton.transform.position + Vector3.right;
		return veh;
	}

	[Fact]
	public void PlayerEntersDrivesVehicleDestroyedUnderHimAndLeavesIt()
	{
		Character ch = StartMatch(AIGameMode.TankAttack, "TankLand").ch;
		Vehicle veh = MapVehicle(false);
		VehiclePhysics phy = veh.GetComponent<VehiclePhysics>();

		Press(KeyCode.Tab);
		Assert.Same(veh, ch.currentVehicle);

		// W drives it forward, D then turns it right as it rolls.
		Vector2 drive = DriveAndTurn(veh, KeyCode.D);
		Assert.Equal(1f, phy.controlVertical);
		Assert.Equal(1f, phy.controlHorizontal);
		Assert.True(veh.wheels[0].collider.motorTorque > 0f);
		Assert.True(drive.x > 2f && drive.y > 10f, drive.ToString());

		// Bazooka hits on the seated player: the tank, which shrugs off the zone, takes them.
		float health = ch.health;
		ch.applyDamage_offline(null, 100f, ItemType.Zone, ch.transform.position);
		for (int i = 0; i < 50 && !veh.isDestroyed(); i++)
			ch.applyDamage_offline(null, 100f, ItemType.WP_Bazooka, ch.transform.position);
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
		Character ch = StartMatch(AIGameMode.TankAttack, "TankLand").ch;
		Vehicle veh = MapVehicle(true);
		Frames(2);
		Character crew = veh.owner;
		Assert.Equal(AITeam.Blues, crew.team);
		// The Blues' tank turns toward the player, who stands on its left.
		Assert.Equal(-1f, veh.GetComponent<VehiclePhysics>().controlHorizontal);

		Press(KeyCode.Tab);
		Assert.Null(ch.currentVehicle);
		// 40 m off, it closes in: it drives ahead and turns left toward the player as it rolls.
		veh.transform.position = ch.transform.position + Vector3.right * 40f;
		Vector3 start = veh.transform.position;
		Frames(10);
		Assert.True(Vector3.Dot(veh.transform.position - start, Vector3.forward) > 0.5f, veh.transform.position.ToString());
		Assert.InRange(veh.transform.eulerAngles.y, 180f, 359f);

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
