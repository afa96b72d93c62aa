/*
 * Static multiplayer front end, ticked each frame by OnUpdate, which also updates NetGame.
 * OnUpdate polls up to two master server TCP requests: a server list fetch and a quick play wait.
 * A start call returns early while the same kind is already pending. A request is dropped on
 * Error. On Ready the list is broadcast to IListener_Multiplayer handlers, and an assigned server
 * is connected through NetGame. Both requests send a 7-byte header (command byte, length,
 * checksum) completed by NetSecurity.Encode.
 */
using System.IO;
using System.Net.Sockets;
using UnityEngine;

public class System_Multiplayer : ISystem
{
	public static SystemGroup __group = SystemGroup.Engine;

    // It's ok to switch scenes even if multiplayer is enabled.
    // This means than even if you're in multiplayer, you can play in singleplayer,
    // because player is still connected to multiplayer.
    public static new bool __isSupportingSceneChanging = true;

    /// <summary>
    /// Exists only between Load and Unload; the Trigger methods index into it without a null check.
    /// </summary>
    public static EventHandlers<IListener_Multiplayer> eventHandlers;

	/// <summary>
	/// Calls listeners in index order, synchronously within the caller's frame.
	/// </summary>
	public static void Trigger_OnServerListFetched(ServerInfo[] list)
	{
		for (int i = 0; i < eventHandlers.Count; ++i)
		{
			eventHandlers[i].OnMultiplayerServerListFetched(list);
		}
	}

	public static void Trigger_OnMultiplayerServerConnectionRequestResult(MultiplayerConnectionRequestResult result, ServerInfo server)
	{
		for (int i = 0; i < eventHandlers.Count; ++i)
		{
			eventHandlers[i].OnMultiplayerServerConnectionRequestResult(result, server);
		}
	}

	/// <summary>
	/// A non-null field marks an in-flight request; there is at most one of each kind.
	/// </summary>
	static TCPRequestGetRoomsList	req_getServers;
	static TCPRequestWaitingForServer req_waitingForServer;
	/// <summary>
	/// Seconds since the current quick play wait began, shown in the search text.
	/// </summary>
	static float gameSearchTime;

	public static void StartWaitingForServerAssign()
	{
		// An existing wait is kept, so repeated quick play requests neither reconnect nor reset
		// the timer.
		if (req_waitingForServer != null)
		{
			return;
		}

		req_waitingForServer = new TCPRequestWaitingForServer();
		gameSearchTime = 0.0f;

        System_MainMenu.singleton.ui_mainMenu.SetLookingGameVisible(true);
	}

	public static void RequestServerList()
	{
		if (req_getServers != null)
		{
			return;
		}

		req_getServers = new TCPRequestGetRoomsList();
	}

	public override void OnUpdate()
	{
		if (NetGame.Singleton != null)
		{
			NetGame.Singleton.updateNetGame();
		}

		// rooms
		if (req_getServers != null)
		{
			req_getServers.updateTCP();

			// Error closes the socket and clears the field so a new fetch can be started.
			if (req_getServers.state == RoomRequestState.Error)
			{
				req_getServers.closeTCPClient();
				req_getServers = null;
			}
			else
			if (req_getServers.state == RoomRequestState.Ready)
			{
				// all data is ready
				Trigger_OnServerListFetched(req_getServers.rooms);
				// The list was handed to listeners above; clearing the field lets the next
				// RequestServerList start a fresh fetch.
				req_getServers = null;
			}
		}

		// waiting for server
		if (req_waitingForServer != null)
		{
			// Time accumulates before polling, and also while a Ready result waits for NetGame to
			// go offline.
			gameSearchTime += Time.deltaTime;
			req_waitingForServer.updateTCP();
				
			// Error leaves the search text showing the failure message.
			if (req_waitingForServer.state == RoomRequestState.Error)
			{
                System_MainMenu.singleton.ui_mainMenu.SetLookingGameText("Cannot connect to server. Please try again later.");

				req_waitingForServer.closeTCPClient();
				req_waitingForServer = null;
			}
			else
			if (req_waitingForServer.state == RoomRequestState.Pending)
			{
                // Whole seconds are shown truncated: 12.7 seconds displays "[12] Searching for
                // game...".
                int searchSeconds = ((int)gameSearchTime);
                System_MainMenu.singleton.ui_mainMenu.SetLookingGameText("[" + searchSeconds + "] Searching for game...");
			} else
			if (req_waitingForServer.state == RoomRequestState.Ready)
			{
				// A Ready result is acted on only while NetGame is Offline; otherwise the request
				// is kept and checked again next frame.
				if (NetGame.state == NetGameState.Offline)
				{
                    if (System_MainMenu.singleton != null) {
                        if (System_MainMenu.singleton.ui_mainMenu != null)
                        {
                            System_MainMenu.singleton.ui_mainMenu.SetLookingGameText("Game found!");

                        }
                    }

					// connect!
					ServerInfo si = new ServerInfo();
					// Only port and map are filled; name, player counts and game type keep their
					// defaults.
					si.port = req_waitingForServer.targetServerPort;
					si.map = req_waitingForServer.targetServerMap;
                        
					// since it's transient room / not saved, don't fill customGameTypeString

					NetGame.Singleton.BeginConnect(si);

					// until we connect / appear in-game, don't kill
					req_waitingForServer = null;
				}
			}
		}
	}

