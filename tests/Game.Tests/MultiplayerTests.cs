using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The menu's server list, joining and the online session against the stand-in servers on
/// loopback. The game's client is one per process (NetGame.Singleton), so the other player is a
/// raw client written here with the wire format.
/// </summary>
public class MultiplayerTests : GameTest, IDisposable
{
	[ModuleInitializer]
	internal static void UseLoopback()
	{
		// for every test in this assembly: never the fixed address
		Environment.SetEnvironmentVariable("GAME_MASTER_IP", "127.0.0.1");
	}

	readonly GameServer town = new GameServer("Town", "FirstIsland", MultiGameType.ENDLESS_DM, 8, 0);
	readonly GameServer duel = new GameServer("Duel", "Arena", MultiGameType.ENDLESS_DM, 1, 0);
	readonly MasterServer master;

	public MultiplayerTests()
	{
		master = new MasterServer(0, town, duel, new GameServer("Chat", "TeamArena1", MultiGameType.NOFIGHTING, 8, 0));
		master.Start();
		NetworkSettings.MASTER_PORT = master.Port;
		PlayerPrefs.SetString("playername", "Alice");
	}

	public new void Dispose()
	{
		master.Stop();
		base.Dispose();
	}

	[Fact]
	public void ListArrivesSortedByPlayersAndAFullRoomIsRefused()
	{
		new Raw(duel.Port).Connect("Dan");
		new Raw(town.Port).Connect("Tom");
		new Raw(town.Port).Connect("Tim");

		List<UI_ServerItem> rows = OpenServerList();

		Assert.Equal(new[] { "Town 2/8", "Duel 1/1", "Chat 0/8" }, rows.Select(Row));
		rows[1].OnClick();
		Frames(5);
		Assert.Equal("Server is full. Try to choose another one!", Dialog_SimplyDialog.singleton.txt_content.text);
		Assert.Equal(NetGameState.Offline, NetGame.state);
	}

	[Fact]
	public void TwoPlayersSeeEachOtherAndChat()
	{
		Raw bob = new Raw(town.Port);
		int bobId = bob.Connect("Bob");
		bob.State();

		OpenServerList()[0].OnClick();
		Until(() => NetGame.state == NetGameState.Playing && NetGame.Singleton.localPlayer != null && NetGame.Singleton.netPlayers.Count == 1, bob);
		NetPlayer seen = NetGame.Singleton.netPlayers[0];
		Assert.Equal(bobId, seen.playerID);
		Assert.True(Vector3.Distance(bob.pos, seen.transform.position) < 0.1f, seen.transform.position.ToString());
		Until(() => seen.playerName == "Bob", bob); // asked for every 5 s

		int aliceId = bob.players.Keys.Single();
		bob.State(16, BitConverter.GetBytes((ushort)aliceId));
		// Alice drops in from the spawn height and sends where she is every 0.125 s: once she
		// has landed, Bob sees her where she stands.
		Until(() => Vector3.Distance(NetGame.Singleton.localPlayer.transform.position, bob.players[aliceId]) < 0.1f, bob);
		Until(() => bob.events.Contains(aliceId + "=Alice"), bob);

		System_HUD.singleton.uiHud.field.text = "hello all";
		System_HUD.singleton.uiHud.CHAT_SAY();
		Until(() => UnityEngine.Object.FindObjectsOfType<UI_FastNotif>().Any(n => n.leftText.text == "Alice: hello all"), bob);
		Until(() => bob.events.Contains("Alice: hello all"), bob);
	}

	[Fact]
	public void ServerEventsPastIndex32767AreApplied()
	{
		town.FirstServerEvent = 32768; // as if the session had run long
		Raw bob = new Raw(town.Port);
		bob.Connect("Bob");
		bob.State();
		OpenServerList()[0].OnClick();
		Until(() => NetGame.state == NetGameState.Playing && NetGame.Singleton.netPlayers.Count == 1, bob);
		Until(() => NetGame.Singleton.netPlayers[0].playerName == "Bob", bob);
	}

	[Fact]
	public void ADroppedItemAndADeadPlayersLootReachTheOtherClient()
	{
		Raw bob = new Raw(town.Port);
		bob.Connect("Bob");
		bob.State();
		OpenServerList()[0].OnClick();
		Until(() => NetGame.state == NetGameState.Playing && NetGame.Singleton.localPlayer != null && bob.players.Count == 1, bob);
		int aliceId = bob.players.Keys.Single();

		System_Inventory.singleton.addItem(ItemType.Pills, 3, false);
		System_Inventory.singleton.addItem(ItemType.Bandage, 2, false);
		System_UIItems.singleton.ShowInventory();
		UI_ItemBox pills = System_UIItems.singleton.ui_inventory.contentTransform.GetComponentsInChildren<UI_ItemBox>().Single(r => r.itemType == ItemType.Pills);
		pills.GetComponent<Button>().onClick.Invoke();
		System_UIItems.singleton.ui_inventory.Hide();
		Until(() => bob.events.Contains("Pills x3"), bob);
		Frames(10);
		Assert.Single(bob.events, "Pills x3");

		bob.State(1, new byte[] { (byte)aliceId, 0, 255 }); // Bob's hit kills Alice
		Until(() => bob.events.Contains("Bandage x2"), bob);
		AssertNoScriptExceptions();
	}

