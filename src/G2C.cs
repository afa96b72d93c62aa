/// <summary>
/// G2C message codes, with an error code at zero and two game-state codes.
/// </summary>
internal enum G2C
{
	G2C_Error,
	G2C_Connected,
	G2C_Disconnect,
	G2C_GameState,
	G2C_GameState_ZLIB
}
