/*
 * Holds client-to-server events until the server acknowledges them, and writes the unacknowledged
 * ones into each outgoing packet. Each addEvent_ helper encodes its arguments with one shared
 * BinaryWriter into a scratch MemoryStream. It then hands the written bytes to addEvent_Raw, which
 * copies them into a new NetEventData. addEvent then stamps that event with the next index and
 * appends it to the pending list. writeTo writes pending events from the front on every call until
 * onEventAcked removes those at or below the acknowledged index, and Clear restarts numbering and
 * empties the list.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

public class NetEventsQueue
{
    //not serialized, but needed in order to address binary writing/reading
    MemoryStream ms;
    /// <summary>
    /// Scratch writer shared by every addEvent_ helper: each rewinds Position to 0 before writing
    /// and passes Position as the length, so stale bytes left past Position by an earlier, longer
    /// event are never copied into a new event.
    /// </summary>
    BinaryWriter mbw;

    /// <summary>
    /// Highest event index the server has confirmed; 0 means nothing has been confirmed yet.
    /// </summary>
    public int lastAckedIndex;
    /// <summary>
    /// Starts at 1 so the first event's index is above the initial lastAckedIndex of 0.
    /// </summary>
    int nextEventIndex = 1;
    /// <summary>
    /// Kept in ascending eventIndex order because addEvent only appends with increasing indexes;
    /// onEventAcked depends on this to stop at the first unconfirmed event.
    /// </summary>
    List<NetEventData> pending = new List<NetEventData>();        

    public NetEventsQueue()
    {
        ms = new MemoryStream();
        mbw = new BinaryWriter(ms);
    }


    public void addEvent(NetEventData ne)
    {
        // Any eventIndex the caller set is overwritten here.
        ne.eventIndex = nextEventIndex;

        nextEventIndex++;

        pending.Add(ne);
    }

    public bool hasPendingEventOfType(int t)
    {
        for (int i = 0; i < pending.Count; i++)
        {
            if (pending[i].type == t)
            {
                return true;
            }
        }

        return false;
    }
    

    public void onEventAcked(int highestAckedIndex)
    {
        // An equal or lower acknowledgement is ignored, so lastAckedIndex never moves backwards.
        if (lastAckedIndex >= highestAckedIndex)
        {
            //already acked stuff (likely by a previous packet that arrived late)
            return;
        }

        lastAckedIndex = highestAckedIndex;

        //remove anything that's confirmed
        while (pending.Count > 0)
        {
            // Example: pending holds 5, 6, 7 and the ack is 6, so 5 and 6 are removed and the loop
            // stops at 7.
            if (pending[0].eventIndex <= highestAckedIndex)
            {
                Core.DebugLog("Event " + pending[0].eventIndex + " has been acked!");
                pending.RemoveAt(0);
            }
            else
            {
                break;
            }
        }
    }

    /// <summary>
    /// Layout: count (byte), then the first event's index (short), then type (byte) and raw payload
    /// for each event. Later indexes are not sent; the reader gets them by counting up from the
    /// first. Payloads have no length prefix, so the reader must know each type's size from the
    /// type alone. At most 255 events go at a time; the rest follow once these are acked.
    /// </summary>
    public void writeTo(BinaryWriter bw)
    {
        // The count goes on the wire as one byte, hence the cap.
        int count = Math.Min(pending.Count, 255);
        bw.Write((byte)count);

        if (count > 0)
        {
            // Only the first index is sent, as a 16-bit signed value; the reader numbers the rest
            // upward from it.
            bw.Write((short)pending[0].eventIndex);

            for (int i = 0; i < count; i++)
            {
                NetEventData n = pending[i];
                Core.DebugLog("NetEventsQueue::writeTo: writing C2S event " + n.eventIndex + "! Last acked C2S " + lastAckedIndex + " ");

                bw.Write((byte)n.type);

                // Events with a null or empty payload contribute only their type byte, as with the
                // respawn request.
                if (n.data != null)
                {
                    if (n.data.Length > 0)
                    {
                        bw.Write(n.data);
                    }
                }
            }
        }
        
    }

    public void addEvent_Raw(byte[] data, int len, int type)
    {
        NetEventData n = new NetEventData();
        // With len 0, data stays null, which writeTo handles by writing no payload.
        if (len != 0)
        {
            n.data = new byte[len];
            // The bytes are copied so that later reuse of the scratch stream cannot change an
            // event already queued.
            System.Buffer.BlockCopy(data, 0, n.data, 0, len);
        }

        n.type = type;

        this.addEvent(n);
    }

    public void addEvent_HitPlayer(int hitClientID, int dmg)
    {  
        Core.DebugLog("addEvent_HitPlayer: hit player " + hitClientID + "!");

        // Payload is 3 bytes: client id as ushort, then damage as one byte.
        mbw.BaseStream.Position = 0;

        mbw.Write((ushort)hitClientID);
        mbw.Write((byte)dmg);

        // Position after the writes equals the payload length, 3 here, so exactly those bytes are
        // copied.
        addEvent_Raw(ms.ToArray(), (int)mbw.BaseStream.Position, (int)ClientEvent.CE_HitPlayer);
    }

    public void addEvent_SetPlayerName(string newName)
    {
        Core.DebugLog("addEvent_SetPlayerName: newName " + newName + "!");

        mbw.BaseStream.Position = 0;

        // Whatever writeStr puts into the stream becomes the payload, and Position gives its
        // length.
        BinaryUtils.writeStr(mbw, newName);

        addEvent_Raw(ms.ToArray(), (int)mbw.BaseStream.Position, (int)ClientEvent.CE_SetName);
    }

    public void addEvent_ClientSpawnItemsList(int clientID, ItemOnList[] items)
    {
        Core.DebugLog("addEvent_ClientSpawnItemsList: list with " + items.Length + " items!");

        mbw.BaseStream.Position = 0;

        mbw.Write((ushort)clientID);

        // Item count is one byte, and each item adds a type byte and a count byte, so 4 items give
        // 2 + 1 + 8 = 11 bytes.
        mbw.Write((byte)items.Length);

        for (int i = 0; i < items.Length; i++)
        {
            mbw.Write((byte)items[i].type);
            mbw.Write((byte)items[i].count);
        }

        addEvent_Raw(ms.ToArray(), (int)mbw.BaseStream.Position, (int)ClientEvent.CE_ClientSpawnItemsList);
    }

    internal void addEvent_TankShoot(int networkedID)
    {
        mbw.BaseStream.Position = 0;

        mbw.Write((ushort)networkedID);

        addEvent_Raw(ms.ToArray(), (int)mbw.BaseStream.Position, (int)ClientEvent.CE_TankShoot);
    }

    public void addEvent_RequestRespawn()
    {       
        Core.DebugLog("addEvent_RequestRespawn: !");

        mbw.BaseStream.Position = 0;
        // Nothing is written after the rewind, so len is 0 and the event carries no payload.
        addEvent_Raw(ms.ToArray(), (int)mbw.BaseStream.Position, (int)ClientEvent.CE_RequestRespawn);
    }

    internal void addEvent_LocalPlayerSay(string text)
    {
        Core.DebugLog("addEvent_LocalPlayerSay: " + text + "!");

        mbw.BaseStream.Position = 0;

        BinaryUtils.writeStr(mbw, text);

        addEvent_Raw(ms.ToArray(), (int)mbw.BaseStream.Position, (int)ClientEvent.CE_PlayerSay);
    }

    public void addEvent_RequestRespawnAtPos(Vector3 p)
    {
        Core.DebugLog("addEvent_RequestRespawnAtPos: " + p + "!");

        mbw.BaseStream.Position = 0;

        // Three 4-byte floats make a 12-byte payload.
        mbw.Write(p.x);
        mbw.Write(p.y);
        mbw.Write(p.z);

        addEvent_Raw(ms.ToArray(), (int)mbw.BaseStream.Position, (int)ClientEvent.CE_RequestRespawnAtPos);
    }

    internal void addEvent_ItemPickedUp(int netPickupID)
    {
        Core.DebugLog("addEvent_ItemPickedUp: !");

        mbw.BaseStream.Position = 0;

        mbw.Write((ushort)netPickupID);

        addEvent_Raw(ms.ToArray(), (int)mbw.BaseStream.Position, (int)ClientEvent.CE_PickedItem);
    }

    /// <summary>
    /// Only the queue state is reset; indexes restart at 1 and the scratch stream is left as is.
    /// </summary>
    internal void Clear()
    {
        nextEventIndex = 1;
        pending.Clear();
        lastAckedIndex = 0;
    }

    internal void addEvent_ItemDropped(int netPickupID, Vector3 pos)
    {
        Core.DebugLog("addEvent_ItemDropped: " + netPickupID + " at " + pos + "!");

        mbw.BaseStream.Position = 0;

        mbw.Write((ushort)netPickupID);

        mbw.Write(pos.x);
        mbw.Write(pos.y);
        mbw.Write(pos.z);

        addEvent_Raw(ms.ToArray(), (int)mbw.BaseStream.Position, (int)ClientEvent.CE_DroppedItem);
    }

    public void addEvent_Heal(int healAmount)
    {
        Core.DebugLog("addEvent_Heal: " + healAmount + "!");

        mbw.BaseStream.Position = 0;

        mbw.Write((ushort)healAmount);

        addEvent_Raw(ms.ToArray(), (int)mbw.BaseStream.Position, (int)ClientEvent.CE_Heal);
    }

    public void addEvent_DoorStartedOpening(int doorID)
    {
        Core.DebugLog("addEvent_DoorStartedOpening: " + doorID + "!");

        mbw.BaseStream.Position = 0;

        mbw.Write((ushort)doorID);

        addEvent_Raw(ms.ToArray(), (int)mbw.BaseStream.Position, (int)ClientEvent.CE_Door_Open);
    }

    public void addEvent_DoorStartedClosing(int doorID)
    {
        Core.DebugLog("addEvent_DoorStartedClosing: " + doorID + "!");

        mbw.BaseStream.Position = 0;

        mbw.Write((ushort)doorID);

        addEvent_Raw(ms.ToArray(), (int)mbw.BaseStream.Position, (int)ClientEvent.CE_Door_Close);
    }

    public void addEvent_GetBoxContents(int boxID)
    {
        Core.DebugLog("addEvent_GetBoxContents: " + boxID + "!");

        mbw.BaseStream.Position = 0;

        mbw.Write((ushort)boxID);

        addEvent_Raw(ms.ToArray(), (int)mbw.BaseStream.Position, (int)ClientEvent.CE_Box_GetContents);
    }

    internal void addEvent_ItemSpawn(int count, ItemType itemType, Vector3 pos)
    {
        Core.DebugLog("addEvent_ItemSpawn: " + itemType + " at " + pos + "!");

        mbw.BaseStream.Position = 0;

        // Layout: count as ushort, item type as byte, then three floats, 15 bytes in all.
        mbw.Write((ushort)count);

        mbw.Write((byte)itemType);

        mbw.Write(pos.x);
        mbw.Write(pos.y);
        mbw.Write(pos.z);

        addEvent_Raw(ms.ToArray(), (int)mbw.BaseStream.Position, (int)ClientEvent.CE_SpawnedItem);
    }

    internal void addEvent_TryToTakeItemFromChest(int netBoxID, ItemType t, int count)
    {
        Core.DebugLog("addEvent_TryToTakeItemFromChest: " + t + " at " + count + "!");

        mbw.BaseStream.Position = 0;

        // Layout: box id as ushort, item type as byte, amount as ushort, 5 bytes; the add-to-chest
        // event uses the same layout.
        mbw.Write((ushort)netBoxID);

        mbw.Write((byte)t);

        mbw.Write((ushort)count);

        addEvent_Raw(ms.ToArray(), (int)mbw.BaseStream.Position, (int)ClientEvent.CE_TryToTakeItemFromBox);
    }

    internal void addEvent_TryToAddItemToChest(int netBoxID, ItemType t, int count)
    {
        Core.DebugLog("addEvent_TryToAddItemToChest: " + t + " at " + count + "!");

        mbw.BaseStream.Position = 0;

        mbw.Write((ushort)netBoxID);

        mbw.Write((byte)t);

        mbw.Write((ushort)count);

        addEvent_Raw(ms.ToArray(), (int)mbw.BaseStream.Position, (int)ClientEvent.CE_TryToAddItemToChest);
    }

    internal void addEvent_MyRocketHitPlayer(int netClientID, int dmg)
    {
        Core.DebugLog("addEvent_MyRocketHitPlayer: hit player " + netClientID + "!");

        mbw.BaseStream.Position = 0;

        mbw.Write((ushort)netClientID);
        mbw.Write((byte)dmg);

        addEvent_Raw(ms.ToArray(), (int)mbw.BaseStream.Position, (int)ClientEvent.CE_MyRocketHitPlayer);
    }

    internal void addEvent_RequestTeamAssign()
    {
        mbw.BaseStream.Position = 0;

        // Empty payload: only the type byte reaches the wire.
        addEvent_Raw(ms.ToArray(), (int)mbw.BaseStream.Position, (int)ClientEvent.CE_RequestTeamAssign);
    }

    internal void addEvent_RequestClientName(int netClientID)
    {
        Core.DebugLog("addEvent_RequestClientName: asking for player " + netClientID + "!");

        mbw.BaseStream.Position = 0;

        mbw.Write((ushort)netClientID);

        addEvent_Raw(ms.ToArray(), (int)mbw.BaseStream.Position, (int)ClientEvent.CE_RequestClientName);
    }

    internal void addEvent_AFKTimeReached(int time)
    {
        Core.DebugLog("addEvent_AFKTimeReached: reached" + time + "!");

        mbw.BaseStream.Position = 0;
        // Time is sent as a ushort, 2 bytes.
        mbw.Write((ushort)time);

        addEvent_Raw(ms.ToArray(), (int)mbw.BaseStream.Position, (int)ClientEvent.CE_AFKTimeReached);
    }

    internal void addEvent_FellBelowKillPlaneY()
    {
        Core.DebugLog("addEvent_FellBelowKillPlaneY: !");

        mbw.BaseStream.Position = 0;
        // Empty payload, like the respawn request.
        addEvent_Raw(ms.ToArray(), (int)mbw.BaseStream.Position, (int)ClientEvent.CE_FellBelowKillPlaneY);
    }

    internal void addEvent_PlacedBuildable(BuildableType t, int lX, int lY, int lZ, int chosenRotIndex)
    {
        Core.DebugLog("addEvent_PlacedBuildable: !");

        mbw.BaseStream.Position = 0;

        mbw.Write((byte)t);

        // Coordinates are written as signed 16-bit values; with the type and rotation bytes, the
        // payload is 8 bytes.
        mbw.Write((short)lX);
        mbw.Write((short)lY);
        mbw.Write((short)lZ);

        mbw.Write((byte)chosenRotIndex);

        addEvent_Raw(ms.ToArray(), (int)mbw.BaseStream.Position, (int)ClientEvent.CE_PlacedBuildable);
    }

    internal void addEvent_LocalPlayerHitVehicle(Vehicle v, int dmg, ItemType itemType)
    {
        Core.DebugLog("addEvent_LocalPlayerHitVehicle: !");

        mbw.BaseStream.Position = 0;

        // Layout: vehicle id as ushort, damage as byte, item type as byte, 4 bytes.
        mbw.Write((ushort)v.networkedID);

        mbw.Write((byte)dmg);

        mbw.Write((byte)itemType);

        addEvent_Raw(ms.ToArray(), (int)mbw.BaseStream.Position, (int)ClientEvent.CE_VehicleHitByPlayer);
    }

    internal void addEvent_BuildableHitByPlayer(int netBuildID, ItemType type)
    {
        Core.DebugLog("addEvent_BuildableHitByPlayer: !");

        mbw.BaseStream.Position = 0;

        // Here the item type byte comes before the ushort id, the reverse of the order in the
        // vehicle hit event.
        mbw.Write((byte)type);
        mbw.Write((ushort)netBuildID);

        addEvent_Raw(ms.ToArray(), (int)mbw.BaseStream.Position, (int)ClientEvent.CE_BuildableHitByPlayer);
    }
}
