// Stand-in for the game's master server (not part of the project): TCP on 127.0.0.1, one request per
// connection and one reply, as System_Multiplayer's TCPRequestGetRoomsList and
// TCPRequestWaitingForServer expect (see shared/ref/network.md). Start and Stop run the rooms too.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

public class MasterServer
{
	public int Port;
	public readonly List<GameServer> Rooms;

	TcpListener listener;
	Thread acceptThread;
	volatile bool stopping;

	/// <summary>Port 0 takes a free port; Port holds the real one after Start.</summary>
	public MasterServer(int port, params GameServer[] rooms)
	{
		Port = port;
		Rooms = new List<GameServer>(rooms);
	}

	public void Start()
	{
		foreach (GameServer room in Rooms)
		{
			room.Start();
		}

		listener = new TcpListener(IPAddress.Loopback, Port);
		listener.Start();
		Port = ((IPEndPoint)listener.LocalEndpoint).Port;
		acceptThread = new Thread(AcceptLoop) { IsBackground = true };
		acceptThread.Start();
	}

	public void Stop()
	{
		stopping = true;
		listener.Stop();
		acceptThread.Join();
		foreach (GameServer room in Rooms)
		{
			room.Stop();
		}
	}

	void AcceptLoop()
	{
		while (!stopping)
		{
			Socket s;
			try
			{
				s = listener.AcceptSocket();
			}
			catch (Exception)
			{
				return; // stopped
			}
			new Thread(() => Serve(s)) { IsBackground = true }.Start();
		}
	}

	void Serve(Socket s)
	{
		try
		{
			byte[] request = ReadMessage(s);
			if (request[0] == (byte)C2M.C2M_GetServersList_Protocol3)
			{
				s.Send(ServersList());
			}
			else if (request[0] == (byte)C2M.C2M_RegisterWaiter)
			{
				WaitForRoom(s);
			}
		}
		catch (Exception)
		{
			// the client went away mid-request
		}
		s.Close();
	}

	/// <summary>Reads one whole message: the 7-byte header, then up to the length it gives.</summary>
	static byte[] ReadMessage(Socket s)
	{
		byte[] header = ReadBytes(s, 7);
		int len = BitConverter.ToUInt16(header, 1);
		byte[] msg = new byte[len];
		Buffer.BlockCopy(header, 0, msg, 0, 7);
		Buffer.BlockCopy(ReadBytes(s, len - 7), 0, msg, 7, len - 7);
		return msg;
	}

	static byte[] ReadBytes(Socket s, int n)
	{
		byte[] b = new byte[n];
		int got = 0;
		while (got < n)
		{
			int r = s.Receive(b, got, n - got, SocketFlags.None);
			if (r == 0)
			{
				throw new EndOfStreamException();
			}
			got += r;
		}
		return b;
	}

	byte[] ServersList()
	{
		BinaryWriter bw = GameServer.NewMessage((byte)M2C.M2C_ServersList);
		bw.Write((ushort)Rooms.Count);
		foreach (GameServer room in Rooms)
		{
			BinaryUtils.writeStr(bw, room.Name);
			BinaryUtils.writeStr(bw, room.Map);
			bw.Write((byte)room.Type);
			bw.Write((byte)room.Players);
			bw.Write((byte)room.MaxPlayers);
			bw.Write((ushort)room.Port);
		}
		return GameServer.Finish(bw);
	}

	/// <summary>
	/// Quick play: holds the waiter until a room has a free place (the fullest such room wins), then
	/// sends it there. A waiter that hangs up (cancel) is dropped.
	/// </summary>
	void WaitForRoom(Socket s)
	{
		while (!stopping)
		{
			GameServer best = null;
			foreach (GameServer room in Rooms)
			{
				if (room.Players < room.MaxPlayers && (best == null || room.Players > best.Players))
				{
					best = room;
				}
			}

			if (best != null)
			{
				BinaryWriter bw = GameServer.NewMessage((byte)M2C.M2C_WaiterGoToServer);
				bw.Write((ushort)0);
				BinaryUtils.writeStr(bw, best.Map);
				bw.Write((ushort)best.Port);
				s.Send(GameServer.Finish(bw));
				return;
			}

			if (s.Poll(100000, SelectMode.SelectRead) && s.Available == 0)
			{
				return;
			}
		}
	}
}
