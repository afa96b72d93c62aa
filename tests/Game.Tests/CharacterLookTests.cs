using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// The player's look: bought in the garage (Content_Character, 15 gold), shown on the garage's
/// presentation character, and sent in the connect packet once the player has a character.
/// </summary>
public class CharacterLookTests : GameTest
{
	[Fact]
	public void ModelBoughtInGarageIsWornAndTheLookGoesIntoTheConnectPacket()
	{
		System_SimplyData.SetInt("gametimestamp", 20); // gold
		PlayerPrefs.SetString("playername", "Alice");
		LoadScene("MainMenu", 5);

		List<GameObject> models = GameObject.Find("PresentationCharacter").GetComponent<BlockyCharacter>().skins;

		Content_Character content = Resources.FindObjectsOfTypeAll<Content_Character>()[0];
		System_MainMenu.singleton.ui_mainMenu.ChangeActiveContent(content);
		Frames(1);
		content.OnClothItemSelected(Item(content, "def", -12)); // "Character"
		Frames(1);
		ClothViewItem medic = Item(content, "models", 1);
		Assert.Equal("FEMALE MEDIC", medic.txt_title.text);
		content.OnClothItemSelected(medic);
		content.DoAction("put_on");
		Frames(1);

		Assert.Equal(5, System_Gold.GetGold());
		Assert.Equal(1, Blocky_Game.Cloth_Model);
		// A preview of the other model is dropped on the way back: the bought one is worn.
		content.OnClothItemSelected(Item(content, "def", -12));
		Frames(1);
		content.OnClothItemSelected(Item(content, "models", 0));
		Assert.True(models[0].activeSelf && !models[1].activeSelf);
		content.DoAction("show_default");
		Assert.True(models[1].activeSelf && !models[0].activeSelf);

		// A match gives the player his character; back in the menu he joins a server.
		LoadScene("Play", 10);
		for (int i = 0; i < 200 && PlayerCharacter.Singleton == null; i++)
			Frames(1);
		Assert.Same(PlayerCharacter.Singleton, PlayerCharacterBase.Singleton);
		AssertNoScriptExceptions();
		LoadScene("MainMenu", 5);

		using (UdpClient server = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
		{
			int port = ((IPEndPoint)server.Client.LocalEndPoint).Port;
			System_Multiplayer.RequestConnectToServer(new ServerInfo { name = "Town", map = "FirstIsland", maxPlayers = 8, port = port });
			for (int i = 0; i < 100 && server.Available == 0; i++)
			{
				Frames(1);
				Thread.Sleep(1);
			}
			IPEndPoint from = null;
			BinaryReader br = new BinaryReader(new MemoryStream(server.Receive(ref from)));
			Assert.Equal(1, br.ReadByte()); // C2G 1 Connect
			br.ReadBytes(6 + 4 + 3);
			Assert.Equal((byte)ProjectType.BlockyBattleRoyale, br.ReadByte());
			Assert.Equal("Alice\0", new string(br.ReadChars(6)));
			// The player character's block: legs, shirt, shoes (none: the garage's first run
			// takes them off) and the legs/shirt colour ids.
			Assert.Equal(new byte[] { 255, 255, 255, 0 }, br.ReadBytes(4));
		}
	}

	[Fact]
	public void TheGaragesCharacterAnimatesAtTheGameSpeed()
	{
		LoadScene("MainMenu", 5);
		Animator an = GameObject.Find("PresentationCharacter").GetComponent<Animator>();
		System_Main.SetGameSpeed(0.5f);
		Frames(5);
		Assert.Equal(0.5f, an.speed);
		System_Main.SetGameSpeed(1f);
		Frames(1);
		Assert.Equal(1f, an.speed);
		AssertNoScriptExceptions();
	}

	static ClothViewItem Item(Content_Character content, string cat, int id)
	{
		return content.clothViewContentTransf.GetComponentsInChildren<ClothViewItem>().First(i => i.cat == cat && i.clothId == id);
	}
}
