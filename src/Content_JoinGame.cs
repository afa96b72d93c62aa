/*
 * Server browser page of the main menu. Showing it requests a server list, and while enabled it is
 * registered with the multiplayer event handlers. A delivered list is sorted by player count,
 * cached, summarised in the stats text and rebuilt as UI rows under serverListContent. FAST_PLAY
 * reuses the cached list to pick the most populated joinable server and start connecting to it.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class Content_JoinGame : IContent, IListener_Multiplayer {
    public GameObject prefab_ServerListItem;
    public GameObject serverListContent;

    /// <summary>
    /// Rows currently shown, header included; cleared and rebuilt on every delivered list.
    /// </summary>
    List<UI_ServerItem> serverListItems = new List<UI_ServerItem>();

    public Content_JoinGame singleton;

    public Text stats;

    void Awake() {
        singleton = this;
    }

    /// <summary>
    /// Last delivered list, already sorted by descending player count; while it is null, FAST_PLAY
    /// does nothing.
    /// </summary>
    ServerInfo[] lastServersReceived;
    /// <summary>
    /// Registration follows the enabled state, so only a visible page reacts to list results; the
    /// null check covers the multiplayer system not being loaded.
    /// </summary>
    private void OnEnable() {
        if (System_Multiplayer.eventHandlers != null) {
            System_Multiplayer.eventHandlers.AddHandler(this);
        }
    }
    private void OnDisable() {
        if (System_Multiplayer.eventHandlers != null) {
            System_Multiplayer.eventHandlers.RemoveHandler(this);
        }
    }

    public override void OnShow() {
        DoAction("refresh");
    }
    public void SET_STATS(string str) {
        stats.text = $"{str}";
    }
    public void FAST_PLAY() {
        if (lastServersReceived == null)
            return;

        var useServer = chooseBestServer(lastServersReceived);
        // chooseBestServer returns a newly constructed ServerInfo rather than null when nothing
        // qualifies, so these name checks are what stop a connect with no pick.
        if (useServer.name == null)
            return;
        if (useServer.name.Length == 0)
            return;

        useServer.beginConnecting(string.Empty);
    }
    /// <summary>
    /// Skips servers whose map is unknown and full servers (players at or above maxPlayers), then
    /// keeps the one with the most players. Because the test is &gt;=, ties go to the later entry
    /// and a server with zero players can still win. Example with players 5, 5, 2, all joinable:
    /// index 1 is returned.
    /// </summary>
    public ServerInfo chooseBestServer(ServerInfo[] servers) {
        int bestPlayers = 0;
        ServerInfo bestServer = new ServerInfo();

        for (int i = 0; i < servers.Length; i++) {
            var item = servers[i];

            if (!System_Maps.isMapKnown(item.map))
                continue;
            /// Full
            if (item.maxPlayers <= item.players)
                continue;



            if (item.players >= bestPlayers) {
                bestPlayers = item.players;

                bestServer = item;
            }
        }

        return bestServer;
    }



    #region Network
    public void OnMultiplayerServerListFetched(ServerInfo[] servers) {
        // The delegate's parameters are swapped, so the sort is descending by players: counts 2,
        // 9, 4 become 9, 4, 2.
        Array.Sort(servers, delegate (ServerInfo y, ServerInfo x) {
            return x.players.CompareTo(y.players);
        });

        lastServersReceived = servers;

        int playersTotal = 0;
        for (var i = 0; i < servers.Length; i++) {
            playersTotal += servers[i].players;
        }

        SET_STATS($"ROOMS: {servers.Length}    PLAYERS: {playersTotal}");

        // Walks backwards so removing entries does not skip any; each row's GameObject is
        // destroyed too.
        for (int i = serverListItems.Count - 1; i >= 0; i--) {
            var item = serverListItems[i];
            serverListItems.Remove(item);
            UnityEngine.Object.Destroy(item.gameObject);
            item = null;
        }
        // The first row is a header made from the same prefab; it is never filled with server info
        // and its join button is hidden.
        var headerGO = UnityEngine.Object.Instantiate(prefab_ServerListItem) as GameObject;
        headerGO.transform.parent = serverListContent.transform;
        headerGO.transform.localScale = Vector3.one;
        headerGO.active = true;

        var headerItem = headerGO.GetComponent<UI_ServerItem>();
        headerItem.joinBtn.gameObject.SetActive(false);

        serverListItems.Add(headerItem);

        for (int i = 0; i < servers.Length; i++) {
            var serv = servers[i];

            // One row per server in sorted order, filled by UpdateInfo.
            var rowGO = UnityEngine.Object.Instantiate(prefab_ServerListItem) as GameObject;
            rowGO.transform.parent = serverListContent.transform;
            rowGO.transform.localScale = Vector3.one;
            rowGO.active = true;

            var item = rowGO.GetComponent<UI_ServerItem>();
            item.UpdateInfo(serv);

            serverListItems.Add(item);
        }
    }

    public void OnMultiplayerServerConnectionRequestResult(MultiplayerConnectionRequestResult result, ServerInfo server) {

    }
    #endregion
    /// <summary>
    /// Dispatcher for menu buttons; unknown names are ignored.
    /// </summary>
    public void DoAction(string name) {
        if (name == "refresh") {
            System_Multiplayer.RequestServerList();
            return;
        }

        if (name == "set_playername") {
            System_MainMenu.singleton.ui_mainMenu.ShowDialog("set_playername");
            return;
        }

    }

    public override void OnHide() {

    }

}
