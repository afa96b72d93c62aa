/*
 * Keeps a static registry of spawn points per team and answers random or nearest lookups from it.
 * Each point moves itself one unit up, registers in Awake, then snaps onto the nearest navmesh
 * position; Start hides and strips its renderer and collider, and OnDestroy or a team change takes
 * it out of the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class SpawnPoint : MonoBehaviour
{
    public AITeam team;//the team that can spawn at this place

    /// <summary>
    /// A team's list is created on first use and is only ever emptied, never removed.
    /// </summary>
    public static Dictionary<AITeam, List<SpawnPoint>> dict = new Dictionary<AITeam, List<SpawnPoint>>();

    private void Awake()
    {
        transform.position += Vector3.up;
        addToSpawnsList();

        NavMeshHit hit;
        // Samples within 10000 units across all navmesh areas (mask -1); if nothing is found the
        // point stays at its lifted position.
        if (NavMesh.SamplePosition(transform.position, out hit, 10000, -1))
        {
            transform.position = hit.position;
        }
    }

    private void addToSpawnsList()
    {
        if (!dict.TryGetValue(team, out List<SpawnPoint> existing))
        {
            existing = new List<SpawnPoint>();
            dict.Add(team, existing);
        }
        existing.Add(this);
    }

    // Use this for initialization
    void Start()
    {
        MeshRenderer rend = GetComponent<MeshRenderer>();
        if (rend != null)
        {
            rend.enabled = false;
        }
        Collider col = GetComponent<Collider>();
        if (col != null)
        {
            col.enabled = false;
            Destroy(col);
        }
    }

    private void removeFromSpawnsList()
    {
        if (dict.TryGetValue(team, out List<SpawnPoint> existing))
        {
            existing.Remove(this);
        }
    }

    private void OnDestroy()
    {
        removeFromSpawnsList();
    }

    internal static Vector3 GetRandomSpawnPointForTeam(AITeam spawnTeam)
    {
        if (SpawnPoint.dict == null)
        {
            return Vector3.zero;
        }
        if (!SpawnPoint.dict.TryGetValue(spawnTeam, out List<SpawnPoint> objs))
        {
            Debug.Log("Failed to find spawn for " + spawnTeam);
            return Vector3.zero;
        }

        // Scanning starts at a random index and wraps around, so a random active point is picked,
        // e.g. with 4 points and start 2 the order is 2, 3, 0, 1.
        int startAt = UnityEngine.Random.RandomRange(0,objs.Count);
        if (objs.Count == 0)
        {
            return Vector3.zero;
        }
        for (int i = 0; i < objs.Count; i++)
        {
            int targ = (i + startAt) % objs.Count;
            if (objs[targ].gameObject.active)
            {
                return objs[targ].transform.position;
            }
        }
        return Vector3.zero;
    }


    internal static Vector3 GetNearestSpawnPointForTeam(Vector3 toPoint, AITeam spawnTeam)
    {
        if (SpawnPoint.dict == null)
        {
            return Vector3.zero;
        }
        if (!SpawnPoint.dict.TryGetValue(spawnTeam, out List<SpawnPoint> objs))
        {
            Debug.Log("Failed to find spawn for " + spawnTeam);
            return Vector3.zero;
        }
        int startAt = UnityEngine.Random.RandomRange(0, objs.Count);
        if (objs.Count == 0)
        {
            return Vector3.zero;
        }
        int winner = 0;
        float nearest = float.MaxValue;
        for (int i = 0; i < objs.Count; i++)
        {
            int targ = (i + startAt) % objs.Count;

            // Destroyed entries met on the way are removed from the shared list, and winner moves
            // down one when it sat after the removed slot.
            if (objs[targ] == null)
            {
                objs.RemoveAt(targ);
                if (winner > targ)
                {
                    winner--;
                }
                i--;
                continue;
            }
            if (objs[targ].gameObject.active)
            {
                float cDist = Vector3.Distance(toPoint, objs[targ].transform.position);
                if (cDist < nearest)
                {
                    nearest = cDist;
                    winner = targ;
                }
            }
        }
        if (objs.Count == 0)
        {
            return Vector3.zero;
        }
        // If no entry is active, winner stays 0 and the first entry's position is returned.
        return objs[winner].transform.position;
    }

    internal static void removeAllSpawnpointsOfTeam(AITeam spawnTeam)
    {
        if (!SpawnPoint.dict.TryGetValue(spawnTeam, out List<SpawnPoint> objs))
        {
            Debug.Log("Failed to find spawn for " + spawnTeam);
            return;
        }
        // Only the list is emptied; the objects stay, and their later OnDestroy finds nothing to
        // remove.
        objs.Clear();
    }

    internal void setSpawnpointTeam(AITeam nt)
    {
        // Removal has to come before the team changes, because it looks up the list by the current
        // team.
        removeFromSpawnsList();
        this.team = nt;
        addToSpawnsList();
    }

    internal static SpawnPoint GetRandomSpawnPointObjForTeam(AITeam spawnTeam)
    {
        if (SpawnPoint.dict == null)
        {
            return null;
        }
        if (!SpawnPoint.dict.TryGetValue(spawnTeam, out List<SpawnPoint> objs))
        {
            Debug.Log("Failed to find spawn for " + spawnTeam);
            return null;
        }
        if (objs.Count == 0)
        {
            return null;
        }
        // Unlike the position lookups, this does not skip inactive points.
        return objs[UnityEngine.Random.RandomRange(0,objs.Count)];
    }
}
