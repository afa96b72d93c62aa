/*
 * Plays an offline match and checks behaviour the player sees: a refused build message, moving
 * items between the trading and inventory windows, dropping pills, the chat's wait between
 * messages, and the touch move pad when GAME_PLATFORM is Android. Each test starts a match, acts
 * through key presses, clicks or direct UI calls, advances frames, and then checks the notices,
 * the window rows, the inventory or the player's position. Each test ends by asserting no script
 * exceptions.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Messages in a match, the trading and inventory windows, the chat's rate limit and the touch
/// controls on a mobile platform, played from an offline match.
/// </summary>
public class MissingBehaviourTests : GameTest, IDisposable
{
	public new void Dispose()
	{
		// Clears the platform the Android test sets, before the base cleanup, so later tests do
		// not run as Android.
		Environment.SetEnvironmentVariable("GAME_PLATFORM", null);
		base.Dispose();
	}

	static string[] Notices()
	{
		// Gathers the left-hand text of every on-screen notice, so asserts can search the messages
		// shown.
		return UnityEngine.Object.FindObjectsOfType<UI_FastNotif>().Select(n => n.leftText.text).ToArray();
	}

	static UI_ItemBox[] Rows(Transform content)
	{
		return content.GetComponentsInChildren<UI_ItemBox>();
	}

	static void Click(UI_ItemBox row)
	{
		row.GetComponent<Button>().onClick.Invoke();
	}

	[Fact]
	public void ABuildRefusalInAMatchShowsInTheHud()
	{
		PlayerCharacter pc = StartMatch(AIGameMode.BaseBuilding, "BuildingFlat", 0);
		System_Inventory.singleton.addItem(ItemType.Hammer, 1, false);
		Frames(13);

		// No spot aimed at: the click is refused with a message.
		Click();
		// StartsWith is used because the message continues after this prefix.
		Assert.Contains(Notices(), n => n.StartsWith("YOU CAN'T BUILD "));
		AssertNoScriptExceptions();
	}

	[Fact]
	public void ItemsTakenFromTheTradingTestReachTheInventoryAndGoBack()
	{
		StartMatch();
		System_Inventory inv = System_Inventory.singleton;
		inv.deleteAllIventorySlots();
		UI_Trading ui = System_UIItems.singleton.ui_trade;
		Press(KeyCode.T);
		Assert.True(ui.isVisible);
		int stock = Rows(ui.contentTrader).Length;

		for (int i = 0; i < 3; i++)
			Click(Rows(ui.contentTrader)[0]);
		Assert.Equal(stock - 3, Rows(ui.contentTrader).Length);
		// The client list shows one row per inventory slot, and the three clicks gave three
		// different item types.
		Assert.Equal(inv.slots.Count, Rows(ui.contentClient).Length);
		Assert.Equal(3, inv.slots.Select(s => s.type).Distinct().Count());

		// Each click sends one row back to the trader, so the loop ends when the client list is
		// empty.
		while (Rows(ui.contentClient).Length > 0)
			Click(Rows(ui.contentClient)[0]);
		Assert.Empty(inv.slots);
		// Once everything is returned, the trader's stock is back to its starting count.
		Assert.Equal(stock, Rows(ui.contentTrader).Length);
		AssertNoScriptExceptions();
	}

	[Fact]
	public void PillsDroppedFromTheInventoryWindowInAMatchFromTheMenuLieOnTheGroundOnce()
	{
		LoadScene("MainMenu"); // the menu's systems end with it
		PlayerCharacter pc = StartMatch();
		System_Inventory.singleton.addItem(ItemType.Pills, 3, false);
		UI_Inventory ui = System_UIItems.singleton.ui_inventory;
		Press(KeyCode.I);
		UI_ItemBox row = Rows(ui.contentTransform).Single(r => r.itemType == ItemType.Pills);
		Assert.Equal(UI_ItemBoxType.Equipment, row.type);

		Click(row);
		Assert.Equal(0, System_Inventory.singleton.getItemCount(ItemType.Pills));
		Assert.Empty(Rows(ui.contentTransform));
		// Single fails if the drop made no player-dropped pickup or more than one.
		ItemPickup dropped = UnityEngine.Object.FindObjectsOfType<ItemPickup>().Single(p => p.bDroppedByPlayer);
		Assert.Equal(ItemType.Pills, dropped.itemType);
		Assert.Equal(3, dropped.count);
		// The whole stack of 3 lies in one pickup, within 2 units of the player.
		Assert.True(Vector3.Distance(pc.transform.position, dropped.transform.position) < 2f);
		AssertNoScriptExceptions();
	}

	[Fact]
	public void ASecondChatLineWithinTheDelayIsRefused()
	{
		StartMatch();
		UI_HUD hud = System_HUD.singleton.uiHud;
		hud.field.text = "one";
		hud.CHAT_SAY();
		Frames(1);
		hud.field.text = "two";
		hud.CHAT_SAY();
		// A refused message stays in the field.
		Assert.Equal("two", hud.field.text);
		Assert.Contains("PLEASE WAIT SOME TIME BETWEEN SENDING MESSAGES.", Notices());

		// The wait is turned into frames at 0.05 s each, plus one so it has surely passed; for
		// example, a 2 s delay gives 41 frames.
		Frames((int)(UI_HUD.DELAY_BETWEEN_SAY / 0.05f) + 1);
		hud.CHAT_SAY();
		// This send uses the "two" still in the field, and accepting it clears the field.
		Assert.Equal("", hud.field.text);
		AssertNoScriptExceptions();
	}

	[Fact]
	public void OnAndroidTheTouchMovePadMovesThePlayer()
	{
		Environment.SetEnvironmentVariable("GAME_PLATFORM", "Android");
		PlayerCharacter pc = StartMatch();
		Vector3 start = pc.transform.position;

		// The default control mode's move pad, pushed up to its edge and held, then let go.
		RaftJoystick pad = System_HUD.singleton.uiHud.joystickPadLeft.GetComponent<RaftJoystick>();
		// The finger lands 50 units above the pad's centre.
		PointerEventData finger = new PointerEventData(null) { position = pad.transform.position + Vector3.up * 50 };
		pad.OnPointerDown(finger);
		Frames(20);
		pad.OnPointerUp(finger);
		Frames(1);

		Vector3 moved = pc.transform.position - start;
		// Height is zeroed so any fall or drop does not count as movement.
		moved.y = 0;
		Assert.True(Vector3.Dot(moved, pc.transform.forward) > 1f, moved.ToString());
		AssertNoScriptExceptions();
	}
}
