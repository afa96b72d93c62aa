/// <summary>
/// Crafting system that the play scenes load; its window is System_UIItems.ui_crafting.
/// </summary>
public class System_Crafting : ISystem
{
	public static System_Crafting singleton;
	public static SystemGroup __group = SystemGroup.Game;

	public override void Load()
	{
		base.Load();
		singleton = this;
	}

	public override void Unload()
	{
		base.Unload();
		singleton = null;
	}
}
