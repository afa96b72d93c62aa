// Stand-in for one room of the game's game server (not part of the project): UDP on 127.0.0.1,
// answering NetGame's connect, player-state and disconnect packets as shared/ref/network.md tells:
// connect or refuse, team request and respawn, other players' state, names, chat, hits and
// deaths, item/door/build/tank relays, leaving and time-out.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

public class GameServer
{
	public string Name;
	public string Map;
	public MultiGameType Type;
	public int MaxPlayers;
	/// <summary>Port 0 takes a free port; Port holds the real one after Start.</summary>
	public int Port;
	/// <summary>The index of each session's first server event: 1, or higher for a session that has run long.</summary>
	public int FirstServerEvent = 1;

	const int TimeoutMs = 10000;

	UdpClient udp;
	Thread thread;
	volatile bool stopping;
	Stopwatch clock = Stopwatch.StartNew();
	readonly List<RemoteClient> clients = new List<RemoteClient>();
	int nextClientId = 1;
	int nextNetId = 1; // ids of the items and builds that the server hands out

	public GameServer(string name, string map, MultiGameType type, int maxPlayers, int port)
	{
		Name = name;
		Map = map;
		Type = type;
		MaxPlayers = maxPlayers;
		Port = port;
	}

	public int Players
	{
		get { lock (clients) { return clients.Count; } }
	}

