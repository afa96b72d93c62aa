// Stand-in for the game's online servers, which are not part of the project: starts the master
// server and a few rooms on 127.0.0.1 and runs until Ctrl+C.
// Usage: dotnet run --project stubs/Servers [-- masterPort [firstRoomPort]]
using System;
using System.Threading;

public static class Program
{
	public static void Main(string[] args)
	{
		int masterPort = args.Length > 0 ? int.Parse(args[0]) : NetworkSettings.MASTER_PORT;
		int roomPort = args.Length > 1 ? int.Parse(args[1]) : masterPort + 1;

		MasterServer master = new MasterServer(masterPort,
			new GameServer("Deathmatch", "FirstIsland", MultiGameType.ENDLESS_DM, 16, roomPort),
			new GameServer("Team Deathmatch", "Arena", MultiGameType.ENDLESS_TDM, 16, roomPort + 1),
			new GameServer("Chat", "TeamArena1", MultiGameType.NOFIGHTING, 8, roomPort + 2));
		master.Start();

		Console.WriteLine("Master server on 127.0.0.1:" + master.Port + " (TCP)");
		foreach (GameServer room in master.Rooms)
		{
			Console.WriteLine("Room '" + room.Name + "' (" + room.Map + ") on 127.0.0.1:" + room.Port + " (UDP)");
		}

		ManualResetEvent quit = new ManualResetEvent(false);
		Console.CancelKeyPress += (s, e) => { e.Cancel = true; quit.Set(); };
		quit.WaitOne();
		master.Stop();
	}
}
