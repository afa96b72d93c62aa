using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using UnityEngine;
using UnityEngine.SceneManagement;
using Ionic.Zlib;

/// <summary>
/// Holds the socket, the session state and the mirrored remote entities. The static helpers reach
/// the instance through Singleton.
/// </summary>
public class NetGame
{
    /// <summary>
    /// Overwritten from the header of every game-state packet. In this class it is read back only
    /// as text, through getGameStageString.
    /// </summary>
    public static ServerState serverState;                  // game state
    /// <summary>
    /// Copied from the chosen server in BeginConnect. isTeamGame, isZombieGame,
    /// isAutoRespawnEnabled and getGameTypeString all branch on it.
    /// </summary>
    public static MultiGameType gameType;           // ctf, tdm, dm

    /// <summary>
    /// When null, sendPackets_Playing sends a zero-filled state, and the server's health value is
    /// not applied.
    /// </summary>
    public Character localPlayer;       // locally controlled

    /// <summary>
    /// Counts datagrams that passed the sender check in receivePackets. The count is raised before
    /// parsing, so packets that later fail the length or checksum check are included.
    /// </summary>
    public static int stat_totalSVPacketsReceived;

    /// <summary>
    /// Created by the static field initializer when the type is first used. Static callbacks such
    /// as onTankShoot and onGoToMenu reach instance state through it.
    /// </summary>
    public static NetGame Singleton = new NetGame();

    /// <summary>
    /// One entry per remote player ID. registerNetPlayer adds entries while game state is parsed,
    /// and removePlayersMarkedForDelete prunes them at the end of every parsed message.
    /// </summary>
    public List<NetPlayer> netPlayers = new List<NetPlayer>();      // other characters that receive/send state
    public NetEventsQueue eventsQueue = new NetEventsQueue();
    /// <summary>
    /// Starts at zero, so the first updateNetGame call that gets past the Offline check runs
    /// onEvery5Seconds straight away.
    /// </summary>
    private float delayUntilNext_every5seconds = 0f;
    /// <summary>
    /// Reset to zero whenever a datagram from the server endpoint is accepted, and otherwise grows
    /// by frame time. While Playing it is shown only as debug text.
    /// </summary>
    public float timeSinceLastServerPacket = 0f;
    public static ServerInfo chosenServer;
    private List<NetPhysObj> syncedByMe = new List<NetPhysObj>();    // the list of net phys objects that are currently being sent out by me
    private List<NetPhysObj> allPhysObjs = new List<NetPhysObj>();   // the list of all spawned net phys objects

    /// <summary>
    /// Highest server event index applied so far. parsePendingServerEvents skips any event at or
    /// below it, and sendPackets_Playing echoes it as an unsigned 16-bit value. The Spawning step
    /// resets it to zero at the start of each game.
    /// </summary>
    private int lastAckedServerEvent = 0;
    public static NetGameState state = NetGameState.Offline;// net game state
    public static bool bVehiclesEnabled = true;

    /// <summary>
    /// Set by setupUDPClient. Every send targets it, and receivePackets drops any datagram whose
    /// sender endpoint does not equal it.
    /// </summary>
    private IPEndPoint remoteEndPoint = null;
    private System.Net.Sockets.UdpClient client = null;

    private string targetIP = null;
    private int targetPort = 0;

    /// <summary>
    /// One countdown shared by the connect, disconnect and play send paths. updateNetGame lowers it
    /// by frame time, and a send happens only once it reaches zero or below.
    /// </summary>
    private float timeUntilNextPacket = 0f;

    /// <summary>
    /// Drawn once per BeginConnect from seedRandom. It is written right after the header slots of
    /// every connect, disconnect and play packet.
    /// </summary>
    private int randomSeed = 0;
    /// <summary>
    /// Taken from G2C_Connected while Connecting. It goes back to the server as a 16-bit signed
    /// value in every play packet.
    /// </summary>
    private int clientID = 0;
    private System.Random seedRandom;

    /// <summary>
    /// Flipped once for each applied SE_Teleport event. It is sent as the RESPAWN_PINGPONG flag in
    /// every play packet, so the bit alternates with each teleport this client has applied.
    /// </summary>
    private bool bRespawnPingPong = false;

    /// <summary>
    /// Filled by setupUDPClient. The V6 address is the IPv4 address mapped into IPv6 form, and it
    /// is set only on the IPv6 path.
    /// </summary>
    IPAddress serverIPAdrV4;
    IPAddress serverIPAdrV6;

    /// <summary>
    /// Seeds the generator from Unity's frame count at the moment of construction. BeginConnect
    /// later draws randomSeed from it.
    /// </summary>
    public NetGame()
    {
        seedRandom = new System.Random(UnityEngine.Time.frameCount);
    }

    public void destroyAllDoors()
    {
        // FindObjectsOfType returns only active objects, so doors that are currently deactivated
        // are left in place.
        Door[] doors = MonoBehaviour.FindObjectsOfType<Door>();
        for (int i = 0; i < doors.Length; i++)
        {
            UnityEngine.Object.Destroy(doors[i].gameObject);
        }
    }

    public void destroyAllItems()
    {
        // Pickups hidden by SE_RemoveItem are deactivated rather than destroyed, so this search
        // does not find them.
        ItemPickup[] items = MonoBehaviour.FindObjectsOfType<ItemPickup>();
        for (int i = 0; i < items.Length; i++)
        {
            UnityEngine.Object.Destroy(items[i].gameObject);
        }
    }

    public void destroyAllItemsAndDoors()
    {
        destroyAllDoors();
        destroyAllItems();
    }

    /// <summary>
    /// Each NetPlayer gets its own Clear call before the list is emptied, and the client events
    /// queue is emptied too. lastAckedServerEvent, the UDP client and the endpoint are left as they
    /// are.
    /// </summary>
    private void clearNetGame()
    {
        // this is called when we disconnect for any reason
        if (localPlayer != null)        // destroy local player
        {
            UnityEngine.Object.Destroy(localPlayer.gameObject);
        }

        for (int i = 0; i < netPlayers.Count; i++)
        {
            netPlayers[i].Clear();
        }

        netPlayers.Clear();             // clear internal net players list

        eventsQueue.Clear();
        state = NetGameState.Offline;
    }