	public void Start()
	{
		udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, Port));
		Port = ((IPEndPoint)udp.Client.LocalEndPoint).Port;
		udp.Client.ReceiveTimeout = 250;
		thread = new Thread(Loop) { IsBackground = true };
		thread.Start();
	}

	public void Stop()
	{
		stopping = true;
		udp.Close();
		thread.Join();
	}

	void Loop()
	{
		while (!stopping)
		{
			IPEndPoint from = null;
			byte[] data = null;
			try
			{
				data = udp.Receive(ref from);
			}
			catch (SocketException)
			{
			}
			catch (ObjectDisposedException)
			{
				return;
			}

			lock (clients)
			{
				if (data != null)
				{
					try
					{
						Handle(data, from);
					}
					catch (Exception)
					{
						// a packet that can't be read is dropped
					}
				}
				clients.RemoveAll(c => clock.ElapsedMilliseconds - c.lastHeardMs > TimeoutMs);
			}
		}
	}

	void Handle(byte[] data, IPEndPoint from)
	{
		BinaryReader br = new BinaryReader(new MemoryStream(data));
		C2G cmd = (C2G)br.ReadByte();
		br.ReadBytes(6); // length and checksum
		int seed = br.ReadInt32();
		RemoteClient c = clients.Find(x => x.endPoint.Equals(from));

		if (cmd == C2G.C2G_Connect)
		{
			br.ReadBytes(4); // version, platform, language, project type
			string name = BinaryUtils.readStr(br);
			// the skin block and the user info that follow are not needed here

			if (c != null && c.seed != seed)
			{
				clients.Remove(c); // a new session from the same address
				c = null;
			}

			if (c == null)
			{
				if (clients.Count >= MaxPlayers)
				{
					Send(from, DisconnectMessage("Server is full."));
					return;
				}

				c = new RemoteClient { endPoint = from, seed = seed, id = nextClientId++, name = name, nextServerEvent = FirstServerEvent };
				clients.Add(c);
			}

			c.lastHeardMs = clock.ElapsedMilliseconds;
			BinaryWriter bw = NewMessage((byte)G2C.G2C_Connected);
			BinaryUtils.writeStr(bw, Map);
			bw.Write((ushort)c.id);
			Send(from, Finish(bw));
		}
		else if (cmd == C2G.C2G_PlayerState)
		{
			if (c == null)
			{
				// not (or no longer) known here: the client comes back through the menu
				Send(from, DisconnectMessage("$reconnect$"));
				return;
			}

			c.lastHeardMs = clock.ElapsedMilliseconds;
			PlayerState(c, br);
			Send(from, GameState(c));
		}
		else if (cmd == C2G.C2G_Disconnect && c != null && c.seed == seed)
		{
			clients.Remove(c);
		}
	}

	void PlayerState(RemoteClient c, BinaryReader br)
	{
		br.ReadInt16(); // client id
		int count = br.ReadByte();
		if (count > 0)
		{
			int index = br.ReadInt16();
			for (int i = 0; i < count; i++, index++)
			{
				bool apply = index > c.lastClientEvent;
				OnClientEvent(c, (ClientEvent)br.ReadByte(), br, apply);
				if (apply)
				{
					c.lastClientEvent = index;
				}
			}
		}

		c.x = br.ReadSingle();
		c.y = br.ReadSingle();
		c.z = br.ReadSingle();
		c.pitch = br.ReadSByte();
		c.yaw = br.ReadSByte();
		c.weapon = br.ReadByte();
		c.flags = br.ReadUInt16();
		int ack = br.ReadUInt16();
		int blockLen = 0;
		if ((c.flags & (int)GenericStateFlags.IN_VEHICLE) != 0)
		{
			blockLen += ((c.flags & (int)GenericStateFlags.TURRET_ON_VEHICLE_ATTACKED) != 0) ? 6 : 5;
		}
		if ((c.flags & (int)GenericStateFlags.IN_TURRET) != 0)
		{
			blockLen += 2;
		}
		c.vehicleOrTurretBlock = br.ReadBytes(blockLen);
		c.bHasState = true;
		// the physics objects that follow are not simulated here

		c.events.RemoveAll(e => e.Key <= ack);

		if (c.spawnCountdown > 0 && --c.spawnCountdown == 0)
		{
			// the client has been in the game for a moment: it asks for its spawn point with CE 14
			BinaryWriter ev = Event(ServerEvent.SE_RequestRespawnPosForTeam);
			ev.Write((byte)c.team);
			To(c, ev);
			c.spawnCountdown = 24;
		}
	}

	/// <summary>Reads one client event's payload; acts on it only when it is new.</summary>
	void OnClientEvent(RemoteClient c, ClientEvent type, BinaryReader br, bool apply)
	{
		BinaryWriter ev;
		switch (type)
		{
			case ClientEvent.CE_HitPlayer:
			case ClientEvent.CE_MyRocketHitPlayer:
			{
				RemoteClient victim = FindId(br.ReadUInt16());
				int damage = br.ReadByte();
				if (apply && victim != null && victim.hp > 0)
				{
					victim.hp = Math.Max(0, victim.hp - damage);
					if (victim.hp == 0)
					{
						Death(victim, c.name, c.weapon);
					}
				}
				break;
			}
			case ClientEvent.CE_FellBelowKillPlaneY:
				if (apply && c.hp > 0)
				{
					c.hp = 0;
					Death(c, c.name, 0);
				}
				break;
			case ClientEvent.CE_Heal:
			{
				int amount = br.ReadUInt16();
				if (apply && c.hp > 0)
				{
					c.hp = Math.Min(100, c.hp + amount);
				}
				break;
			}
			case ClientEvent.CE_RequestRespawnAtPos:
				ev = Event(ServerEvent.SE_Teleport);
				ev.Write(br.ReadBytes(12));
				ev.Write((byte)(c.team == ETeamCode.TEAM_Reds ? 2 : c.team == ETeamCode.TEAM_Blues ? 4 : 0));
				if (apply)
				{
					c.hp = 100;
					c.spawnCountdown = 0;
					To(c, ev);
				}
				break;
			case ClientEvent.CE_RequestTeamAssign:
				if (apply)
				{
					c.team = TeamFor(c);
					c.spawnCountdown = 8;
				}
				break;
			case ClientEvent.CE_RequestClientName:
			{
				RemoteClient other = FindId(br.ReadUInt16());
				if (apply && other != null)
				{
					ev = Event(ServerEvent.SE_NotifyAboutClientName);
					ev.Write((ushort)other.id);
					BinaryUtils.writeStr(ev, other.name);
					To(c, ev);
				}
				break;
			}
			case ClientEvent.CE_SetName:
			{
				string name = BinaryUtils.readStr(br);
				if (apply)
				{
					c.name = name;
				}
				break;
			}
			case ClientEvent.CE_PlayerSay:
			{
				string text = BinaryUtils.readStr(br);
				if (apply)
				{
					ev = Event(ServerEvent.SE_ChatTextWhite);
					BinaryUtils.writeStr(ev, c.name + ": " + text);
					ToAll(null, ev);
				}
				break;
			}
			case ClientEvent.CE_PickedItem:
				Relay(c, apply, ServerEvent.SE_RemoveItem, br.ReadBytes(2));
				break;
			case ClientEvent.CE_DroppedItem:
				Relay(c, apply, ServerEvent.SE_DropItem, br.ReadBytes(14));
				break;
			case ClientEvent.CE_Door_Open:
				Relay(c, apply, ServerEvent.SE_Door_Open, br.ReadBytes(2));
				break;
			case ClientEvent.CE_Door_Close:
				Relay(c, apply, ServerEvent.SE_Door_Close, br.ReadBytes(2));
				break;
			case ClientEvent.CE_TankShoot:
				Relay(c, apply, ServerEvent.SE_VehicleShoot, br.ReadBytes(2));
				break;
			case ClientEvent.CE_SpawnedItem:
			{
				ushort count = br.ReadUInt16();
				byte itemType = br.ReadByte();
				byte[] pos = br.ReadBytes(12);
				if (apply)
				{
					// everyone spawns it, the dropper too: it only asked for it
					ev = SpawnItemEvent(itemType, count);
					ev.Write(pos);
					ToAll(null, ev);
				}
				break;
			}
			case ClientEvent.CE_PlacedBuildable:
			{
				byte buildType = br.ReadByte();
				byte[] cell = br.ReadBytes(6);
				byte rotation = br.ReadByte();
				if (apply)
				{
					// to everyone: the builder's own piece gets its net id this way
					ev = Event(ServerEvent.SE_SpawnBuild);
					ev.Write((ushort)nextNetId++);
					ev.Write(buildType);
					ev.Write(rotation);
					ev.Write(cell);
					ToAll(null, ev);
				}
				break;
			}
			case ClientEvent.CE_ClientSpawnItemsList:
			{
				br.ReadUInt16();
				byte[] items = br.ReadBytes(br.ReadByte() * 2);
				if (apply)
				{
					// a dead player's items: each one spawns where the player was, for everyone
					for (int i = 0; i < items.Length; i += 2)
					{
						ev = SpawnItemEvent(items[i], items[i + 1]);
						ev.Write(c.x);
						ev.Write(c.y);
						ev.Write(c.z);
						ToAll(null, ev);
					}
				}
				break;
			}
			case ClientEvent.CE_RequestRespawn:
				break;
			case ClientEvent.CE_Box_GetContents:
			case ClientEvent.CE_AFKTimeReached:
				br.ReadUInt16();
				break;
			case ClientEvent.CE_BuildableHitByPlayer:
				br.ReadBytes(3);
				break;
			case ClientEvent.CE_VehicleHitByPlayer:
				br.ReadBytes(4);
				break;
			case ClientEvent.CE_TryToTakeItemFromBox:
			case ClientEvent.CE_TryToAddItemToChest:
				br.ReadBytes(5);
				break;
			default:
				throw new InvalidDataException("unknown client event " + type);
		}
	}

	void Relay(RemoteClient from, bool apply, ServerEvent type, byte[] payload)
	{
		if (apply)
		{
			BinaryWriter ev = Event(type);
			ev.Write(payload);
			ToAll(from, ev);
		}
	}

	void Death(RemoteClient victim, string killer, int weapon)
	{
		int alive = clients.FindAll(x => x.hp > 0).Count;

		BinaryWriter ev = Event(ServerEvent.SE_NotifDeath);
		BinaryUtils.writeStr(ev, killer);
		BinaryUtils.writeStr(ev, victim.name);
		ev.Write((byte)alive);
		ev.Write((ushort)weapon);
		ToAll(null, ev);

		ev = Event(ServerEvent.SE_AlivePlayersCount);
		ev.Write((byte)alive);
		ev.Write((byte)clients.Count);
		ToAll(null, ev);
	}

	ETeamCode TeamFor(RemoteClient c)
	{
		if (Type != MultiGameType.ENDLESS_TDM && Type != MultiGameType.ROUNDS_TDM)
		{
			return ETeamCode.TEAM_Deathmatch;
		}

		int reds = clients.FindAll(x => x != c && x.team == ETeamCode.TEAM_Reds).Count;
		int blues = clients.FindAll(x => x != c && x.team == ETeamCode.TEAM_Blues).Count;
		return reds <= blues ? ETeamCode.TEAM_Reds : ETeamCode.TEAM_Blues;
	}

	byte[] GameState(RemoteClient c)
	{
		BinaryWriter bw = NewMessage((byte)G2C.G2C_GameState);
		bw.Write((ushort)clients.Count);
		bw.Write((ushort)c.lastClientEvent);
		bw.Write((byte)ServerState.SS_Game);
		bw.Write((byte)c.hp);

		List<RemoteClient> others = clients.FindAll(x => x != c && x.bHasState);
		bw.Write((byte)others.Count);
		foreach (RemoteClient o in others)
		{
			bw.Write((ushort)o.id);
			BinaryUtils.writeHalf(bw, o.x);
			BinaryUtils.writeHalf(bw, o.z);
			BinaryUtils.writeHalf(bw, o.y);
			bw.Write(o.pitch);
			bw.Write(o.yaw);
			bw.Write(o.weapon);
			bw.Write((ushort)(o.flags | (o.team == ETeamCode.TEAM_Reds ? 256 : o.team == ETeamCode.TEAM_Blues ? 128 : 0)));
			bw.Write((byte)o.hp);
			bw.Write(o.vehicleOrTurretBlock);
		}

		bw.Write((byte)0); // no physics objects

		int count = Math.Min(255, c.events.Count);
		bw.Write((byte)count);
		if (count > 0)
		{
			bw.Write((short)c.events[0].Key);
			for (int i = 0; i < count; i++)
			{
				bw.Write(c.events[i].Value);
			}
		}
		return Finish(bw);
	}

	RemoteClient FindId(int id)
	{
		return clients.Find(x => x.id == id);
	}

	static BinaryWriter Event(ServerEvent type)
	{
		BinaryWriter ev = new BinaryWriter(new MemoryStream());
		ev.Write((byte)type);
		return ev;
	}

	// An item for everyone to spawn under a new net id; its position follows.
	BinaryWriter SpawnItemEvent(byte itemType, ushort count)
	{
		BinaryWriter ev = Event(ServerEvent.SE_SpawnItem);
		ev.Write((ushort)nextNetId++);
		ev.Write(itemType);
		ev.Write(count);
		return ev;
	}

	static void To(RemoteClient c, BinaryWriter ev)
	{
		c.events.Add(new KeyValuePair<int, byte[]>(c.nextServerEvent++, ((MemoryStream)ev.BaseStream).ToArray()));
	}

	void ToAll(RemoteClient except, BinaryWriter ev)
	{
		foreach (RemoteClient c in clients)
		{
			if (c != except)
			{
				To(c, ev);
			}
		}
	}

	static byte[] DisconnectMessage(string reason)
	{
		BinaryWriter bw = NewMessage((byte)G2C.G2C_Disconnect);
		BinaryUtils.writeStr(bw, reason);
		return Finish(bw);
	}

	void Send(IPEndPoint to, byte[] message)
	{
		udp.Send(message, message.Length, to);
	}

	/// <summary>A message with room for the 7-byte header (command, length, CRC-32).</summary>
	internal static BinaryWriter NewMessage(byte cmd)
	{
		BinaryWriter bw = new BinaryWriter(new MemoryStream());
		bw.Write(cmd);
		bw.Write((ushort)0);
		bw.Write(0);
		return bw;
	}

	/// <summary>Fills in the length and CRC-32 as the client does (NetSecurity.Encode).</summary>
	internal static byte[] Finish(BinaryWriter bw)
	{
		NetSecurity.Encode(bw);
		return ((MemoryStream)bw.BaseStream).ToArray();
	}
}