	//
	public static void RequestQuickPlay()
	{
		StartWaitingForServerAssign();
	}

	//
	public static void RequestLookingForGameStop()
	{
		// Safe to call when not searching; it does nothing.
		if (req_waitingForServer == null)
		{
			return; // we aren't searching anything
		}

		req_waitingForServer.closeTCPClient();
		req_waitingForServer = null;

        System_MainMenu.singleton.ui_mainMenu.SetLookingGameVisible(false);
	}

	/// <summary>
	/// Returns -1 whatever the connection state.
	/// </summary>
	public static int GetPing()
	{
		return -1;
	}

    public override void Load()
    {
        base.Load();

		// A new collection on each Load, so listeners from before are not carried over.
		eventHandlers = new EventHandlers<IListener_Multiplayer>();
    }

    public override void Unload()
    {
        // Open connections are closed before the handler list is dropped.
        if (req_getServers != null)
        {
            req_getServers.closeTCPClient();
            req_getServers = null;
        }

        if (req_waitingForServer != null)
        {
            req_waitingForServer.closeTCPClient();
            req_waitingForServer = null;
        }

        base.Unload();

		eventHandlers = null;
    }

    /// <summary>
    /// Connects straight to the given server through NetGame, without asking the master.
    /// </summary>
    public static void RequestConnectToServer(ServerInfo server)
    {
        NetGame.Singleton.BeginConnect(server);
    }
}

/// <summary>
/// Connects to the master on construction. onConnected sends the list request, onDataReady parses
/// the reply into rooms, and state tells OnUpdate when to read it.
/// </summary>
class TCPRequestGetRoomsList : ClientTCP
{
	public RoomRequestState state = RoomRequestState.Pending;

	public ServerInfo[] rooms;

	public string filter = "test";

	public TCPRequestGetRoomsList()
	{
		setupTCPClient(NetworkSettings.MASTER_IP, NetworkSettings.MASTER_PORT);

	}

	public override void onDataReady()
	{
		// Parses from the start of the received buffer; a reply with another command leaves state
		// Pending.
		ms.Position = 0;
		BinaryReader br = new BinaryReader(ms);

		byte cmd = br.ReadByte();
		if (cmd == (byte)M2C.M2C_ServersList)
		{
			Core.DebugLog("onDataReady: ROOMS LIST");

			// Length and checksum are read only to step over the 7-byte header.
			int msgLen = br.ReadUInt16();
			int chkSum = br.ReadInt32();

			// Each room record: name string, map string, game type byte, player count byte, max
			// players byte, port as ushort, then a type string only for CUSTOM_GAME.
			int numRooms = br.ReadUInt16();
			rooms = new ServerInfo[numRooms];

			for (int i = 0; i < numRooms; ++i)
			{
				string room_name = BinaryUtils.readStr(br);
				string map = BinaryUtils.readStr(br);

				byte gameType = br.ReadByte();

				byte numActive = br.ReadByte();
				byte maxPlayers = br.ReadByte();

				int room_port = br.ReadUInt16();

				// Neither value is in the record, so time is 0 and isPassword is false for every
				// room.
				int match_time_int = 0;
				byte isPasswordB = 0;

				rooms[i].name = room_name;
				rooms[i].map = map;
				rooms[i].maxPlayers = maxPlayers;
				rooms[i].players = numActive;
				rooms[i].time = match_time_int;

                // Casting a byte to the enum cannot throw, so the catch covers a failed read of
                // the custom type string and marks the room ERROR.
                try
                {
                    rooms[i].netGameType = (MultiGameType)gameType;
                    if (rooms[i].netGameType == MultiGameType.CUSTOM_GAME)
                    {
                        rooms[i].customGameTypeString = BinaryUtils.readStr(br);
                    }
                }
                catch (System.Exception)
                {
                    rooms[i].netGameType = MultiGameType.ERROR;
                }
                
                // Room names are censored only for the two listed project types.
                if (CurrentProjectType.type == ProjectType.BlockyBattleRoyale || CurrentProjectType.type == ProjectType.TABSBattleRoyale)
                {
                    rooms[i].name = Censorship.censorText(rooms[i].name);
                }

				rooms[i].port = room_port;
				rooms[i].isPassword = (isPasswordB == 0) ? false : true;

				Core.DebugLog("ROOM - " + room_name + " playes " + numActive + " max " + maxPlayers + " time " + match_time_int + " port " + room_port);
			}

			// Set only after every record is parsed, so OnUpdate never sees a partial array.
			state = RoomRequestState.Ready;
		}

	}