    /// <summary>
    /// Linear scan that returns the first player with this ID, or null. It runs once per listed
    /// player in every game-state packet, so the work grows with the square of the player count.
    /// </summary>
    private NetPlayer findNetPlayer(int playerID)
    {
        for (int i = 0; i < netPlayers.Count; i++)
        {
            NetPlayer np = netPlayers[i];
            if (np.playerID == playerID)
            {
                return np;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the existing NetPlayer for this ID with created set to false. Otherwise it spawns a
    /// Knubles character at the origin, randomizes any blocky model and clothes components on it,
    /// and attaches a NetPlayer linked both ways with its Character. The new player is appended to
    /// netPlayers with created set to true, and the caller uses that flag to snap the character to
    /// its first reported position.
    /// </summary>
    private NetPlayer registerNetPlayer(int playerID, out bool created)
    {
        NetPlayer np = findNetPlayer(playerID);
        if (np != null)
        {
            created = false;
            return np;
        }

        // network players are always knubles for now
        CharacterType newType = CharacterType.Knubles;

        // Spawned at the origin. The game-state parse moves it right away, because created is
        // true.
        GameObject netPlayerGO = CharactersManager.instance.spawnCharacter(newType, 
                                                                           Vector3.zero,
                                                                           false, 
                                                                           false);

        // for battle royale
        BlockyCharacter blockyChar = netPlayerGO.GetComponent<BlockyCharacter>();
        if(blockyChar != null)
        {
            blockyChar.SetRandomModel();
        }

        CharacterClothes clothes = netPlayerGO.GetComponent<CharacterClothes>();
        if(clothes != null)
        {
            clothes.SetRandomClothes();
        }
        // end for battle royale

        NetPlayer newNp = netPlayerGO.AddComponent<NetPlayer>();
        // The ID set here is the key that findNetPlayer and all later game-state records use to
        // find this entry.
        newNp.playerID = playerID;
        newNp.go = netPlayerGO;
        newNp.ch = newNp.go.GetComponent<Character>();
        // in network game we can't have more sprint speed otherwise prediction will be inconsistent
        newNp.ch.bSprintLimitEnabled = false;
        // try to associate netplayer with character
        newNp.ch.myNetPlayer = newNp;
        newNp.inp = netPlayerGO.GetComponent<CharacterInput>();
        netPlayers.Add(newNp);

        created = true;
        return newNp;
    }

    /// <summary>
    /// Queues a shoot event carrying the vehicle's networked ID. It makes no connection-state
    /// check, so the event is queued even while offline.
    /// </summary>
    internal static void onTankShoot(Vehicle v)
    {
        if(NetGame.Singleton != null)
        {
            NetGame.Singleton.eventsQueue.addEvent_TankShoot(v.networkedID);
        }
    }

    /// <summary>
    /// Offline, the text is only echoed into the local chat in green with a duration argument of
    /// 500. Otherwise it goes through onLocalPlayerSay to be queued for the server.
    /// </summary>
    internal static void OnLocalPlayerChatSay(string text)
    {
        if (NetGame.state == NetGameState.Offline)
        {
            System_HUD.singleton.uiHud.CHAT_OUTPUT(text, Color.green, 500f);
            return;
        }

        NetGame.Singleton.onLocalPlayerSay(text);
    }

    /// <summary>
    /// Empty or space-only text is never queued.
    /// </summary>
    private void onLocalPlayerSay(string text)
    {
        if(text.Length == 0)
        {
            return;
        }

        bool bHasNonSpace = false;
        // Only the plain space character counts as blank. "   " is dropped, while a string of
        // tabs, or " a", is queued.
        for(int i = 0; i < text.Length; i++)
        {
            if(text[i] != ' ')
            {
                bHasNonSpace = true;
                break;
            }
        }

        if(!bHasNonSpace)
        {
            return;
        }

        eventsQueue.addEvent_LocalPlayerSay(text);
    }
    
    /// <summary>
    /// Always targets NetworkSettings.MASTER_IP; only the port comes from the chosen server.
    /// targetIP and targetPort must be set before setupUDPClient reads them. Switching to
    /// Connecting makes the next updateNetGame start sending connect packets, and a fresh
    /// randomSeed is drawn for the session.
    /// </summary>
    public void BeginConnect(ServerInfo si)
    {
        targetIP = NetworkSettings.MASTER_IP;
        targetPort = si.port;
        chosenServer = si;
        gameType = chosenServer.netGameType;

        setupUDPClient();

        state = NetGameState.Connecting;

        randomSeed = seedRandom.Next();
    }

    /// <summary>
    /// Builds remoteEndPoint and the UdpClient from targetIP and targetPort. Without the IPv6
    /// setting, an IPv4 socket targets the address directly. With it, the address is mapped into
    /// IPv6 form and an IPv6 socket is used, so the endpoint and the later sender comparison are
    /// both in mapped form. IPAddress.Parse throws on a malformed targetIP.
    /// </summary>
    public void setupUDPClient()
    {
        serverIPAdrV4 = IPAddress.Parse(targetIP);

        if (!NetworkSettings.useIPV6Hack())
		{
            System.Net.Sockets.AddressFamily addressFamilyToUse = System.Net.Sockets.AddressFamily.InterNetwork;
            remoteEndPoint = new IPEndPoint(serverIPAdrV4, targetPort);
            client = new System.Net.Sockets.UdpClient(addressFamilyToUse);
        }
        else
        {
            serverIPAdrV6 = NetExtensions.MapToIPv6(serverIPAdrV4);
            remoteEndPoint = new IPEndPoint(serverIPAdrV6, targetPort);
            System.Net.Sockets.AddressFamily addressFamilyToUse = System.Net.Sockets.AddressFamily.InterNetworkV6;
			client = new System.Net.Sockets.UdpClient(addressFamilyToUse);
        }

        // If setting IPv6Only fails, the catch logs a note and the four diagnostic logs below are
        // skipped. The socket and endpoint built above remain in place either way.
        try
        {
			// It is needed in windows to allow IPV4 traffic
            client.Client.SetSocketOption(System.Net.Sockets.SocketOptionLevel.IPv6, System.Net.Sockets.SocketOptionName.IPv6Only, 0);
            Debug.Log("client.AddressFamily " + client.Client.AddressFamily);
            Debug.Log("client.ProtocolType " + client.Client.ProtocolType);
            Debug.Log("Socket.SupportsIPv6 " + System.Net.Sockets.Socket.SupportsIPv6);
            Debug.Log("Socket.SupportsIPv4 " + System.Net.Sockets.Socket.SupportsIPv4);
        }
        catch
        {
            UnityEngine.Debug.Log("setupUDPClient: Failed to unset IPv6Only. Linux and Mac have this option off by default.");
        }
    }

    /// <summary>
    /// Reports a hit only when the owner has a non-null myPC, so rockets owned by remote characters
    /// are not reported from this client. other must be non-null, because its net client ID is
    /// read.
    /// </summary>
    internal void onRocketHitCharacter(WeaponManager wpMag, Character owner, Character other, int dam)
    {
        if (owner == null)
        {
            return;
        }

        if (owner.myPC == null)
        {
            return;
        }

        this.eventsQueue.addEvent_MyRocketHitPlayer(other.getNetClientId(), dam);
    }

    /// <summary>
    /// Walks netPlayers once, stepping i back after each RemoveAt so the element that slides into
    /// slot i is still checked. Entries Unity reports as null are just removed. Entries still
    /// marked after a game-state parse were not listed by the server this time, so they are removed
    /// and their GameObjects destroyed. Example: with [A, B marked, C], B is removed at i=1, i
    /// drops to 0 and rises to 1, and C is checked next.
    /// </summary>
    private void removePlayersMarkedForDelete()
    {
        for (int i = 0; i < netPlayers.Count; i++)
        {
            if (netPlayers[i] == null)  // check if GO was destroyed by something else
            {
                netPlayers.RemoveAt(i);
                i--;
            }
            else if (netPlayers[i].bMarkedForDelete)
            {
                NetPlayer toRemove = netPlayers[i];
                netPlayers.RemoveAt(i);
                i--;

                UnityEngine.Object.Destroy(toRemove.gameObject);
            }
        }
    }

    internal void SendItemSpawn(int count, ItemType itemType, Vector3 position)
    {
        eventsQueue.addEvent_ItemSpawn(count, itemType, position);
    }

    /// <summary>
    /// Sends the pickup's net ID together with its current world position.
    /// </summary>
    internal void OnItemDropped(ItemPickup it)
    {
        eventsQueue.addEvent_ItemDropped(it.netPickupID, it.transform.position);
    }

    /// <summary>
    /// Sends two disconnect packets back to back, then clears local state.
    /// forceSendPacketDisconnectMe returns quietly when there is no socket or endpoint and catches
    /// send errors, so clearNetGame still runs when nothing could be sent.
    /// </summary>
    public static void onGoToMenu()
    {
        if (NetGame.Singleton != null)
        {
            NetGame.Singleton.forceSendPacketDisconnectMe();
            NetGame.Singleton.forceSendPacketDisconnectMe();
            NetGame.Singleton.clearNetGame();
        }
    }

    internal void OnItemPickedUp(ItemPickup it)
    {
        Core.DebugLog("NetGame::OnItemPickedUp: NetPickupID is " + it.netPickupID);

        eventsQueue.addEvent_ItemPickedUp(it.netPickupID);
    }

    /// <summary>
    /// The team and zombie variants pass their counts straight to the HUD. Unlike
    /// updateAliveNumber, they cache nothing.
    /// </summary>
    private void updateAliveNumberTeam(int redsAlive, int redsTot, int bluesAlive, int bluesTot)
    {
        System_HUD.singleton.uiHud.UpdatePlayerNumTeam(redsAlive, redsTot, bluesAlive, bluesTot);
    }

	private void updateAliveNumberZombie(int zombiesAlive, int zombiesTot, int survivorsAlive, int survivorsTot)
	{
		System_HUD.singleton.uiHud.UpdatePlayerNumZombie(zombiesAlive, zombiesTot, survivorsAlive, survivorsTot);
	}

    /// <summary>
    /// Caches both counts so SE_NotifDeath, which carries only the alive count, can reuse the last
    /// total. The HUD receives the number of dead players as the kill count too: with 20 total and
    /// 14 alive, dead and kills are both 6.
    /// </summary>
    private void updateAliveNumber(int alive, int tot)
    {
        lastTotalPlayers = tot;
        lastAlivePlayers = alive;

        int dead = tot - alive;
        int kills = dead;

        System_HUD.singleton.uiHud.UpdatePlayerNum(alive, kills, tot, dead);
    }

    internal void requestRespawnAtPos(Vector3 pos)
    {
        eventsQueue.addEvent_RequestRespawnAtPos(pos);
    }

    /// <summary>
    /// Only hits dealt by localPlayer on someone else are reported; remote attackers and
    /// self-damage return early. victim must be non-null when a hit is reported.
    /// </summary>
    internal void onCharacterHitCharacter(Character attacker, Character victim, int dmg)
    {
        if (attacker != localPlayer)
        {
            return;
        }

        if (attacker == victim)
        {
            return;
        }

        eventsQueue.addEvent_HitPlayer(victim.getNetClientId(), dmg);
    }

    /// <summary>
    /// True for the two endless modes and for the no-fighting mode. Every other game type returns
    /// false, including both round modes and zombies.
    /// </summary>
    internal static bool isAutoRespawnEnabled()
    {
        if (gameType == MultiGameType.ENDLESS_DM)
        {
            return true;
        }

        if (gameType == MultiGameType.ENDLESS_TDM)
        {
            return true;
        }

        if (gameType == MultiGameType.NOFIGHTING)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Receives before sending, so a G2C_Connected handled here switches state first.
    /// sendPackets_Connecting still runs in the same call whatever the new state is, limited only
    /// by timeUntilNextPacket.
    /// </summary>
    public void updateNetGame_Connecting()
    {
        receivePackets();
        sendPackets_Connecting();
    }

    /// <summary>
    /// Ignored unless Playing. The items are sent tagged with this client's ID.
    /// </summary>
    public void onLocalPlayerDeathDropItems(ItemOnList[] items)
    {
        if(state != NetGameState.Playing)
        {
            return;
        }

        eventsQueue.addEvent_ClientSpawnItemsList(clientID, items);
    }

    /// <summary>
    /// Returns the first non-null player whose name is null or empty. Entries Unity has destroyed
    /// compare equal to null and are skipped.
    /// </summary>
    private NetPlayer findFirstNetPlayerWithoutNameSet()
    {
        for (int i = 0; i < netPlayers.Count; i++)
        {
            NetPlayer np = netPlayers[i];

            if (np == null)
            {
                continue;
            }

            if (np.playerName == null)
            {
                return np;
            }

            if (np.playerName.Length == 0)
            {
                return np;
            }
        }

        return null;
    }

    /// <summary>
    /// Asks the server for at most one missing player name per call, and none while a name request
    /// is already pending in the queue. Names come back through SE_NotifyAboutClientName, which
    /// fills playerName, so later calls move on to the next unnamed player. With three unnamed
    /// players, the requests take at least three calls, about 15 seconds.
    /// </summary>
    public void onEvery5Seconds()
    {
        if (state != NetGameState.Playing)
        {
            return;
        }

        NetPlayer unnamedPlayer = this.findFirstNetPlayerWithoutNameSet();
        if (unnamedPlayer != null)
        {
            if (!this.eventsQueue.hasPendingEventOfType((int)ClientEvent.CE_RequestClientName))
            {
                eventsQueue.addEvent_RequestClientName(unnamedPlayer.playerID);
            }
        }
    }

    /// <summary>
    /// timeSinceLocalPlayerIsAlive counts seconds of continuous life and drops to zero whenever the
    /// local player is missing or dead. It is updated before receivePackets, so the game-state
    /// parse sees this frame's value. Receiving comes before sending, so an ack index or ping-pong
    /// flip applied this frame goes out in this frame's packet if the timer allows.
    /// </summary>
    public void updateNetGame_Playing()
    {
        if (localPlayer == null)
        {
            this.timeSinceLocalPlayerIsAlive = 0f;
        }
        else if (localPlayer.isAlive())
        {
            this.timeSinceLocalPlayerIsAlive += Time.deltaTime;
        }
        else
        {
            this.timeSinceLocalPlayerIsAlive = 0f;
        }

        receivePackets();
        sendPackets_Playing();
    }

    /// <summary>
    /// Per-frame entry point. All timers are lowered before the state dispatch. Spawning lasts a
    /// single call: it re-enables vehicles, resets the server-event ack index, spawns the local
    /// character if needed, queues a team-assign request and moves to Playing. The first play
    /// packet therefore already carries that request.
    /// </summary>
    public void updateNetGame()
    {
        if (state == NetGameState.Offline)
        {
            return;
        }

        if (
            NetGame.Singleton != null &&
            NetGame.state == NetGameState.Playing
           )
        {
            string currentTimeSinceLastReceivedPacketTXT = "Time since last server packet: " + NetGame.Singleton.timeSinceLastServerPacket + "s";
            System_DbgTxt.AddDbgTxt(currentTimeSinceLastReceivedPacketTXT);
            System_DbgTxt.AddDbgTxt("Last acked S2C " + this.lastAckedServerEvent + ", last acked C2S " + this.eventsQueue.lastAckedIndex);
        }

        timeSinceLastServerPacket += Time.deltaTime;
        // At 60 frames per second, a 0.125 s reset reaches zero or below on the eighth frame (8 ×
        // 0.0167 ≈ 0.133 s). That gives about 7.5 play packets a second, because the send methods
        // reset the timer to a flat value and drop any overshoot.
        timeUntilNextPacket -= Time.deltaTime;
        delayUntilNext_every5seconds -= Time.deltaTime;
        
        // Resets to a flat 5 s instead of adding, so any overshoot past zero is lost and the real
        // period is slightly above 5 s.
        if(delayUntilNext_every5seconds < 0)
        {
            onEvery5Seconds();
            delayUntilNext_every5seconds = 5f;
        }

        if (state == NetGameState.Connecting)
        {
            updateNetGame_Connecting();
        }
        else if (state == NetGameState.Playing)
        {
            updateNetGame_Playing();
        }
        else if (state == NetGameState.Spawning)
        {
            bVehiclesEnabled = true;
            lastAckedServerEvent = 0;

            System_GameMode_BR.doCharacterSpawnIfNeeded();

            eventsQueue.addEvent_RequestTeamAssign();

            state = NetGameState.Playing;
        }
    }

    internal void sendAddHealth(int healthToAdd)
    {
        eventsQueue.addEvent_Heal(healthToAdd);
    }

    internal void OnDoorStartedOpening(int doorID)
    {
        eventsQueue.addEvent_DoorStartedOpening(doorID);
    }

    internal void OnDoorStartedClosing(int doorID)
    {
        eventsQueue.addEvent_DoorStartedClosing(doorID);
    }

    /// <summary>
    /// Asks the server for the box's contents. The reply arrives as SE_BoxContents and is applied
    /// to the box with the same netBoxID.
    /// </summary>
    internal void onBoxOpened(BoxOfItems b)
    {
        eventsQueue.addEvent_GetBoxContents(b.netBoxID);
    }

    internal void onLocalPlayerTryTakeItemFromChest(BoxOfItems b, ItemType t, int count)
    {
        eventsQueue.addEvent_TryToTakeItemFromChest(b.netBoxID, t, count);
    }

    internal void onLocalPlayerTryAddItemToChest(BoxOfItems b, ItemType t, int count)
    {
        eventsQueue.addEvent_TryToAddItemToChest(b.netBoxID, t, count);
    }

    internal static string getGameStageString()
    {
        return serverState.ToString();
    }

    /// <summary>
    /// Five game types get display names; any other type falls back to its enum name.
    /// </summary>
    internal static string getGameTypeString()
    {
        if(gameType == MultiGameType.ROUNDS_DM)
        {
            return "DeathMatch Rounds";
        }

        if (gameType == MultiGameType.ROUNDS_TDM)
        {
            return "TeamDeathMatch Rounds";
        }

        if (gameType == MultiGameType.ENDLESS_DM)
        {
            return "DeathMatch Endless Respawn";
        }

        if (gameType == MultiGameType.ENDLESS_TDM)
        {
            return "TeamDeathMatch Endless Respawn";
        }

        if (gameType == MultiGameType.NOFIGHTING)
        {
            return "Peace";
        }

        return gameType.ToString();
    }

    internal static bool isZombieGame()
    {
        if (gameType == MultiGameType.ROUNDS_ZOMBIES)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Zombie rounds are not team games here, so callers such as the SE_NotifDeath branch test
    /// isTeamGame and isZombieGame separately.
    /// </summary>
    internal static bool isTeamGame()
    {
        if(gameType == MultiGameType.ENDLESS_TDM)
        {
            return true;
        }

        if (gameType == MultiGameType.ROUNDS_TDM)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Ignored while offline, so AFK reports are queued only during a session.
    /// </summary>
    internal static void onAFKTimeReached(int seconds)
    {
        if (NetGame.state == NetGameState.Offline)
        {
            return;
        }

        if (NetGame.Singleton == null)
        {
            return;
        }

        NetGame.Singleton.eventsQueue.addEvent_AFKTimeReached(seconds);
    }


    /// <summary>
    /// Goes through NetGame.Singleton rather than this, so the event lands on the shared queue.
    /// </summary>
    internal void onBuildablePlaced(BuildableType t, int lX, int lY, int lZ, int chosenRotIndex)
    {
        NetGame.Singleton.eventsQueue.addEvent_PlacedBuildable(t, lX, lY, lZ, chosenRotIndex);
    }

    /// <summary>
    /// Uses the weapon being switched to when a switch is pending (getNextWeaponID is not -1),
    /// otherwise the current weapon. Its item type is reported with the buildable's net ID. Nothing
    /// happens if either singleton is missing.
    /// </summary>
    internal static void onBuildableHitByLocalPlayer(Character character, int netBuildID)
    {
        if(WeaponManager.Singleton == null)
        {
            return;
        }

        if(NetGame.Singleton == null)
        {
            return;
        }

        int weaponIndex = character.getNextWeaponID();
        if(weaponIndex == -1)
        {
            weaponIndex = character.getCurWeaponID();
        }

        ItemType weaponItemType = WeaponManager.Singleton.getItemTypeForWeaponIndex(weaponIndex);

        NetGame.Singleton.eventsQueue.addEvent_BuildableHitByPlayer(netBuildID, weaponItemType);
    }

    /// <summary>
    /// Removes the object from both lists. List.Remove does nothing for a list that does not hold
    /// it.
    /// </summary>
    public void onNetPhysDestroyed(NetPhysObj obj)
    {
        syncedByMe.Remove(obj);
        allPhysObjs.Remove(obj);
    }

    /// <summary>
    /// Unity-destroyed objects compare equal to null. This drops them from both lists, stepping i
    /// back after each removal, before sendPhysState and parsePhysState walk the lists.
    /// </summary>
    void removeNullObjsForSafety()
    {
        for (int i = 0; i < syncedByMe.Count; i++)
        {
            if (syncedByMe[i] == null)
            {
                syncedByMe.RemoveAt(i);
                i--;
            }
        }

        for (int i = 0; i < allPhysObjs.Count; i++)
        {
            if (allPhysObjs[i] == null)
            {
                allPhysObjs.RemoveAt(i);
                i--;
            }
        }
    }

    /// <summary>
    /// Instantiates the prefab for modelID at the given position and Euler angles, and adds a
    /// NetPhysObj carrying the server's ID. tgPos and tgQuat start equal to the spawn transform, so
    /// the object's targets match where it appeared until phys state updates them. An unknown model
    /// is logged and skipped, but the caller has already counted the event as applied.
    /// </summary>
    void netSpawnPhys(int netPhysID, int modelID, float x, float y, float z, float pitch, float yaw, float roll)
    {
        GameObject prefab = NetPhysModelsManager.getPrefabSave(modelID);
        if (prefab == null)
        {
            Debug.Log("netSpawnPhys: failed to instantiate model " + modelID + "!");
            return;
        }

        GameObject spawnedGO = UnityEngine.Object.Instantiate(prefab);
        NetPhysObj spawnedNetPhys = spawnedGO.AddComponent<NetPhysObj>();
        spawnedNetPhys.netPhysID = netPhysID;

        spawnedNetPhys.transform.position = new Vector3(x, y, z);
        spawnedNetPhys.transform.eulerAngles = new Vector3(pitch, yaw, roll);
        spawnedNetPhys.tgPos = spawnedNetPhys.transform.position;
        spawnedNetPhys.tgQuat = spawnedNetPhys.transform.rotation;

        allPhysObjs.Add(spawnedNetPhys);
    }

    /// <summary>
    /// Writes a byte count, then, for each object this client simulates, a 16-bit ID and four
    /// vectors through writeHalfVec: position, Euler angles, linear velocity and angular velocity.
    /// The loop runs over the same cast count that was written, so the count and the entries agree.
    /// </summary>
    private void sendPhysState(System.IO.BinaryWriter bw)
    {
        removeNullObjsForSafety();

        // here we send states for objects synchronized by us (locally simulated objects controlled by us)
        byte totalSyncedByMe = (byte)syncedByMe.Count;
        bw.Write(totalSyncedByMe);
        for (int i = 0; i < totalSyncedByMe; i++)
        {
            NetPhysObj physObj = syncedByMe[i];
            Transform tx = physObj.transform;
            Vector3 pos = tx.position;
            Vector3 euAngles = tx.eulerAngles;
            bw.Write((UInt16)physObj.netPhysID);
            BinaryUtils.writeHalfVec(bw, pos);
            BinaryUtils.writeHalfVec(bw, euAngles);
            BinaryUtils.writeHalfVec(bw, physObj.rb.velocity);
            BinaryUtils.writeHalfVec(bw, physObj.rb.angularVelocity);
        }
    }

    /// <summary>
    /// Reads two sections. The first lists the IDs this client should simulate: syncedByMe is
    /// rebuilt from them, after every known object saves its previous ownership in bPrevSyncedByMe.
    /// The second carries full states for objects the server simulates, which update only targets
    /// and stored velocities. IDs with no local object are still read through, so the stream stays
    /// aligned.
    /// </summary>
    private void parsePhysState(System.IO.BinaryReader br)
    {
        removeNullObjsForSafety();

        // here we parse states for objects synchronized by us (locally simulated objects controlled by us)
        int totalSyncedByMeServer = br.ReadByte();

        // mark objects that are no longer controlled by us
        syncedByMe.Clear();
        for (int i = 0; i < allPhysObjs.Count; i++)
        {
            NetPhysObj obj = allPhysObjs[i];
            obj.bPrevSyncedByMe = obj.bSyncedByMe;
            obj.bSyncedByMe = false;
        }

        // An object is simulated locally only while its ID appears in this list. One left out
        // stays unowned until it is listed again.
        for (int i = 0; i < totalSyncedByMeServer; i++)
        {
            int spawnedNetPhysID = br.ReadUInt16();
            
            NetPhysObj foundNetObj = this.findNetPhysObj(spawnedNetPhysID);
            
            if (foundNetObj != null)
            {
                if (foundNetObj.bPrevSyncedByMe == false)
                {
                    // Take control over it if we have just taken control over it
                    // so it doesn't lag because last velocity is so small
                    foundNetObj.rb.velocity = foundNetObj.velocity;
                    foundNetObj.rb.angularVelocity = foundNetObj.angularVelocity;
                }

                foundNetObj.bSyncedByMe = true;
                syncedByMe.Add(foundNetObj);
            }
        }

        // here we parse states for objects synchronized by server (server controls them fully)
        int totalNotSyncedByMeOnServer = br.ReadByte();
        // Twelve values per entry: position, Euler angles, linear velocity and angular velocity,
        // each as x, y, z through readHalf. This is the same order sendPhysState writes.
        for (int i = 0; i < totalNotSyncedByMeOnServer; i++)
        {
            int spawnedNetPhysID = br.ReadUInt16();
            float x = BinaryUtils.readHalf(br);
            float y = BinaryUtils.readHalf(br);
            float z = BinaryUtils.readHalf(br);
            float pitch = BinaryUtils.readHalf(br);
            float yaw = BinaryUtils.readHalf(br);
            float roll = BinaryUtils.readHalf(br);
            float velX = BinaryUtils.readHalf(br);
            float velY = BinaryUtils.readHalf(br);
            float velZ = BinaryUtils.readHalf(br);
            float angularVelX = BinaryUtils.readHalf(br);
            float angularVelY = BinaryUtils.readHalf(br);
            float angularVelZ = BinaryUtils.readHalf(br);

            NetPhysObj foundNetObj = this.findNetPhysObj(spawnedNetPhysID);

            if (foundNetObj != null)
            {
                foundNetObj.setTargetPos(x, y, z);
                foundNetObj.setTargetEU(pitch, yaw, roll);
                // These velocities are kept on the NetPhysObj, not on its rigidbody. They reach
                // the rigidbody only when this client later takes control of the object, in the
                // first section above.
                foundNetObj.velocity = new Vector3(velX, velY, velZ);
                foundNetObj.angularVelocity = new Vector3(angularVelX, angularVelY, angularVelZ);
            }
        }
    }

    /// <summary>
    /// First object with the ID, or null. It is a linear scan over allPhysObjs.
    /// </summary>
    private NetPhysObj findNetPhysObj(int netPhysID)
    {
        for(int i = 0; i < allPhysObjs.Count; i++)
        {
            NetPhysObj physObj = allPhysObjs[i];
            if(physObj.netPhysID == netPhysID)
            {
                return physObj;
            }
        }

        return null;
    }

    /// <summary>
    /// Handles at most one datagram per call, so a backlog drains one packet per frame. If Receive
    /// throws, it is tried once more with the endpoint preset to remoteEndPoint, and a second
    /// failure ends the call silently. Datagrams from any other sender are dropped before the
    /// counters change. Exceptions thrown while parsing are not caught here.
    /// </summary>
    public void receivePackets()
    {
        if (client.Available > 0)
        {
            IPEndPoint serverClientResponseEP = null;
            byte[] data;
            try
            {
                data = client.Receive(ref serverClientResponseEP);
            }
            catch(Exception)
            {
                serverClientResponseEP = remoteEndPoint;
                try
                {
                    data = client.Receive(ref serverClientResponseEP);
                }
                catch (Exception)
                {
                    return;
                }
            }

            // Endpoints compare by address and port, so on the IPv6 path the sender must show up
            // in the same mapped form used for remoteEndPoint.
            if (serverClientResponseEP == null || !serverClientResponseEP.Equals(remoteEndPoint))
            {
                return;
            }
            
            stat_totalSVPacketsReceived++;
            timeSinceLastServerPacket = 0f;

            System.IO.BinaryReader br = new System.IO.BinaryReader( new System.IO.MemoryStream( data ) );

            this.parseServerMessage(br, data);
        }
    }

    /// <summary>
    /// Seconds the local player has been continuously alive, maintained by updateNetGame_Playing.
    /// </summary>
    float timeSinceLocalPlayerIsAlive = 0f;

    /// <summary>
    /// Last values given to updateAliveNumber. lastTotalPlayers is reused when a death notice
    /// carries only the alive count.
    /// </summary>
    private int lastTotalPlayers = 0;
    private int lastAlivePlayers = 0;

    /// <summary>
    /// Cleared at the start of each message and set to the listed-player count during game-state
    /// parsing. It is appended to error and warning text to show how far parsing got.
    /// </summary>
    string playersInfoStr = string.Empty;

    /// <summary>
    /// Every datagram starts with a 7-byte header: a type byte, an unsigned 16-bit length and an
    /// unsigned 32-bit checksum. The length must equal the whole datagram and the checksum must
    /// match, or an exception is thrown. The body is then handled by type, and unknown types throw.
    /// Unread trailing bytes are only logged, and removePlayersMarkedForDelete runs after every
    /// message that gets that far.
    /// </summary>
    private void parseServerMessage(System.IO.BinaryReader br, byte[] bytes)
    {
        int messageType = br.ReadByte();
        int messageLen = br.ReadUInt16();
        // The length counts the header too: a 120-byte datagram must carry 120 here, or parsing
        // stops with an exception.
        if(messageLen != br.BaseStream.Length)
        {
            throw new System.Exception("The Len field in message header was invalid");
        }
        
        playersInfoStr = string.Empty;
        G2C msgType = (G2C)messageType;

        uint CRC32ReadFromPacket = br.ReadUInt32();

        unchecked
        {
            // The checksum is computed from offset 7, the first byte after the header, up to
            // messageLen, and compared with the value read from the header.
            uint CRC32Computed = NetSecurity.crc.ComputeChecksumFromTo(bytes, 7, messageLen);
            if(CRC32ReadFromPacket != CRC32Computed)
            {
                throw new System.Exception("[" + msgType.ToString() + "] Checksum mismatch! " + CRC32ReadFromPacket + " vs " + CRC32Computed + "!");
            }
        }

        // Only the Connecting state acts on this message. The server-assigned ID is kept, state
        // becomes Spawning so the next updateNetGame sets up the player, and the connection is
        // reported as a success. The map name is read just for the log. Repeats while Spawning or
        // Playing are logged and otherwise ignored.
        if (msgType == G2C.G2C_Connected)
        {
            string map = BinaryUtils.readStr(br);
            int id = br.ReadUInt16();
            Core.DebugLog("G2C_Connected: id " + id + ", map " + map + "!");


            if (state == NetGameState.Spawning)
            {
                Core.DebugLog("Connect ack received while  spawning.");
            }
            else if (state == NetGameState.Connecting)
            {
                Core.DebugLog("Connect ack received! Loading game map...");
                state = NetGameState.Spawning;
                this.clientID = id;
                System_Multiplayer.Trigger_OnMultiplayerServerConnectionRequestResult(MultiplayerConnectionRequestResult.Success,
                                                                                      chosenServer);
            }
            else if (state == NetGameState.Playing)
            {
                Core.DebugLog("Duplicate G2C_Connected received while already playing.");
            }
        }
        else if (msgType == G2C.G2C_GameState || msgType == G2C.G2C_GameState_ZLIB ) // main packet in game
        {
            // decompress
            if(msgType == G2C.G2C_GameState_ZLIB)
            {
                // Everything after the 7-byte header is inflated, and br is swapped for a reader
                // over the result. The rest of this branch and the final leftover check then work
                // on the decompressed bytes. For a 300-byte datagram, bytes 7 to 299, 293 in all,
                // are inflated.
                long streamLeft = messageLen - br.BaseStream.Position;
                byte[] dataLeft = br.ReadBytes((int)streamLeft);
                byte[] uncompressedBuffer = Ionic.Zlib.ZlibStream.UncompressBuffer( dataLeft );
                System.IO.MemoryStream decompressedMemStream = new System.IO.MemoryStream(uncompressedBuffer);
                br = new System.IO.BinaryReader(decompressedMemStream);
            }

            // Fixed prefix of every game-state body: total player count, the highest client event
            // the server has acked, the server state, then the local player's health byte.
            int totalPlayers = br.ReadUInt16();
            int ackedClientEvent = br.ReadUInt16();
            serverState = (ServerState)br.ReadByte();

            this.eventsQueue.onEventAcked(ackedClientEvent);  // the event will no longer be relayed in events list

            int localHp = br.ReadByte();

            // The server's health is pushed into the local character only when it differs, so
            // onHealthChange fires on real changes. Reaching zero or below also runs the local
            // death handling.
            if(localPlayer != null)
            {
                if(localPlayer.health != localHp)
                {
                    localPlayer.health = localHp;
                    localPlayer.onHealthChange();
                    if(localPlayer.health <= 0)
                    {
                        bool bShouldDropItems = (timeSinceLocalPlayerIsAlive > 2.0f);
                        bShouldDropItems = false;
                        PlayerCharacter.Singleton.onPlayerDeath(bShouldDropItems);
                    }
                }
            }

            // Every known player is marked first, and each record below unmarks its player. Anyone
            // the server no longer lists is destroyed when parseServerMessage ends.
            int listedPlayers = br.ReadByte();
            for (int i = 0; i < netPlayers.Count; i++)
            {
                netPlayers[i].bMarkedForDelete = true;
            }

            playersInfoStr = "[" + listedPlayers + " players]";

            for (int i = 0; i < listedPlayers; i++)
            {
                // Record layout: ID, three readHalf values in x, z, y order, pitch and yaw, a
                // weapon byte, 16-bit flags and a health byte. Optional vehicle and turret blocks
                // follow, selected by the flags. Those blocks are read in full even when the
                // vehicle or turret is not found locally, which keeps the next record aligned.
                int playerID = br.ReadUInt16();

                float xPos = BinaryUtils.readHalf(br);
                float zPos = BinaryUtils.readHalf(br);

                float ypos = BinaryUtils.readHalf(br);
                float pitch = BinaryUtils.readAngle360AsByte(br);
                float yaw = BinaryUtils.readAngle360AsByte(br);
                int weaponID = br.ReadByte();
                int flags = br.ReadUInt16();
                byte healthByte = br.ReadByte();

                bool created;
                NetPlayer np = registerNetPlayer(playerID, out created);

                AITeam newAITeam = AITeam.None;
                Character chAttached = np.ch;
                Vehicle curVehicle = null;
                NetVehicle nvehicle = null;

                Turret curTurret = null;

                bool bInVehicle = ((flags & (int)GenericStateFlags.IN_VEHICLE) != 0);
                bool bInTurret = ((flags & (int)GenericStateFlags.IN_TURRET) != 0);
                bool bIsPilot = ((flags & (int)GenericStateFlags.IAM_PILOT) != 0);
                // Vehicle block: net ID, pitch, yaw and roll, plus a turret angle when
                // TURRET_ON_VEHICLE_ATTACKED is set. If the remote player is in the vehicle the
                // local player occupies, the local player is detached. A NetVehicle is added on
                // first sight and linked both ways, and its targets take the player's reported
                // position and the vehicle's angles.
                if (bInVehicle)
                {
                    int vehicleNetId = br.ReadUInt16();
                    float vehiclePitch = BinaryUtils.readAngle360AsByte(br);
                    float vehicleYaw = BinaryUtils.readAngle360AsByte(br);
                    float vehicleRoll = BinaryUtils.readAngle360AsByte(br);

                    curVehicle = Vehicle.findByNetVehicleID(vehicleNetId);
                    if (curVehicle != null)
                    {
                        if (curVehicle.isLocalPlayerInside())
                        {
                            curVehicle.detachLocalPlayer();
                        }

                        nvehicle = curVehicle.GetComponent<NetVehicle>();
                        if (nvehicle == null)
                        {
                            nvehicle = curVehicle.gameObject.AddComponent<NetVehicle>();
                            nvehicle.veh = curVehicle;
                            curVehicle.netVeh = nvehicle;
                        }

                        nvehicle.tgPos = new Vector3(xPos, ypos, zPos);
                        Vector3 euAngles = new Vector3(vehiclePitch, vehicleYaw, vehicleRoll);
                        nvehicle.tgRot = Quaternion.Euler(euAngles);
                    }

                    if ((flags & (int)GenericStateFlags.TURRET_ON_VEHICLE_ATTACKED) != 0)
                    {
                        float turretRot = BinaryUtils.readAngle360AsByte(br);
                        if(curVehicle != null)
                        {
                            curVehicle.targetTurretRot = turretRot;
                        }
                    }

                    if (chAttached.currentVehicle != curVehicle)
                    {
                        chAttached.warpToVehicle(curVehicle, 0);
                    }
                }

                // Remounts on every packet while the flag is set. When the flag is clear or the
                // turret is unknown here, a character still on a turret is taken off it.
                if (bInTurret)
                {
                    int turretNetID = br.ReadUInt16();
                    curTurret = Turret.findByNetTurretID(turretNetID);

                    if(curTurret != null)
                    {
                        chAttached.mountToGun(curTurret);
                    }
                }

                if (curTurret == null && chAttached.usingTurret != null)
                {
                    chAttached.removeFromTurret();
                }

                if (nvehicle != np.myNetVehicle)
                {
                    np.myNetVehicle = nvehicle;
                }

                // Team flags are tested in a fixed order, and a later match wins: flags with both
                // PF_Blues and PF_Reds give Reds, and PF_Survivors overrides the other three. No
                // team flag means AITeam.None. The skin is refreshed only when the team actually
                // changes.
                if ((flags & (int)PlayerFlags.PF_Blues) != 0)
                {
                    newAITeam = AITeam.Blues;
                }

                if ((flags & (int)PlayerFlags.PF_Reds) != 0)
                {
                    newAITeam = AITeam.Reds;
                }

                if ((flags & (int)PlayerFlags.PF_Zombies) != 0)
                {
                    newAITeam = AITeam.Zombies;
                }

                if ((flags & (int)PlayerFlags.PF_Survivors) != 0)
                {
                    newAITeam = AITeam.Survivors;
                }

                if(newAITeam != chAttached.team)
                {
                    chAttached.team = newAITeam;
                    chAttached.setupSkinForTeamIfRequired();
                }

                Vector3 posForThisUpdate = new Vector3(xPos, ypos, zPos);
                np.bMarkedForDelete = false;
                np.tgPos = posForThisUpdate;
                np.tgYaw = yaw;
                np.tgPitch = pitch;
                // The received value is the weapon index plus one, as getPlayerWeaponNetID builds
                // it. So 0 becomes -1 and 4 becomes 3.
                np.tgWeapon = weaponID - 1;
                // A change in the RESPAWN_PINGPONG bit, compared with the flags stored from the
                // previous packet, is treated as a respawn. On such a change, or for a player
                // created by this record, the character is placed at the reported position and
                // runs its respawn handling.
                bool bLastFlagSpawnPingPong = ((np.tgFlags & (int)GenericStateFlags.RESPAWN_PINGPONG) != 0);
                bool bNewPingPong = ((flags & (int)GenericStateFlags.RESPAWN_PINGPONG) != 0);
                np.tgFlags = flags;
                if (bLastFlagSpawnPingPong != bNewPingPong || created)
                {
                    np.ch.transform.position = posForThisUpdate;
                    np.ch.handleRespawn(false, false);
                    np.ch.enabled = true;
                    Core.DebugLog("Other player respawn detected!");
                }

                // Health is taken exactly as sent. A positive value re-enables a disabled
                // character along with its Animator.
                np.ch.health = healthByte;
                if(np.ch.health > 0)
                {
                    if(np.ch.enabled == false)
                    {
                        np.ch.enabled = true;

                        // This shouldnt be here but somehow animator thinks hes disabled.
                        Animator anim = np.GetComponent<Animator>();
                        if(anim != null)
                        {
                            anim.enabled = true;
                        }
                    }
                    
                }

                // Outside vehicles and turrets the character is unparented, so its transform is no
                // longer driven by a vehicle or turret parent.
                if(!bInVehicle && !bInTurret)
                {
                    if (np.transform.parent != null)
                    {
                        np.transform.SetParent(null);
                    }
                }
            }

            // One byte says whether a physics-state section follows. The server event list always
            // comes last in the body.
            byte physStateFollows = br.ReadByte();
            if (physStateFollows != 0)
            {
                this.parsePhysState(br);
            }

            this.parsePendingServerEvents(br);
        }
        else if(msgType == G2C.G2C_Disconnect)
        {
            // The reason string decides what happens next. The exact text $reconnect$ makes the
            // main menu connect to the same server on start; any other text is shown there as the
            // starting message. Either way local state is cleared and the MainMenu scene loads.
            Core.DebugLog("Disconnect packet received!");
            string reason = BinaryUtils.readStr(br);
            state = NetGameState.Offline;
            
            clearNetGame();

            if (reason.CompareTo("$reconnect$") == 0)
            {
                Scene_MainMenu.bOnStartConnectTo = true;
                Scene_MainMenu.onStartConnectTo = chosenServer;
                System_LoadScreen.singleton.ShowLoadScreen();
                SceneManager.LoadScene("MainMenu");
            }
            else
            {
                Scene_MainMenu.startingMessage = reason;
                System_LoadScreen.singleton.ShowLoadScreen();
                SceneManager.LoadScene("MainMenu");
            }
        }
        else
        {
            // Unknown types are logged and then thrown, and the exception leaves receivePackets
            // uncaught.
            string errMsg = "[" + msgType.ToString() + "] Unknown message type " + messageType + " with read " + br.BaseStream.Position + " bytes of " + br.BaseStream.Length + playersInfoStr;
            Core.DebugLog(errMsg);
            throw new System.Exception(errMsg);
        }

        // Leftover bytes are only logged; nothing is thrown.
        if (br.BaseStream.Position != br.BaseStream.Length)
        {
            string warnMsg = "[" + msgType.ToString() + "] Error - read only " + br.BaseStream.Position + " bytes of " + br.BaseStream.Length + playersInfoStr + " Header.Len=" + messageLen;
            Core.DebugLog(warnMsg);
        }

        this.removePlayersMarkedForDelete();
    }

    /// <summary>
    /// Reads the event list that trails every game-state packet: a byte count, then (only if the
    /// count is non-zero) an unsigned 16-bit start index, then the events in order. Event i has index
    /// start + i, so a start of 40 with 3 events covers 40, 41 and 42.
    /// </summary>
    private void parsePendingServerEvents(System.IO.BinaryReader br)
    {
        int serverEventsCount = br.ReadByte();          // count
        if (serverEventsCount == 0)
        {
            return;
        }

        // Read as an unsigned 16-bit value, as the client acks with an unsigned 16-bit cast of
        // lastAckedServerEvent.
        int serverStartIndex = br.ReadUInt16();         // start index

        for (int i = 0; i < serverEventsCount;i++)
        {
            // Every event's fields are read before the index test, so the stream stays aligned
            // even for events already applied. Each applied event raises lastAckedServerEvent to
            // its own index. If 41 was applied and events 40 to 42 arrive again, only 42 takes
            // effect.
            int serverEventIndex = i + serverStartIndex;

            byte eventTypeByte = br.ReadByte();
            ServerEvent serverEvent = (ServerEvent)eventTypeByte;

            if(serverEvent == ServerEvent.SE_Teleport)
            {
                // Teleport positions are full 32-bit floats, not the readHalf values used in
                // player records.
                float x = br.ReadSingle();
                float y = br.ReadSingle();
                float z = br.ReadSingle();
                byte serverTeamSet = br.ReadByte();

                Vector3 pos = new Vector3(x, y, z);
                Core.DebugLog("parsePendingServerEvents: teleport event - " + pos + "!");

                // Team bits set the local team, and Reds wins if both team bits are set. The
                // spectator bit becomes the last argument of respawnAt, and the ping-pong flag is
                // flipped once the respawn is done.
                if (serverEventIndex > lastAckedServerEvent)
                {
                    lastAckedServerEvent = serverEventIndex;
                    PlayerCharacter.Singleton.ch.enabled = true;
                    bool bSpecOnDeath = false;
                    if((serverTeamSet & (int)RespawnFlags.RESPAWNFLAG_SPECTATOR) > 0)
                    {
                        bSpecOnDeath = true;
                    }

                    if ( (serverTeamSet & (int)RespawnFlags.RESPAWNFLAG_TEAM_BLUES) > 0)
                    {
                        PlayerCharacter.Singleton.ch.team = AITeam.Blues;
                    }

                    if ( (serverTeamSet & (int)RespawnFlags.RESPAWNFLAG_TEAM_REDS) > 0)
                    {
                        PlayerCharacter.Singleton.ch.team = AITeam.Reds;
                    }

                    PlayerCharacter.Singleton.ch.setupSkinForTeamIfRequired();
                    PlayerCharacter.Singleton.respawnAt(pos.x, pos.y, pos.z, bSpecOnDeath);
                    bRespawnPingPong = !bRespawnPingPong;

                }
            }
            else if (serverEvent == ServerEvent.SE_WarpTo)
            {
                float x = br.ReadSingle();
                float y = br.ReadSingle();
                float z = br.ReadSingle();

                Vector3 pos = new Vector3(x, y, z);
                Core.DebugLog("parsePendingServerEvents: warp event - " + pos + "!");

                // Moves the local player with setPlayerPosition, skipping the team and respawn
                // steps a teleport takes.
                if (serverEventIndex > lastAckedServerEvent)
                {
                    lastAckedServerEvent = serverEventIndex;
                    PlayerCharacter.Singleton.setPlayerPosition(pos);
                }
            }
            else if(serverEvent == ServerEvent.SE_RemoveBuild)
            {
                int buildNetIndex = br.ReadUInt16();

                // Without a BuildSystem nothing is removed, but the event still counts as applied.
                if(serverEventIndex > lastAckedServerEvent)
                {
                    lastAckedServerEvent = serverEventIndex;
                    if (BuildSystem.Singleton != null)
                    {
                        BuildSystem.Singleton.removeBuildableByNetIndex(buildNetIndex);
                    }
                }
            }
            else if(serverEvent == ServerEvent.SE_RemoveItem)
            {
                int removeItemNetIndex = br.ReadUInt16();
                Core.DebugLog("parsePendingServerEvents: SE_RemoveItem - " + removeItemNetIndex + "!");

                // The pickup is deactivated, not destroyed, so a later SE_DropItem with the same
                // ID can show it again.
                if (serverEventIndex > lastAckedServerEvent)
                {
                    lastAckedServerEvent = serverEventIndex;

                    ItemPickup foundItem = ItemPickup.findItemForID(removeItemNetIndex);

                    if (foundItem != null)
                    {
                        foundItem.gameObject.active = false;
                    }
                }
            }
            else if (serverEvent == ServerEvent.SE_NotifDamage_IDNamePos)
            {
                int attackerID = br.ReadUInt16();
                string attackerName = BinaryUtils.readStr(br);
                float x = br.ReadSingle();
                float y = br.ReadSingle();
                float z = br.ReadSingle();

                // Both damage notice types hand the position to Trigger_OnLocalPlayerDamage with
                // DamageSource.Character.
                if (serverEventIndex > lastAckedServerEvent)
                {
                    lastAckedServerEvent = serverEventIndex;
                    System_Characters.Trigger_OnLocalPlayerDamage(new Vector3(x, y, z), DamageSource.Character);
                }
            }
            else if (serverEvent == ServerEvent.SE_NotifDamage_Pos)
            {
                float x = br.ReadSingle();
                float y = br.ReadSingle();
                float z = br.ReadSingle();

                if (serverEventIndex > lastAckedServerEvent)
                {
                    lastAckedServerEvent = serverEventIndex;
					System_Characters.Trigger_OnLocalPlayerDamage(new Vector3(x, y, z), DamageSource.Character);
                }
            }
            else if (serverEvent == ServerEvent.SE_NotifDeath)
            {
                string killerName = BinaryUtils.readStr(br);
                string victimName = BinaryUtils.readStr(br);
                int alivePlayersAfter = br.ReadByte();
                int weaponUsedId = br.ReadUInt16();
                
                // Only games that are neither team nor zombie games update the alive count here,
                // reusing lastTotalPlayers. The weapon ID is index plus one, so 0 looks up index
                // -1, and when no weapon comes back ItemType.None is reported.
                if (serverEventIndex > lastAckedServerEvent)
                {
                    if (!isTeamGame() && !isZombieGame())
                    {
                        updateAliveNumber(alivePlayersAfter, lastTotalPlayers);
                    }

                    lastAckedServerEvent = serverEventIndex;

                    ItemType killerWpItem = ItemType.None;
                    int wpIndex = weaponUsedId - 1;

                    Weapon wep = WeaponManager.Singleton.getWeaponByIndexSafe(wpIndex);
                    if(wep != null)
                    {
                        killerWpItem = wep.itemType;
                    }
                    else
                    {
                        killerWpItem = ItemType.None;
                    }

                    System_Characters.Trigger_OnPlayerDeath(victimName, killerName, killerWpItem);
                }
            }
            else if (serverEvent == ServerEvent.SE_AlivePlayersCount)
            {
                byte currentAlive = br.ReadByte();
                byte currentTotal = br.ReadByte();

                if (serverEventIndex > lastAckedServerEvent)
                {
                    lastAckedServerEvent = serverEventIndex;
                    updateAliveNumber(currentAlive, currentTotal);
                }
            }
            else if (serverEvent == ServerEvent.SE_YouHaveBeenZombified )
            {
                if(serverEventIndex > lastAckedServerEvent )
                {
                    PlayerCharacter.Singleton.onNetEventZombify();
                    lastAckedServerEvent = serverEventIndex;
                }
            }
            else if(serverEvent == ServerEvent.SE_VehicleShoot)
            {
                int vehicleID = br.ReadUInt16();

                // Plays a networked rocket attack on the vehicle with that ID. The event counts as
                // applied even if no such vehicle exists here.
                if(serverEventIndex > lastAckedServerEvent)
                {
                    Vehicle vehicle = Vehicle.findByNetVehicleID(vehicleID);
                    if(vehicle != null)
                    {
                        vehicle.doNetworkedRocketAttack();
                    }

                    lastAckedServerEvent = serverEventIndex;
                }
            }
            else if(serverEvent == ServerEvent.SE_NotifPlayerSuicide)
            {
                string playerName = BinaryUtils.readStr(br);

                if(serverEventIndex > lastAckedServerEvent)
                {
                    lastAckedServerEvent = serverEventIndex;
                    System_HUD.singleton.TriggerKillNotifcation_Custom("Player " + playerName + " commited suicide.");
                }
            }
            else if (serverEvent == ServerEvent.SE_NotifPlayerKilledForInactivity)
            {
                string playerName = BinaryUtils.readStr(br);

                if (serverEventIndex > lastAckedServerEvent)
                {
                    lastAckedServerEvent = serverEventIndex;
                    System_HUD.singleton.TriggerKillNotifcation_Custom("Player " + playerName + " has been killed by System for inactivity.");
                }
            }
            else if(serverEvent == ServerEvent.SE_RequestRespawnPosForTeam)
            {
                byte serverTeamCodeForClient = br.ReadByte();

                // Sets GameMode_Base.playerTeam from the team code, where any code other than Reds
                // or Blues means None, then has the battle royale mode respawn the player.
                if (serverEventIndex > lastAckedServerEvent)
                {
                    lastAckedServerEvent = serverEventIndex;

                    ETeamCode ourTeam = ((ETeamCode)serverTeamCodeForClient);
                    if (ourTeam == ETeamCode.TEAM_Reds)
                    {
                        GameMode_Base.playerTeam = AITeam.Reds;
                    }
                    else if (ourTeam == ETeamCode.TEAM_Blues)
                    {
                        GameMode_Base.playerTeam = AITeam.Blues;
                    }
                    else
                    {
                        GameMode_Base.playerTeam = AITeam.None;
                    }
                    
                    System_GameMode_BR.respawnPlayer();
                }
            }
            else if (serverEvent == ServerEvent.SE_AlivePlayersCountTeamGame)
            {
                byte currentRedsAlive = br.ReadByte();
                byte currentRedsTotal = br.ReadByte();
                byte currentBluesAlive = br.ReadByte();
                byte currentBluesTotal = br.ReadByte();

                if (serverEventIndex > lastAckedServerEvent)
                {
                    lastAckedServerEvent = serverEventIndex;
                    updateAliveNumberTeam(currentRedsAlive, currentRedsTotal, currentBluesAlive, currentBluesTotal);
                }
            }
            else if (serverEvent == ServerEvent.SE_AlivePlayersCountZombieGame)
            {
                byte zombiesAlive = br.ReadByte();
                byte zombiesTotal = br.ReadByte();
                byte survivorsAlive = br.ReadByte();
                byte survivorsTotal = br.ReadByte();

                if (serverEventIndex > lastAckedServerEvent)
                {
                    lastAckedServerEvent = serverEventIndex;
                    updateAliveNumberZombie(zombiesAlive, zombiesTotal, survivorsAlive, survivorsTotal);
                }
            }
            else if(serverEvent == ServerEvent.SE_AddItem)
            {
                ItemType itemType = (ItemType)br.ReadByte();
                int count = br.ReadUInt16();
                if(serverEventIndex > lastAckedServerEvent)
                {
                    lastAckedServerEvent = serverEventIndex;
                    System_Inventory.singleton.addItem(itemType, count, false, false);    // incoming from server as is / no further server notif
                }
            }
            else if (serverEvent == ServerEvent.SE_ServerEnding)
            {
                // The whole summary and the local index are read before the index test. myIndex is
                // the local player's position in the server's order, so bLocalPlayer is set before
                // sorting and moves with its entry. Entries are then ordered by kills, highest
                // first, and ranked from 1: kills 3, 7, 5 become 7, 5, 3 with ranks 1, 2, 3.
                // Array.Sort is not stable, so tied entries may come out in either order.
                byte totalPlayersSummary = br.ReadByte();
                PlayerSummary[] summary =  new PlayerSummary[totalPlayersSummary];
                for(int k = 0; k < totalPlayersSummary;k++)
                {
                    string nickname = BinaryUtils.readStr(br);
                    byte kills = br.ReadByte();
                    summary[k].nickname = nickname;
                    summary[k].kills = kills;
                }

                // real client index
                int myIndex = br.ReadByte();
                if(myIndex >= 0 && myIndex < summary.Length)
                {
                    summary[myIndex].bLocalPlayer = true;
                }

                if (serverEventIndex > lastAckedServerEvent)
                {
                    lastAckedServerEvent = serverEventIndex;

                    System.Array.Sort(summary, delegate (PlayerSummary x, PlayerSummary y)
                    {
                        return y.kills.CompareTo(x.kills);
                    });

                    for (int k = 0; k < totalPlayersSummary; k++)
                    {
                        summary[k].rank = k+1;
                    }

                    // Hands over the ranked list, shows the round-finished screen and starts a 15
                    // s round-end timer.
                    System_GameSummary.singleton.ui_gameSummary.OnGameSummaryPlayerListReceived(summary);
                    System_GameSummary.singleton.ui_gameSummary.Show("ROUND FINISHED");
                    System_GameSummary.singleton.ui_gameSummary.StartRoundEndTimer(15f);
                }
            }
            else if (serverEvent == ServerEvent.SE_BoxContents)
            {
                int netBoxID = br.ReadUInt16();
                int count = br.ReadByte();
                List<InventorySlot> slots = new List<InventorySlot>();
                for (int k = 0; k < count; k++)
                {
                    // Each entry is a 16-bit count followed by a 16-bit item type. SE_AddItem uses
                    // the reverse order, with a byte type before the count.
                    int c = br.ReadUInt16();
                    ItemType it = (ItemType)br.ReadUInt16();
                    
                    InventorySlot item = new InventorySlot();
                    item.count = c;
                    item.type = it;
                    
                    slots.Add(item);
                }

                if (serverEventIndex > lastAckedServerEvent)
                {
                    lastAckedServerEvent = serverEventIndex;
                    BoxOfItems b = BoxOfItems.findBoxForID(netBoxID);
                    b.setContents(slots);
                }
            }
            else if(serverEvent == ServerEvent.SE_StartSupplyDrop)
            {
                int itemID = br.ReadUInt16();
                // The count here is a signed 32-bit value; the drop lands at the given world
                // position in item mode.
                int count = br.ReadInt32();
                float x = br.ReadSingle();
                float y = br.ReadSingle();
                float z = br.ReadSingle();
                
                if (serverEventIndex > lastAckedServerEvent)
                {
                    lastAckedServerEvent = serverEventIndex;
                    Vector3 pos = new Vector3(x, y, z);
                    System_AirDrop.airDropMgr.doAirDrop(pos, itemID, count, AirDropMode.Items, 1);
                }
            }
            else if (serverEvent == ServerEvent.SE_RemoveElement)
            {
                int count = br.ReadUInt16();

                if (serverEventIndex > lastAckedServerEvent)
                {
                    lastAckedServerEvent = serverEventIndex;
                }
            }
            else if (serverEvent == ServerEvent.SE_TakeAll)
            {
                if (serverEventIndex > lastAckedServerEvent)
                {
                    // Empties the whole local inventory.
                    System_Inventory.singleton.deleteAllIventorySlots();
                    lastAckedServerEvent = serverEventIndex;
                }
            }
            else if(serverEvent == ServerEvent.SE_SpawnElement)
            {
                int slotID = br.ReadUInt16();
                int itemID = br.ReadUInt16();
                float x = br.ReadSingle();
                float y = br.ReadSingle();
                float z = br.ReadSingle();
                float yaw = BinaryUtils.readAngle360AsByte(br);
                float pitch = BinaryUtils.readAngle360AsByte(br);
                float roll = BinaryUtils.readAngle360AsByte(br);

                if (serverEventIndex > lastAckedServerEvent)
                {
                    lastAckedServerEvent = serverEventIndex;
                }
            }
            else if(serverEvent == ServerEvent.SE_StopSpecialMode)
            {
                int modeCode = br.ReadByte();

                if(serverEventIndex > lastAckedServerEvent)
                {
                    lastAckedServerEvent = serverEventIndex;

                    PlayerCharacter player = PlayerCharacter.Singleton;
                    if(player != null)
                    {
                        // modeCode picks one mode to stop: 1 flying, 2 speed, 3 jump, 4
                        // invisible. 5 stops all four.
                        if (modeCode == 1)
                        {
                            player.ch.stopFlyingMode();
                        }

                        if (modeCode == 2)
                        {
                            player.ch.stopSpeedMode();
                        }

                        if (modeCode == 3)
                        {
                            player.ch.stopJumpMode();
                        }

                        if (modeCode == 4)
                        {
                            player.ch.stopInvisibleMode();
                        }

                        if (modeCode == 5)
                        {
                            player.ch.stopFlyingMode();
                            player.ch.stopSpeedMode();
                            player.ch.stopJumpMode();
                            player.ch.stopInvisibleMode();
                        }
                    }
                }
            }
            else if (serverEvent == ServerEvent.SE_EnableSpecialMode)
            {
                int modeCode = br.ReadByte();
                float plusMinutes = br.ReadSingle();
                // Uses the same mode codes as SE_StopSpecialMode and passes plusMinutes to each
                // enable call. The index is acked after the modes are applied.
                if (serverEventIndex > lastAckedServerEvent)
                {
                    PlayerCharacter player = PlayerCharacter.Singleton;
                    if (player != null)
                    {
                        if(modeCode == 1)
                        {
                            player.ch.enableFlyingMode(plusMinutes);
                        }

                        if (modeCode == 2)
                        {
                            player.ch.enableSuperSpeedMode(plusMinutes);
                        }

                        if (modeCode == 3)
                        {
                            player.ch.enableSuperJumpMode(plusMinutes);
                        }

                        if (modeCode == 4)
                        {
                            player.ch.enableInvisibleMode(plusMinutes);
                        }

                        if (modeCode == 5)
                        {
                            player.ch.enableFlyingMode(plusMinutes);
                            player.ch.enableSuperSpeedMode(plusMinutes);
                            player.ch.enableSuperJumpMode(plusMinutes);
                            player.ch.enableInvisibleMode(plusMinutes);
                        }
                    }

                    lastAckedServerEvent = serverEventIndex;
                }
            }
            else if (serverEvent == ServerEvent.SE_RemoveVehicle)
            {
                int vehicleID = br.ReadUInt16();

                if (serverEventIndex > lastAckedServerEvent)
                {
                    lastAckedServerEvent = serverEventIndex;
                    Vehicle vehicle = Vehicle.findByNetVehicleID(vehicleID);
                    if (vehicle != null)
                    {
                        // The occupant is taken out before the vehicle's GameObject is destroyed.
                        if(vehicle.owner != null)
                        {
                            vehicle.owner.removeFromVehicle();
                        }

                        UnityEngine.Object.Destroy(vehicle.gameObject);
                    }
                }
            }
            else if (serverEvent == ServerEvent.SE_SpawnItem)
            {
                int item_table_id = br.ReadUInt16();
                int itemType = br.ReadByte();
                int count = br.ReadUInt16();
                float x = br.ReadSingle();
                float y = br.ReadSingle();
                float z = br.ReadSingle();

                if (serverEventIndex > lastAckedServerEvent)
                {
                    lastAckedServerEvent = serverEventIndex;
                    ItemType type = (ItemType)itemType;
                    Core.DebugLog("parsePendingServerEvents: SE_SpawnItem - " + type + " " + x + " " + y + " " + z + " !");
                    // The type is tried as a vehicle first, then as a turret, then as a pickup.
                    // Vehicles and turrets spawn with zero yaw, and the count is passed only when
                    // a pickup is created.
                    if(netSpawnVehicle(item_table_id, type, x, y, z, 0f, 0f))
                    {
                        // vehicle spawned
                    }
                    else if(WeaponManager.isTurret(type))
                    {
                        netSpawnTurret(item_table_id, type, x, y, z, 0f);
                    }
                    else
                    {
                        ItemPickup newPickup = ItemManager.Singleton.instantiateItemPickupAndSetupPhysics(type,
                                                                                                          new Vector3(x, y, z),
                                                                                                          count,
                                                                                                          item_table_id, -1f);

                        if (newPickup == null)
                        {
                            Core.DebugLog("parsePendingServerEvents: SE_SpawnItem - " + type + " failed to spawn !");
                        }
                    }
                }
            }
            else if (serverEvent == ServerEvent.SE_DropItem)
            {
                int itemID = br.ReadUInt16();
                float x = br.ReadSingle();
                float y = br.ReadSingle();
                float z = br.ReadSingle();
                Core.DebugLog("parsePendingServerEvents: SE_DropItem - " + itemID + " " + x + " " + y + " " + z + " !");

                // Reactivates a pickup hidden by SE_RemoveItem at the new position and turns its
                // rigidbody back on. An unknown ID is skipped.
                if (serverEventIndex > lastAckedServerEvent)
                {
                    lastAckedServerEvent = serverEventIndex;
                    
                    ItemPickup foundItem = ItemPickup.findItemForID(itemID);

                    if(foundItem != null)
                    {
                        foundItem.transform.position = new Vector3(x, y, z);
                        foundItem.gameObject.active = true;
                        // enable it's rigidbody etc.
                        foundItem.enableRigidBody();
                    }
                }
            }
            else if (serverEvent == ServerEvent.SE_Door_Close)
            {
                int doorID = br.ReadUInt16();
                Core.DebugLog("parsePendingServerEvents: SE_Door_Close - " + doorID + "!");
               
                // Door events start the animation on the door with that ID; unknown IDs are
                // skipped but still acked.
                if (serverEventIndex > lastAckedServerEvent)
                {
                    lastAckedServerEvent = serverEventIndex;

                    Door foundDoor = Door.findDoorForID(doorID);
                    if(foundDoor != null)
                    {
                        foundDoor.startClosing();
                    }
                }
            }
            else if (serverEvent == ServerEvent.SE_Door_Open)
            {
                int doorID = br.ReadUInt16();
                Core.DebugLog("parsePendingServerEvents: SE_Door_Open - " + doorID + "!");

                if (serverEventIndex > lastAckedServerEvent)
                {
                    lastAckedServerEvent = serverEventIndex;

                    
                    Door foundDoor = Door.findDoorForID(doorID);
                    if (foundDoor != null)
                    {
                        foundDoor.startOpening();
                    }
                }
            }
            else if (serverEvent == ServerEvent.SE_GlobalMessage_Notification)
            {
                string txt = BinaryUtils.readStr(br);
                Core.DebugLog("parsePendingServerEvents: SE_GlobalMessage_Notification - " + txt + "!");

                // Shown through System_UINotification.SafeShow once the event is applied.
                if (serverEventIndex > lastAckedServerEvent)
                {
                    lastAckedServerEvent = serverEventIndex;
                    System_UINotification.SafeShow( txt );
                }
            }
            else if (serverEvent == ServerEvent.SE_ForceSpectator)
            {
                if (serverEventIndex > lastAckedServerEvent)
                {
                    lastAckedServerEvent = serverEventIndex;
                    PlayerCharacter.Singleton.startSpectator();
                }
            }
            else if (serverEvent == ServerEvent.SE_ChatTextGreen)
            {
                string txt = BinaryUtils.readStr(br);
                
                // Server chat lines use a duration argument of 900, against 500 for the offline
                // echo in OnLocalPlayerChatSay.
                if (serverEventIndex > lastAckedServerEvent)
                {
                    lastAckedServerEvent = serverEventIndex;
                    System_HUD.singleton.uiHud.CHAT_OUTPUT(txt, Color.green, 900f);
                }
            }
            else if(serverEvent == ServerEvent.SE_RemoveTurret)
            {
                int turretID = br.ReadUInt16();

                if (serverEventIndex > lastAckedServerEvent)
                {
                    lastAckedServerEvent = serverEventIndex;
                    Turret toRemove = Turret.findByNetTurretID(turretID);
                    if (toRemove != null)
                    {
                        // As with vehicles, the user is taken off the turret before its GameObject
                        // is destroyed.
                        if(toRemove.owner != null)
                        {
                            toRemove.owner.removeFromTurret();
                        }

                        UnityEngine.Object.Destroy(toRemove.gameObject);
                    }
                }
            }
            else if (serverEvent == ServerEvent.SE_SpawnTurret)
            {
                ushort item_table_id = br.ReadUInt16();
                byte itemType = br.ReadByte();

                float rot = BinaryUtils.readAngle360AsByte(br);
                float x = br.ReadSingle();
                float y = br.ReadSingle();
                float z = br.ReadSingle();

                if (serverEventIndex > lastAckedServerEvent)
                {
                    // Spawns a turret whose net turret ID is the server's table ID.
                    ItemType turretItemType = (ItemType)itemType;
                    
                    netSpawnTurret(item_table_id, turretItemType, x, y, z, rot);

                    lastAckedServerEvent = serverEventIndex;
                }
            }
            else if(serverEvent == ServerEvent.SE_SpawnVehicle)
            {
                ushort item_table_id = br.ReadUInt16();
                byte itemType = br.ReadByte();
                float yaw = BinaryUtils.readAngle360AsByte(br);
                float turretYaw = BinaryUtils.readAngle360AsByte(br);
                float x = br.ReadSingle();
                float y = br.ReadSingle();
                float z = br.ReadSingle();

                // Hull yaw and turret yaw are applied after spawning. Unlike SE_SpawnItem, a false
                // result from netSpawnVehicle leads to no other spawn attempt.
                if (serverEventIndex > lastAckedServerEvent)
                {
                    ItemType vehicleItemType = (ItemType)itemType;
                    netSpawnVehicle(item_table_id, vehicleItemType, x, y, z, yaw, turretYaw);

                    lastAckedServerEvent = serverEventIndex;
                }
            }
            else if (serverEvent == ServerEvent.SE_SpawnBuild)
            {
                ushort netBuildId = br.ReadUInt16();
                byte itemType = br.ReadByte();
                int chosenRotationIndex = br.ReadByte();
                // Grid coordinates are signed 16-bit values, so negative cells are allowed.
                int lX = br.ReadInt16();
                int lY = br.ReadInt16();
                int lZ = br.ReadInt16();

                if (serverEventIndex > lastAckedServerEvent)
                {
                    // Whatever sits in that cell for this type and rotation is removed before the
                    // server's piece is spawned with its net ID. Exceptions from either call are
                    // swallowed, and the event is still acked.
                    if(BuildSystem.Singleton != null)
                    {
                        try
                        {
                            BuildableType newBuildableType = (BuildableType)itemType;
                            BuildSystem.Singleton.removeFrom(newBuildableType, lX, lY, lZ, chosenRotationIndex);
                            BuildSystem.Singleton.spawnOnGrid(newBuildableType, lX, lY, lZ, chosenRotationIndex, false, netBuildId);
                        }
                        catch(Exception)
                        {
                        }
                    }

                    lastAckedServerEvent = serverEventIndex;
                }
            }
            else if(serverEvent == ServerEvent.SE_CenterPrint)
            {
                string newMsg = BinaryUtils.readStr(br);

                if (serverEventIndex > lastAckedServerEvent)
                {
                    // Shown with an empty second text and a duration argument of 10.
                    System_HUD.singleton.TriggerFastNotifcation(newMsg, string.Empty, 10f);
                    lastAckedServerEvent = serverEventIndex;
                }
            }
            else if(serverEvent == ServerEvent.SE_EnableVehiclesInThisGame)
            {
                // Sets the static bVehiclesEnabled, which the Spawning step sets back to true at
                // the start of each game.
                if(serverEventIndex > lastAckedServerEvent)
                {
                    lastAckedServerEvent = serverEventIndex;
                    setMultiplayerVehiclesEnabled(true);
                }
            }
            else if(serverEvent == ServerEvent.SE_DisableVehiclesInThisGame)
            {
                if (serverEventIndex > lastAckedServerEvent)
                {
                    lastAckedServerEvent = serverEventIndex;
                    setMultiplayerVehiclesEnabled(false);
                }
            }
            else if (serverEvent == ServerEvent.SE_ChatTextColorRGB)
            {
                string txt = BinaryUtils.readStr(br);
                byte r = br.ReadByte();
                byte g = br.ReadByte();
                byte b = br.ReadByte();

                if (serverEventIndex > lastAckedServerEvent)
                {
                    // The color arrives as three bytes and is shown fully opaque.
                    Color c = new Color32(r, g, b, 255);
                    lastAckedServerEvent = serverEventIndex;
                    System_HUD.singleton.uiHud.CHAT_OUTPUT(txt, c, 900f);
                }
            }
            else if (serverEvent == ServerEvent.SE_ChatTextWhite)
            {
                string txt = BinaryUtils.readStr(br);

                if (serverEventIndex > lastAckedServerEvent)
                {
                    lastAckedServerEvent = serverEventIndex;
                    System_HUD.singleton.uiHud.CHAT_OUTPUT(txt, Color.white, 900f);
                }
            }
            else if(serverEvent == ServerEvent.SE_NotifyAboutClientName)
            {
                int playerID = br.ReadUInt16();
                string playerName = BinaryUtils.readStr(br);

                // Fills the name that onEvery5Seconds looks for, then re-applies the team skin.
                if(serverEventIndex > lastAckedServerEvent)
                {
                    lastAckedServerEvent = serverEventIndex;
                    NetPlayer npPlayer = findNetPlayer(playerID);
                    if(npPlayer == null)
                    {
                        Core.DebugLog("NO NETPLAYER FOUND FOR SE_NotifyAboutClientName - " + playerID + "!");
                    }
                    else
                    {
                        npPlayer.playerName = playerName;
                        npPlayer.makeSureThatTeamGameSkinIsSet();
                    }
                }
            }
            else if(serverEvent == ServerEvent.SE_SetPlayerSkinUK)
            {
                int playerID = br.ReadUInt16();
                // Field order matches the UK branch of sendPackets_Connecting: four addon IDs,
                // four addon color IDs, then the skin index.
                byte addon_0 = br.ReadByte();
                byte addon_1 = br.ReadByte();
                byte addon_2 = br.ReadByte();
                byte addon_3 = br.ReadByte();
                
                byte addon_color_0 = br.ReadByte();
                byte addon_color_1 = br.ReadByte();
                byte addon_color_2 = br.ReadByte();
                byte addon_color_3 = br.ReadByte();

                byte skinIndex = br.ReadByte();

                Core.DebugLog("parsePendingServerEvents: SE_SetPlayerSkinUK - " + playerID + "!");

                // Color IDs go through ClothColorIdToColor, and the team skin is re-applied
                // afterwards. Without a CharacterAddons component the event is logged and still
                // counted as applied.
                if (serverEventIndex > lastAckedServerEvent)
                {
                    lastAckedServerEvent = serverEventIndex;
                    NetPlayer npPlayer = findNetPlayer(playerID);
                    if (npPlayer == null)
                    {
                        Core.DebugLog("NO NETPLAYER FOUND FOR SE_SetPlayerSkinUK - " + playerID + "!");
                    }
                    else
                    {
                        CharacterAddons addons = npPlayer.ch.GetComponent<CharacterAddons>();
                        if(addons != null)
                        {
                            addons.setAddon(0, addon_0, System_Main.ClothColorIdToColor(addon_color_0));
                            addons.setAddon(1, addon_1, System_Main.ClothColorIdToColor(addon_color_1));
                            addons.setAddon(2, addon_2, System_Main.ClothColorIdToColor(addon_color_2));
                            addons.setAddon(3, addon_3, System_Main.ClothColorIdToColor(addon_color_3));

                            // skin index
                            npPlayer.ch.SetSkin(skinIndex);
                            npPlayer.makeSureThatTeamGameSkinIsSet();
                        }
                        else
                        {
                            Core.DebugLog("No CharacterClothes inside np.ch (NetPlayer ) for - " + playerID + "!");
                        }
                    }
                }
            }
            else if (serverEvent == ServerEvent.SE_SpawnPhys ||
                     serverEvent == ServerEvent.SE_SpawnPhysWithRot
                     )
            {

                UnityEngine.Debug.Log("PHYS SPAWN RECEIVED");
                int netPhysID = br.ReadUInt16();
                int modelID = br.ReadByte();
                float x = BinaryUtils.readHalf(br);
                float y = BinaryUtils.readHalf(br);
                float z = BinaryUtils.readHalf(br);

                float newPitch = 0f;
                float newYaw = 0f;
                float newRoll = 0f;

                // The rotated variant adds three readHalf angles; the plain one spawns with zero
                // rotation.
                if(serverEvent == ServerEvent.SE_SpawnPhysWithRot)
                {
                    newPitch = BinaryUtils.readHalf(br);
                    newYaw = BinaryUtils.readHalf(br);
                    newRoll = BinaryUtils.readHalf(br);
                }
                

                if (serverEventIndex > lastAckedServerEvent)
                {
                    lastAckedServerEvent = serverEventIndex;
                    netSpawnPhys(netPhysID, modelID, x, y, z, newPitch, newYaw, newRoll);
                }
            }
            else if (serverEvent == ServerEvent.SE_SetPlayerSkinBlocky)
            {
                int playerID = br.ReadUInt16();
             
                // Model and skin color ID, the same two bytes the blocky branch of
                // sendPackets_Connecting writes.
                byte modelID = br.ReadByte();
                byte skinColorId = br.ReadByte();

                Core.DebugLog("parsePendingServerEvents: SE_SetPlayerSkinBlocky - " + playerID + "!");

                if (serverEventIndex > lastAckedServerEvent)
                {
                    lastAckedServerEvent = serverEventIndex;
                    NetPlayer npPlayer = findNetPlayer(playerID);
                    if (npPlayer == null)
                    {
                        Core.DebugLog("NO NETPLAYER FOUND FOR SE_SetPlayerSkinBlocky - " + playerID + "!");
                    }
                    else
                    {
                        BlockyCharacter blockyChar = npPlayer.ch.GetComponent<BlockyCharacter>();
                        if (blockyChar != null)
                        {
                            blockyChar.SetModel(modelID);
                            Color skinColor = System_Main.SkinColorIdToColor(skinColorId);
                            blockyChar.SetSkinColor(skinColor);
                            npPlayer.makeSureThatTeamGameSkinIsSet();
                        }
                        else
                        {
                            Core.DebugLog("No CharacterClothes inside np.ch (NetPlayer ) for - " + playerID + "!");
                        }
                    }
                }
            }
            else if (serverEvent == ServerEvent.SE_SetPlayerSkinSBR)
            {
                int playerID = br.ReadUInt16();
                // Legs, shirt and shoes cloth indices, then one byte holding both the legs and
                // torso color IDs, in the order the first skin branch of sendPackets_Connecting
                // writes them. The two System_Main helpers below split that byte.
                byte legsClothIndex = br.ReadByte();
                byte shirtClothIndex = br.ReadByte();
                byte shoesClothIndex = br.ReadByte();
                byte legsAndClothColorIdEncoded = br.ReadByte();

                Core.DebugLog("parsePendingServerEvents: SE_SetPlayerSkinSBR - " + playerID + "!");

                if (serverEventIndex > lastAckedServerEvent)
                {
                    lastAckedServerEvent = serverEventIndex;
                    NetPlayer npPlayer = findNetPlayer(playerID);
                    if (npPlayer == null)
                    {
                        Core.DebugLog("NO NETPLAYER FOUND FOR SE_SetPlayerSkinSBR - " + playerID + "!");
                    }
                    else
                    {
                        CharacterClothes clothes = npPlayer.ch.GetComponent<CharacterClothes>();
                        if (clothes != null)
                        {
                            clothes.setLegs(legsClothIndex);
                            clothes.setShirt(shirtClothIndex);
                            clothes.setShoes(shoesClothIndex);

                            int legsColorIndex = System_Main.GetLegsClothColorIdFromTorsoAndLegsClothIdByte(legsAndClothColorIdEncoded);
                            int shirtColorIndex = System_Main.GetTorsoClothColorIdFromTorsoAndLegsClothIdByte(legsAndClothColorIdEncoded);

                            clothes.setLegsColor(System_Main.ClothColorIdToColor(legsColorIndex));
                            clothes.setShirtColor(System_Main.ClothColorIdToColor(shirtColorIndex));

                            npPlayer.makeSureThatTeamGameSkinIsSet();
                        }
                        else
                        {
                            Core.DebugLog("No CharacterClothes inside np.ch (NetPlayer ) for - " + playerID + "!");
                        }
                    }
                }
            }
            else
            {
                // An unknown event type stops the parse with an exception, because its size is
                // unknown and the events after it could not be found.
                string errMsg = "[parsePendingServerEvents] Unknown Event type " + serverEvent + " (" + eventTypeByte + ") at pos " + br.BaseStream.Position + " of " + br.BaseStream.Length + playersInfoStr;
                Core.DebugLog(errMsg);
                throw new System.Exception(errMsg);
            }
        }
    }

    /// <summary>
    /// Returns false when there is no VehicleManager, no vehicle definition for the item type, or
    /// the spawn fails, which lets SE_SpawnItem fall through to turrets and pickups. On success the
    /// vehicle gets the net ID and both yaws. True is returned even if the spawned object has no
    /// Vehicle component.
    /// </summary>
    private bool netSpawnVehicle(int netItemIndex, ItemType it, float x, float y, float z, float yaw, float turretYaw)
    {
        if(VehicleManager.Singleton == null)
        {
            return false;
        }

        GameObject vehDef = VehicleManager.Singleton.findVehicleDefForItemType(it);
        if(vehDef == null)
        {
            return false;
        }

        GameObject spawnedVeh = VehicleManager.Singleton.spawnVehicle(it, new Vector3(x, y, z), new Vector3(0, 0, 0));
        if(spawnedVeh == null)
        {
            return false;
        }

        Vehicle veh = spawnedVeh.GetComponent<Vehicle>();
        if(veh != null)
        {
            veh.networkedID = netItemIndex;
            veh.setYaw(yaw);
            veh.setTurretYaw(turretYaw);
        }

        return true;
    }

    /// <summary>
    /// Places the turret at the position, drops it to the floor, then assigns the net ID that
    /// findByNetTurretID searches by. instantiateTurret must return a turret for this item type.
    /// </summary>
    private void netSpawnTurret(int netTurIndex, ItemType it, float x, float y, float z, float rot)
    {
        Turret turret = WeaponManager.instantiateTurret(it);
        turret.transform.position = new Vector3(x, y, z);
        turret.dropToFloor();
        turret.netTurretID = netTurIndex;
    }

    private void setMultiplayerVehiclesEnabled(bool enabled)
    {
        bVehiclesEnabled = enabled;
    }

    // C2S packets
    public void sendPackets_Connecting()
    {
        // Limited to one packet per 0.25 s, and resent on each expiry until G2C_Connected moves
        // the state on.
        if (timeUntilNextPacket > 0)
            return;
        timeUntilNextPacket = 0.25f;
        System.IO.MemoryStream ms = new System.IO.MemoryStream();
        System.IO.BinaryWriter bw = new System.IO.BinaryWriter(ms);

        bw.Write((byte)C2G.C2G_Connect);
        // Zeroed 2-byte and 4-byte slots sit where inbound packets carry their length and
        // checksum. NetSecurity.Encode is applied only after the whole body is written.
        bw.Write((UInt16)(0));
        bw.Write((Int32)(0));
        bw.Write(randomSeed);
        byte cliVersion = 5; // V1.5
        bw.Write(cliVersion);
        bw.Write((byte)Application.platform);
        bw.Write((byte)Application.systemLanguage);
        bw.Write((byte)CurrentProjectType.type);

        string playerName = System_SimplyData.GetString("playername");
        // An empty stored name is sent as "Unnamed".
        if (playerName.Length == 0)
        {
            playerName = "Unnamed";
        }
        Debug.Log("sendPackets_Connecting: sending next connect packet with name " + playerName + "");
        BinaryUtils.writeStr(bw, playerName);

        // team skins
        if(PlayerCharacterBase.Singleton is PlayerCharacter)
        {
            bw.Write((byte)established_FPS_battle_royal.GamePref.Cloth_Legs);
            bw.Write((byte)established_FPS_battle_royal.GamePref.Cloth_Shirt);
            bw.Write((byte)established_FPS_battle_royal.GamePref.Cloth_Shoes);
            bw.Write(System_Main.GetTorsoAndLegsClothIdByte());
        }
        else if (PlayerCharacterBase.Singleton is UKPlayerCharacter)
        {
            bw.Write((byte)established_UK.GamePref.Addon_0);
            bw.Write((byte)established_UK.GamePref.Addon_1);
            bw.Write((byte)established_UK.GamePref.Addon_2);
            bw.Write((byte)established_UK.GamePref.Addon_3);

            bw.Write((byte)established_UK.GamePref.Addon_Color_0);
            bw.Write((byte)established_UK.GamePref.Addon_Color_1);
            bw.Write((byte)established_UK.GamePref.Addon_Color_2);
            bw.Write((byte)established_UK.GamePref.Addon_Color_3);

            bw.Write((byte)established_UK.GamePref.Skin_ID);
        }
        else if (PlayerCharacterBase.Singleton is BlockyMeatPlayerCharacter)
        {
            bw.Write((byte)Blocky_Game.Cloth_Model);
            bw.Write((byte)Blocky_Game.Skin_Color_ID);
        }

        writeLocalUserInfo(bw);


        NetSecurity.Encode(bw);
        client.Send(ms.ToArray(), (int)bw.BaseStream.Position, remoteEndPoint);

        Debug.Log("Connect packet len: " + bw.BaseStream.Position);
        Core.DebugLog("Time: " + Time.time + ", sending Connect packet to " + remoteEndPoint.Address.ToString() + " " + remoteEndPoint.Port.ToString() + "!");
    }

    /// <summary>
    /// Extras are allowed only while offline.
    /// </summary>
    internal static bool isExtrasAllowed(BuyableExtras extra)
    {
        if (NetGame.state == NetGameState.Offline)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Appends device identity strings and hardware values from Unity's SystemInfo, then the gold
    /// balance and the graphics memory size. Device type and battery status are narrowed to single
    /// bytes.
    /// </summary>
    public static void writeLocalUserInfo(System.IO.BinaryWriter bw)
    {
        BinaryUtils.writeStr(bw, SystemInfo.deviceUniqueIdentifier);
        BinaryUtils.writeStr(bw, SystemInfo.deviceModel);
        BinaryUtils.writeStr(bw, SystemInfo.deviceName);
        BinaryUtils.writeStr(bw, SystemInfo.operatingSystem);
        bw.Write((byte)SystemInfo.deviceType);
        bw.Write((byte)SystemInfo.batteryStatus);
        bw.Write(SystemInfo.systemMemorySize);
        bw.Write(SystemInfo.processorFrequency);
        bw.Write(SystemInfo.batteryLevel);
        bw.Write(SystemInfo.maxTextureSize);
        bw.Write(SystemInfo.maxCubemapSize);

        bw.Write(System_Gold.GetGold());
        bw.Write(SystemInfo.graphicsMemorySize);
    }


    /// <summary>
    /// Skips the send timer. The packet holds only the header slots and randomSeed, with no
    /// clientID. Send failures are logged and swallowed, and the method returns early without a
    /// socket or endpoint.
    /// </summary>
    public void forceSendPacketDisconnectMe()
    {
        if (client == null)
            return;
        if (remoteEndPoint == null)
            return;
        System.IO.MemoryStream ms = new System.IO.MemoryStream();
        System.IO.BinaryWriter bw = new System.IO.BinaryWriter(ms);

        bw.Write((byte)C2G.C2G_Disconnect);
        bw.Write((UInt16)(0));
        bw.Write((Int32)(0));
        bw.Write(randomSeed);
        NetSecurity.Encode(bw);
        try
        {
            client.Send(ms.ToArray(), (int)bw.BaseStream.Position, remoteEndPoint);
            Core.DebugLog("Time: " + Time.time + ", sending Disconnect packet to " + remoteEndPoint.Address.ToString() + " " + remoteEndPoint.Port.ToString() + "!");
        }
        catch (Exception)
        {
            Core.DebugLog("Time: " + Time.time + ", FAILED TO SEND Disconnect packet to " + remoteEndPoint.Address.ToString() + " " + remoteEndPoint.Port.ToString() + "!");
        }
    }

    /// <summary>
    /// Timer-limited variant that sends at most one disconnect packet per 0.25 s.
    /// </summary>
    public void sendPackets_Disconnecting()
    {
        if (timeUntilNextPacket > 0f)
        {
            return;
        }

        forceSendPacketDisconnectMe();
        timeUntilNextPacket = 0.25f;
    }

    /// <summary>
    /// Returns the weapon index plus one, preferring a pending switch. With no switch pending (-1)
    /// and current index 3, the result is 4. Zero is left for "no weapon", which
    /// sendPackets_Playing sends in a vehicle or without a local player. localPlayer must be
    /// non-null.
    /// </summary>
    public int getPlayerWeaponNetID()
    {
        int weaponNetID;
        if (localPlayer.getNextWeaponID() != -1)
        {
            weaponNetID = localPlayer.getNextWeaponID() + 1;
        }
        else
        {
            weaponNetID = localPlayer.getCurWeaponID() + 1;
        }

        return weaponNetID;
    }

    /// <summary>
    /// Limited to one packet per 0.125 s. Layout: header slots, randomSeed, clientID as 16 bits,
    /// pending client events, position as three floats, pitch from CharacterInput, yaw from the
    /// transform, a weapon byte, 16-bit flags and the last applied server event index. Optional
    /// vehicle and turret blocks follow, then the physics state.
    /// </summary>
    public void sendPackets_Playing()
    {
        if (timeUntilNextPacket > 0f)
        {
            return;
        }

        timeUntilNextPacket = 0.125f;
        
        System.IO.MemoryStream ms = new System.IO.MemoryStream();
        System.IO.BinaryWriter bw = new System.IO.BinaryWriter(ms);

        bw.Write((byte)C2G.C2G_PlayerState);
        bw.Write((UInt16)(0));
        bw.Write((Int32)(0));
        bw.Write(randomSeed);               // helps server determine this is the same client
        bw.Write((short)this.clientID);
        
        eventsQueue.writeTo(bw);

        UInt16 flags;

        Vehicle usedVehicle = null;

        if (localPlayer != null)
        {
            usedVehicle = localPlayer.currentVehicle;
            // While the player is in a vehicle, the vehicle's position is sent in place of the
            // player's.
            if (usedVehicle != null)
            {
                Vector3 posOfPlayer = usedVehicle.transform.position;
                bw.Write(posOfPlayer.x);
                bw.Write(posOfPlayer.y);
                bw.Write(posOfPlayer.z);
            }
            else
            {
                Vector3 posOfPlayer = localPlayer.transform.position;
                bw.Write(posOfPlayer.x);
                bw.Write(posOfPlayer.y);
                bw.Write(posOfPlayer.z);
            }
            Vector3 angles = localPlayer.transform.eulerAngles;
            CharacterInput inp = localPlayer.GetComponent<CharacterInput>();
            BinaryUtils.writeAngle360AsByte(bw, inp.pitch);
            BinaryUtils.writeAngle360AsByte(bw, angles.y);
           

            if (usedVehicle == null)
            {
                int weaponNetID = getPlayerWeaponNetID();
                // IDs of 250 and up throw. The send timer has already been reset at this point, so
                // the next attempt comes a full interval later.
                if (weaponNetID >= 250)
                {
                    throw new System.Exception("Cur weapon ID must fit into 8 bits. Update protocol or remove some weapons from game.");
                }

                bw.Write((byte)weaponNetID);
            }
            else
            {
                bw.Write((byte)0);
            }

            // Flag bits mirror the local character's current movement and weapon state. IN_VEHICLE
            // and IN_TURRET also decide which optional blocks follow the ack index.
            flags = 0;
            if (localPlayer.isSprinting()) flags |= (UInt16)GenericStateFlags.IS_SPRINT;
            if (localPlayer.isInAir()) flags |= (UInt16)GenericStateFlags.IS_IN_AIR;
            if (localPlayer.isCrouched()) flags |= (UInt16)GenericStateFlags.IS_CROUCH;
            if (localPlayer.isAiming()) flags |= (UInt16)GenericStateFlags.IS_AIMING;
            if (localPlayer.isAttackHeld()) flags |= (UInt16)GenericStateFlags.IS_FIRING;
            if (localPlayer.wpState == CharWeaponState.Reload) flags |= (UInt16)GenericStateFlags.IS_RELOADING;

            if (usedVehicle != null)
            {
                flags |= (UInt16)GenericStateFlags.IN_VEHICLE;
                if (usedVehicle.isArmed())
                {
                    flags |= (UInt16)GenericStateFlags.TURRET_ON_VEHICLE_ATTACKED;
                }
            }

            if (localPlayer.usingTurret != null)
            {
                flags |= (UInt16)GenericStateFlags.IN_TURRET;
            }
        }
        else
        {
            // Without a local player, the position, angle and weapon fields keep their sizes with
            // zero values, so the layout stays fixed. Flags are zero apart from the ping-pong bit
            // added next.
            bw.Write((float)0);
            bw.Write((float)0);
            bw.Write((float)0);
            BinaryUtils.writeAngle360AsByte(bw, 0);
            BinaryUtils.writeAngle360AsByte(bw, 0);
            bw.Write((Byte)0);
            flags = 0;
        }

        if (bRespawnPingPong) flags |= (UInt16)GenericStateFlags.RESPAWN_PINGPONG;
        bw.Write(flags);
        // Echoes the highest applied server event, cut to 16 bits.
        bw.Write((UInt16)lastAckedServerEvent);

        // IN_VEHICLE is set only when usedVehicle is non-null, so usedVehicle can be used here.
        // The block mirrors the one parseServerMessage reads: ID, three angles, then a turret
        // angle when TURRET_ON_VEHICLE_ATTACKED is set.
        if ((flags & (int)GenericStateFlags.IN_VEHICLE) != 0)
        {
            bw.Write((UInt16)usedVehicle.networkedID);
            Vector3 vehicleAngles = usedVehicle.transform.eulerAngles;
            BinaryUtils.writeAngle360AsByte(bw, vehicleAngles.x);
            BinaryUtils.writeAngle360AsByte(bw, vehicleAngles.y);
            BinaryUtils.writeAngle360AsByte(bw, vehicleAngles.z);

            if ((flags & (int)GenericStateFlags.TURRET_ON_VEHICLE_ATTACKED) != 0)
            {
                BinaryUtils.writeAngle360AsByte(bw, usedVehicle.targetTurretRot);
            }
        }

        // IN_TURRET is set only when localPlayer.usingTurret is non-null, so the turret ID can be
        // read here.
        if ((flags & (int)GenericStateFlags.IN_TURRET) != 0)
        {
            bw.Write((UInt16)localPlayer.usingTurret.netTurretID);
        }

        // Physics state always comes last, after the optional blocks.
        this.sendPhysState(bw);

        NetSecurity.Encode(bw);
        this.client.Send(ms.ToArray(), (int)bw.BaseStream.Position, this.remoteEndPoint);
    }

    /// <summary>
    /// Static entry point that queues a vehicle-hit event with the damage and the item type used,
    /// when the singleton exists.
    /// </summary>
    internal static void OnLocalPlayerHitVehicle(Vehicle v, int dmg, ItemType itemType)
    {
        if (NetGame.Singleton == null)
        {
            return;
        }

        NetGame.Singleton.eventsQueue.addEvent_LocalPlayerHitVehicle(v, dmg, itemType);
    }
}
