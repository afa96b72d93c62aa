/// <summary>
/// Connection request result; Success is its only value.
/// </summary>
public enum MultiplayerConnectionRequestResult
{
	Success
}
