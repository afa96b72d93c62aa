/// <summary>
/// C2M message codes: an error code at zero, then three server-list protocol codes.
/// </summary>
internal enum C2M
{
	C2M_Error,
	C2M_GetServersList_Protocol1,
	C2M_RegisterWaiter,
	C2M_GetServersList_Protocol2,
	C2M_GetServersList_Protocol3
}
