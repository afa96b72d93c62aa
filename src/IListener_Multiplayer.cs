/// <summary>
/// Callbacks for a fetched server list and a connection request result.
/// </summary>
public interface IListener_Multiplayer
{
	void OnMultiplayerServerListFetched(ServerInfo[] list);

	void OnMultiplayerServerConnectionRequestResult(MultiplayerConnectionRequestResult result, ServerInfo server);
}