	[Fact]
	public void ADisconnectReasonBringsTheClientBackToTheMenu()
	{
		List<UI_ServerItem> rows = OpenServerList();
		Assert.Equal("Duel 0/1", Row(rows[1]));
		new Raw(duel.Port).Connect("Dan"); // takes the last place meanwhile

		rows[1].OnClick();
		Until(() => Dialog_SimplyDialog.singleton != null && Dialog_SimplyDialog.singleton.txt_content.text == "Server is full.");
		Assert.Equal(NetGameState.Offline, NetGame.state);
		Assert.NotNull(System_MainMenu.singleton.ui_mainMenu);
	}

	/// <summary>Opens the join panel as its menu button does; returns the server rows.</summary>
	List<UI_ServerItem> OpenServerList()
	{
		LoadScene("MainMenu", 5);
		Content_JoinGame join = Resources.FindObjectsOfTypeAll<Content_JoinGame>()[0]; // an inactive panel
		System_MainMenu.singleton.ui_mainMenu.ChangeActiveContent(join);
		Until(() => join.serverListContent.transform.childCount > 1);
		return join.serverListContent.GetComponentsInChildren<UI_ServerItem>().Skip(1).ToList();
	}

	/// <summary>What a row holds (its texts are the blank row prefab's shared placeholders).</summary>
	static string Row(UI_ServerItem row)
	{
		return row.serverInfo.name + " " + row.serverInfo.players + "/" + row.serverInfo.maxPlayers;
	}

	/// <summary>
	/// Runs frames (the servers answer from their threads) until the condition holds; the raw
	/// player, if any, sends its state every few frames as a client does.
	/// </summary>
	static void Until(Func<bool> condition, Raw other = null)
	{
		for (int i = 0; i < 600 && !condition(); i++)
		{
			Frames(1);
			Thread.Sleep(1);
			if (other != null && i % 3 == 0)
				other.State();
		}
		Assert.True(condition(), string.Join("\n", EngineHost.Exceptions));
	}

	/// <summary>A second player speaking the wire format (shared/ref/network.md) directly.</summary>
	class Raw
	{
		public Vector3 pos = new Vector3(10, 5, 20);
		public Dictionary<int, Vector3> players = new Dictionary<int, Vector3>();
		public List<string> events = new List<string>(); // names (SE 18), chat lines (SE 20) and spawned items (SE 6)
		readonly UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
		readonly IPEndPoint server;
		int id, sentEvents, ack;

		public Raw(int port)
		{
			server = new IPEndPoint(IPAddress.Loopback, port);
			udp.Client.ReceiveTimeout = 2000;
		}

		public int Connect(string name)
		{
			BinaryReader br = Send(1, w => { w.Write(7); w.Write(new byte[] { 5, 0, 0, 0 }); Str(w, name); });
			Str(br);
			return id = br.ReadUInt16();
		}

		/// <summary>Sends its state (with at most one new event) and reads the game state back.</summary>
		public void State(byte eventType = 0, byte[] payload = null)
		{
			BinaryReader br = Send(2, w =>
			{
				w.Write(7);
				w.Write((short)id);
				w.Write((byte)(eventType == 0 ? 0 : 1));
				if (eventType != 0)
				{
					w.Write((short)++sentEvents);
					w.Write(eventType);
					w.Write(payload);
				}
				w.Write(pos.x); w.Write(pos.y); w.Write(pos.z);
				w.Write((short)0); w.Write((byte)1); w.Write((ushort)0); w.Write((ushort)ack); w.Write((byte)0);
			});
			br.ReadBytes(6); // players, ack, server state, hp
			for (int n = br.ReadByte(); n > 0; n--)
			{
				int pid = br.ReadUInt16();
				float x = br.ReadInt16() * 0.05f, z = br.ReadInt16() * 0.05f, y = br.ReadInt16() * 0.05f;
				br.ReadBytes(6);
				players[pid] = new Vector3(x, y, z);
			}
			br.ReadByte();
			int count = br.ReadByte();
			int index = count > 0 ? br.ReadInt16() : 0;
			for (int i = 0; i < count; i++, index++)
			{
				byte type = br.ReadByte();
				if (type == 18) events.Add(br.ReadUInt16() + "=" + Str(br));
				else if (type == 20) events.Add(Str(br));
				else if (type == 6) { br.ReadUInt16(); events.Add((ItemType)br.ReadByte() + " x" + br.ReadUInt16()); br.ReadBytes(12); }
				else if (type == 8) { Str(br); Str(br); br.ReadBytes(3); }
				else if (type == 11) br.ReadBytes(2);
				else break; // nothing else is read here
				ack = index;
			}
		}

		BinaryReader Send(byte cmd, Action<BinaryWriter> body)
		{
			MemoryStream ms = new MemoryStream();
			BinaryWriter bw = new BinaryWriter(ms);
			bw.Write(cmd); bw.Write((ushort)0); bw.Write(0);
			body(bw);
			NetSecurity.Encode(bw);
			udp.Send(ms.ToArray(), (int)ms.Length, server);
			IPEndPoint from = null;
			BinaryReader br = new BinaryReader(new MemoryStream(udp.Receive(ref from)));
			br.ReadBytes(7);
			return br;
		}

		static void Str(BinaryWriter w, string s) { w.Write(Encoding.ASCII.GetBytes(s + "\0")); }

		static string Str(BinaryReader br)
		{
			StringBuilder sb = new StringBuilder();
			for (byte b; (b = br.ReadByte()) != 0; ) sb.Append((char)b);
			return sb.ToString();
		}
	}
}
