/// <summary>
/// M2C message codes, with an error code at zero first.
/// </summary>
internal enum M2C
{
	M2C_Error,
	M2C_ServersList,
	M2C_WaiterNone,
	M2C_WaiterGoToServer
}
