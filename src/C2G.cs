/// <summary>
/// C2G message codes, with an error code at zero first.
/// </summary>
internal enum C2G
{
	C2G_Error,
	C2G_Connect,
	C2G_PlayerState,
	C2G_Disconnect
}
