/*
 * Row in the server list. UpdateInfo stores the given ServerInfo and fills the name, map, mode and
 * player columns, colouring all of them by whether the server is full. OnClick calls TryConnect,
 * which checks in order that the server has room, that the map is present in the build, and that a
 * password has been supplied where one is needed, before it calls beginConnecting. When a password
 * is missing, it opens the password dialog and passes this row to it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_ServerItem : MonoBehaviour
{
	[HideInInspector]
	public ServerInfo serverInfo;

	public Text title;
	public Text column_name;
	public Text column_mapName;
	public Text column_gamemode;
	public Text column_players;

	public Button joinBtn;

	public void UpdateInfo(ServerInfo info)
	{
		// OnClick use this
		serverInfo = info;

		string mapLabelName = System_Maps.getLabelNameForSceneName(info.map);
		// The map has no entry in the label table, so the raw scene name is shown.
		if (mapLabelName.Length == 0) { mapLabelName = info.map; }
		mapLabelName = Censorship.censorText(mapLabelName);

		column_name.text = info.name;
		column_mapName.text = mapLabelName;
		if (info.netGameType == MultiGameType.CUSTOM_GAME)
		{
			column_gamemode.text = info.customGameTypeString;
		}
		else
		{
			column_gamemode.text = GET_NICE_NETGAMETYPE(info.netGameType);
		}
		column_players.text = info.players + "/" + info.maxPlayers;


		Color bad = new Color(0.7411765f, 0.34901962f, 0.34901962f, 1);
		Color good = new Color(0.45490196f, 1f, 0.45490196f, 1);

		// This is the same test for a full server that TryConnect uses to refuse a connection.
		if (info.players >= info.maxPlayers)
		{
			column_name.color = bad;
			column_mapName.color = bad;
			column_gamemode.color = bad;
			column_players.color = bad;
		}
		else
		{
			column_name.color = good;
			column_mapName.color = good;
			column_gamemode.color = good;
			column_players.color = good;
		}
	}

	/// <summary>
	/// NOFIGHTING becomes "CHAT ONLY", the enum's default value becomes "CUSTOM", and any other
	/// value shows its enum name with underscores turned into spaces.
	/// </summary>
	public static string GET_NICE_NETGAMETYPE(MultiGameType gameType)
	{
		if (gameType == MultiGameType.NOFIGHTING) return "CHAT ONLY";
		if (gameType == default(MultiGameType)) return "CUSTOM";
		return gameType.ToString().Replace("_", " ");

	}

	public void TryConnect(string password = "")
	{
		if (serverInfo.maxPlayers <= serverInfo.players)
		{
			System_UINotification.SafeShow("Server is full. Try to choose another one!");
			return;
		}

		if (!System_Maps.isMapKnown(serverInfo.map))
		{
			System_UINotification.SafeShow("You don't have this map. Please update your game!");
			return;
		}

		// A non-empty password skips the dialog, so the dialog can call this method again with the
		// entered text.
		if (serverInfo.isPassword && password.Length == 0)
		{
			Dialog_Passwd.singleton.SetVisible(true, this);
			return;
		}

		serverInfo.beginConnecting(password);
	}

	// Enter game button
	public void OnClick()
	{
		// An empty password means any password-protected server opens the dialog first.
		TryConnect(string.Empty);
	}
}
