/// <summary>
/// Levels of an AFK setting, from None to OneMinute.
/// </summary>
public enum AFKLevel
{
	None,
	OneMinute
}
