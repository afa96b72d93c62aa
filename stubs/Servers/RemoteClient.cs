// Stand-in for the game server's record of one connected client (see GameServer.cs).
using System.Collections.Generic;
using System.Net;

internal class RemoteClient
{
	public IPEndPoint endPoint;
	public int seed;
	public int id;
	public string name;
	public int hp = 100;
	public ETeamCode team;
	public long lastHeardMs;

	// the last state the client sent; bHasState once it has sent one
	public bool bHasState;
	public float x, y, z;
	public sbyte pitch, yaw;
	public byte weapon;
	public int flags;
	public byte[] vehicleOrTurretBlock = new byte[0];

	// the highest client event processed (acked back in every game state)
	public int lastClientEvent;
	// server events not yet acked by the client, by index (from 1, contiguous)
	public List<KeyValuePair<int, byte[]>> events = new List<KeyValuePair<int, byte[]>>();
	public int nextServerEvent = 1;
	// updates left until the team/respawn request is sent; 0 when none is due
	public int spawnCountdown;
}
