/*
 * Value record for one game server, filled from the master's list or built for quick play.
 * beginConnecting shows the connecting window and passes a copy of the struct to
 * System_Multiplayer.
 */
using UnityEngine;


public struct ServerInfo
{
	public int id; // for app

	public string name;
	public string map;

	public int players;
	public int maxPlayers;
	public int time;

	public bool isPassword;
	public int port;

	public MultiGameType netGameType;
	internal string customGameTypeString;

	public void beginConnecting(string passwd = "")
	{
		System_MainMenu.singleton.ui_mainMenu.ShowMultiplayerConnectingWindow();
		System_Multiplayer.RequestConnectToServer(this);
	}

}
