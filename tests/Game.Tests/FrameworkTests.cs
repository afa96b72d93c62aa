/*
 * Covers the core framework: a system loaded into a started scene finds the window another system
 * registered and runs on each frame. Systems are unloaded and the core is restarted across a scene
 * change. The gold balance is saved and cannot drop below zero. The class counts its own
 * fast-timer calls through OnFastTimer.
 */
using UnityEngine;
using Xunit;

public class FrameworkTests : GameTest, IFastTimerListener
{
	private int timerCalls;

	public void OnFastTimer(int id)
	{
		timerCalls++;
	}

	[Fact]
	public void SystemSeesItsSceneRegistrationInOnReadyAndUpdatesEachFrame()
	{
		Core.Start(new GameObject("Scene"));
		Core.LoadSystem(typeof(System_Upgrades));
		Core.LoadSystem(typeof(System_Main));
		Module_FastTimer timers = (Module_FastTimer)Core.LoadSystem(typeof(Module_FastTimer));
		timers.CreateTimer(this, 1, true, 0f);
		Frames(2);

		// System_Main.OnReady adds its rows to the window that registered in Additive_Upgrades.
		Assert.Equal(5, Find<UIUpgrades>().uiUpgradesList.Count);
		// The count is read after the first two frames, so the check below covers only the next
		// three.
		int calls = timerCalls;
		Frames(3);
		Assert.Equal(calls + 3, timerCalls);
		AssertNoScriptExceptions();
	}

	[Fact]
	public void SceneChangeKeepsSceneChangingSystemAndUnloadsTheOthers()
	{
		Core.Start(new GameObject("Scene"));
		ISystem multiplayer = Core.LoadSystem(typeof(System_Multiplayer));
		Core.LoadSystem(typeof(System_Gold));
		Frames(1);

		// What a play scene's OnDestroy and the next scene's Awake do.
		Core.UnloadAllSystems();
		Core.Stop();
		Core.Start(new GameObject("Next"));

		// The same instance comes back, so the multiplayer system outlived the restart.
		Assert.Same(multiplayer, Core.LoadSystem(typeof(System_Multiplayer)));
		Assert.Null(System_Gold.singleton);
	}

	[Fact]
	public void GoldBalanceIsSavedAndNeverGoesBelowZero()
	{
		System_Gold.GiveGold(20);
		Assert.True(System_Gold.TryTakeGold(15));
		// Taking 10 from a balance of 5 fails and leaves 5, which is read back from the key the
		// gold system saves it under.
		Assert.False(System_Gold.TryTakeGold(10));
		Assert.Equal(5, PlayerPrefs.GetInt("gametimestamp"));
	}
}
