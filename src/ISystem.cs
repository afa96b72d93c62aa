/// <summary>
/// Base of the game's systems. Core creates each system once, calls Load, then OnReady once the
/// scenes it asked for have loaded, OnUpdate every frame, and Unload when the systems go.
/// Subclasses hide __group and __isSupportingSceneChanging with their own values.
/// </summary>
public class ISystem
{
	public static SystemGroup __group = SystemGroup.Default;
	public static bool __isSupportingSceneChanging = false;

	public virtual void Load()
	{
	}

	public virtual void OnReady()
	{
	}

	public virtual void OnUpdate()
	{
	}

	public virtual void Unload()
	{
	}
}
