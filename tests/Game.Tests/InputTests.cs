using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>
/// The player's controls in a match (jobs I1-I2): keys through System_InputController's binds, and
/// the touch controls and control modes through System_InputAction's custom inputs.
/// </summary>
public class InputTests : GameTest
{
	[Fact]
	public void I1_KeysMoveCrouchAndOpenWindowsThatBlockPlay()
	{
		PlayerCharacter player = StartMatch(AIGameMode.BaseBuilding, "FirstIsland", 8, 8);
		Vector3 start = player.transform.position;
		Input.SetKey(KeyCode.W, true);
		Frames(10);
		Input.SetKey(KeyCode.W, false);
		Frames(1);
		Assert.True(Vector3.Distance(start, player.transform.position) > 0.5f);

		Press(KeyCode.C);
		Assert.True(player.ch.bCrouch);

		Press(KeyCode.I);
		Assert.True(System_UIItems.singleton.ui_inventory.isVisible);
		Assert.Equal(CursorLockMode.None, Cursor.lockState);
		// The open window keeps the key from the character.
		Press(KeyCode.C);
		Assert.True(player.ch.bCrouch);
		AssertNoScriptExceptions();
	}

	[Fact]
	public void I2_TouchButtonsAndControlModes()
	{
		PlayerCharacter player = StartMatch(AIGameMode.BaseBuilding, "FirstIsland", 8, 8);
		System_Settings.singleton.SetControllingMode(2);
		UI_HUD hud = System_HUD.singleton.uiHud;
		Assert.True(hud.joystickArrowsLeft.activeSelf);
		Assert.False(hud.joystickPadLeft.activeSelf);

		SimplyTouchButton crouch = hud.transform.Find("ButtonToggleCrouch").GetComponent<SimplyTouchButton>();
		crouch.OnPointerDown(new PointerEventData(null));
		Frames(1);
		crouch.OnPointerUp(new PointerEventData(null));
		Frames(1);
		Assert.True(player.ch.bCrouch);
		AssertNoScriptExceptions();
	}

	[Fact]
	public void I3_AShootButtonHeldThroughDeathStopsFiringAfterRespawn()
	{
		PlayerCharacter player = StartMatch(AIGameMode.DefendBeach, "Frontline", 1, 1);
		TouchButton shoot = System_HUD.singleton.uiHud.transform.Find("ButtonShoot").GetComponent<TouchButton>();
		shoot.OnPointerDown(new PointerEventData(null));
		Frames(1);
		// Death hides the button as he spectates, so no pointer-up reaches it; respawn shows it.
		for (int i = 0; i < 2; i++)
			player.ch.applyDamage_offline(null, 200f, ItemType.Zone, player.transform.position);
		Frames(1);
		Assert.False(shoot.gameObject.activeInHierarchy);
		for (int i = 0; i < 400 && !player.ch.isAlive(); i++)
			Frames(1);
		Assert.True(shoot.gameObject.activeInHierarchy);
		Frames(2);
		Assert.False(player.inp.bAttack);
		AssertNoScriptExceptions();
	}
}
