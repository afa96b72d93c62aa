/// <summary>
/// Request states: Pending, Ready or Error.
/// </summary>
internal enum RoomRequestState
{
	Pending,
	Ready,
	Error
}