	public override void onError()
	{
		state = RoomRequestState.Error;
	}

	public override void onConnected()
	{
		// send list request
		//
		string filter = "test";

		// Layout: command byte, length and checksum placeholders (7 bytes), platform, language and
		// project type bytes, local user info, filter string. Encode then fills in the header and
		// leaves the position at the end.
		MemoryStream requestStream = new MemoryStream();
		BinaryWriter bw1 = new BinaryWriter(requestStream);
		bw1.Write((byte)C2M.C2M_GetServersList_Protocol3);
		bw1.Write((ushort)0); 	// msg length in bytes
		bw1.Write((int)0); 		// crc-32

		// Each enum value is truncated to one byte.
		bw1.Write((byte)(int)Application.platform);
		bw1.Write((byte)(int)Application.systemLanguage);

		bw1.Write((byte)(int)CurrentProjectType.type);

		NetGame.writeLocalUserInfo(bw1);

		BinaryUtils.writeStr(bw1, filter);
		NetSecurity.Encode(bw1);
		Core.DebugLog("onConnected: Sent request servers list - length " + bw1.BaseStream.Position);
		// Position equals the full length here because Encode restores it to the end.
		s.Send(requestStream.ToArray(), (int) requestStream.Position, SocketFlags.None);
	}


}

// ----------------------


class TCPRequestWaitingForServer : ClientTCP
{
	/// <summary>
	/// Pending until the master sends M2C_WaiterGoToServer or the connection fails.
	/// </summary>
	public RoomRequestState state = RoomRequestState.Pending;

	public int targetServerPort = 0;
	public string targetServerMap;

	public TCPRequestWaitingForServer()
	{
		setupTCPClient(NetworkSettings.MASTER_IP, NetworkSettings.MASTER_PORT);

	}

	public override void onDataReady()
	{
		ms.Position = 0;
		BinaryReader br = new BinaryReader(ms);

		byte cmd = br.ReadByte();
		// Reply layout: 7-byte header, a reserved ushort, map name string, then server port as
		// ushort.
		if (cmd == (byte)M2C.M2C_WaiterGoToServer)
		{
			int msgLen = br.ReadUInt16();
			int chkSum = br.ReadInt32();
			int reserved = br.ReadUInt16();

			string mapName = BinaryUtils.readStr(br);
			int roomPort = br.ReadUInt16();

			Core.DebugLog("onDataReady: M2C_WaiterGoToServer. TG port: " + roomPort + ", map " + mapName + "!");

			targetServerPort = roomPort;
			targetServerMap = mapName;
			state = RoomRequestState.Ready;
		}

	}

	public override void onError()
	{
		state = RoomRequestState.Error;
	}

	public override void onConnected()
	{
		// send waiting request
		//

		MemoryStream requestStream = new MemoryStream();
		BinaryWriter bw1 = new BinaryWriter(requestStream);
		// Header only: Encode writes a length of 7 and a checksum over the empty range after the
		// header.
		bw1.Write((byte)C2M.C2M_RegisterWaiter);
		bw1.Write((ushort)0); 	// msg length in bytes
		bw1.Write((int)0); 		// crc-32

		NetSecurity.Encode(bw1);
		Core.DebugLog("onConnected: Sent request waiter - length " + bw1.BaseStream.Position);
		s.Send(requestStream.ToArray(), (int) requestStream.Position, SocketFlags.None);
	}
}
