/*
 * Runs grid-based construction: it keeps a list of placed pieces and a short list of selectable
 * prefabs, moves a tinted preview to the cell under the screen centre while building mode is on,
 * and spawns the real piece when the player confirms. Update calls updateBuilding each frame,
 * which uses canPlace to check the aimed cell and rotation and stores the last valid cell in lX,
 * lY, lZ and the rotation in chosenRotIndex. placeCurrentBuildable later builds from those same
 * fields. Grid cells map to world space at 2 units per step horizontally and 4 per level
 * vertically. Placing or destroying a piece rebuilds the navmesh over staticWorldParent and
 * notifies every character. Almost every query is a linear scan of the build list, matching on
 * grid coordinates, type and rotation.
 */
using UnityEngine;
using System;using System.Collections;using System.Collections.Generic;
using UnityEngine.AI;

public class BuildSystem : MonoBehaviour {
    /// <summary>
    /// When true, isTileAtSlot reports a floor in every cell of level 0, and canPlace accepts a new
    /// Floor on any level as long as canBuildOnSlot passes, with no support needed from below or
    /// beside.
    /// </summary>
    public bool isFloorEverywhere;

    /// <summary>
    /// canPlace accepts a Floor without any support when its level gy equals this value; the slot
    /// still has to pass canBuildOnSlot.
    /// </summary>
    public int specialFloorLevel;

    /// <summary>
    /// Assigned in Start. The static refreshBuildingHUD reaches the instance through this field and
    /// checks it for null first.
    /// </summary>
    public static BuildSystem Singleton;

    /// <summary>
    /// Every placed piece, in the order it was spawned. The delete and remove methods,
    /// onBuildableDestroyed and the purge loops in checkForFriedBuildables and canBuildOnSlot take
    /// entries out of it.
    /// </summary>
    public List<Buildable> build=new List<Buildable>();

    /// <summary>
    /// One horizontal grid step is GRIDSIZE * BUILD_SCALE = 2 world units and one level is GRID_Y *
    /// BUILD_SCALE = 4, so cell (1,1,0) sits at world (2,4,0). Spawned pieces and the preview are
    /// also scaled by BUILD_SCALE.
    /// </summary>
    public static float BUILD_SCALE = 2f;

    public static float GRIDSIZE = 1f;

    public static float GRID_Y = 2f;

    public GameObject prefab_floor;

    public GameObject prefab_stairs;

    public GameObject prefab_wall;

    public GameObject prefab_catcher;

    public GameObject prefab_wall_window;

    public GameObject prefab_wall_balustrade;

    public GameObject prefab_door;

    public GameObject prefab_pillar;

    public GameObject prefab_pillar_horizontal;

    public GameObject prefab_ladder;

    /// <summary>
    /// The selectable prefabs, filled in Start with floor, wall, stairs and pillar in that order.
    /// curBi indexes this list, and findBuildableForType, findBuildableDefForType and findPrefabFor
    /// search only these entries.
    /// </summary>
    private List<GameObject> buildables = new List<GameObject>();

    /// <summary>
    /// The live preview cloned from the selected prefab, with its colliders disabled. Its active
    /// flag means the current cell passed canPlace: updateBuilding sets it after a successful check
    /// and placeCurrentBuildable clears it after building.
    /// </summary>
    public GameObject tempObject;

    /// <summary>
    /// The prefab the preview was cloned from. placeCurrentBuildable instantiates this prefab
    /// rather than the preview, so the placed piece keeps the prefab's materials and collider
    /// state.
    /// </summary>
    public GameObject tempObjectPfb;

    /// <summary>
    /// These two planes are hidden and 1000 times scaled. Each frame they are moved to the player's
    /// level and to the level above, so the centre ray still hits something over empty space.
    /// </summary>
    public GameObject placingPlane;

    public GameObject placingPlaneTop;

    /// <summary>
    /// Parent of the named ground plane and of every spawned piece except doors. The NavMeshSurface
    /// created in rebuildNav collects its children, and rebatchWorld combines them.
    /// </summary>
    public GameObject staticWorldParent;

    /// <summary>
    /// The X and Z extents of the grid. spawnOnGrid only ever widens these bounds, while
    /// recalcBounds recomputes them from zero, so after a recalc they always include cell 0.
    /// </summary>
    public int maxX;

    public int minX;

    public int maxZ;

    public int minZ;

    /// <summary>
    /// The minimum time, in seconds, between two successful placements. placeCurrentBuildable sets
    /// cooldownLeft to this value and Update counts it down.
    /// </summary>
    private const float build_cooldown = 0.5f;

    private float cooldownLeft;

    /// <summary>
    /// Index into buildables of the selected prefab. selectedPrevBuildable and
    /// selectedNextBuildable wrap it at both ends of the list.
    /// </summary>
    private int curBi;

    /// <summary>
    /// Last cell that passed canPlace in updateBuilding; placeCurrentBuildable and
    /// canPlaceCurrentBuildable act on this cell.
    /// </summary>
    private int lX;

    private int lY;

    private int lZ;

    /// <summary>
    /// The rotation the player last chose; chosenRotIndex is the one actually applied and can
    /// differ after canPlace searches for a fitting rotation. Both range 0..3, one step being 90
    /// degrees about Y.
    /// </summary>
    private int preferredRotIndex;

    public int chosenRotIndex;

    /// <summary>
    /// Cell of the last valid preview position; when the aimed cell differs from it, updateBuilding
    /// first retries preferredRotIndex in the new cell.
    /// </summary>
    public int pX;

    public int pY;

    public int pZ;

    /// <summary>
    /// Layer index looked up by the name Buildable in Start.
    /// </summary>
    public static int layer_buildable;

    public BuildSystem ()
    {
    }

    /// <summary>
    /// Drops the piece from the build list and re-bakes the navigation mesh; it does not destroy
    /// the object itself.
    /// </summary>
    public void onBuildableDestroyed (Buildable b)
    {
        this.build.Remove (b);
        this.rebuildNav ();
    }

    /// <summary>
    /// Does nothing unless NetGame is offline. The first call adds a NavMeshSurface to
    /// staticWorldParent that collects child objects and bakes it from scratch; later calls go
    /// through the surface's MY_UpdateNavMesh. Every character in Character.chars is then sent
    /// onNavmeshModified.
    /// </summary>
    public void rebuildNav ()
    {
        if (NetGame.state != NetGameState.Offline) {
            return;
        }
        NavMeshSurface surface = this.staticWorldParent.GetComponent<NavMeshSurface> ();
        if (surface == null) {
            surface = this.staticWorldParent.AddComponent<NavMeshSurface> ();
            surface.collectObjects = CollectObjects.Children;
            surface.BuildNavMesh ();
        } else {
            surface.MY_UpdateNavMesh ();
        }
        for (int i = 0; i < Character.chars.Count; i++) {
            Character.chars [i].onNavmeshModified ();
        }
    }

    /// <summary>
    /// Spawns a 2x2 patch of floor at level 0, covering cells x 0..1 and z 0..1, which is world
    /// (0,0,0) to (2,0,2). It goes through spawnOnGrid directly, so no placement rule or cost is
    /// applied, and the navmesh is not rebuilt here.
    /// </summary>
    public void createStartRaft ()
    {
        this.spawnOnGrid (this.prefab_floor, 0, 0, 0, 0, false, -1);
        this.spawnOnGrid (this.prefab_floor, 1, 0, 0, 0, false, -1);
        this.spawnOnGrid (this.prefab_floor, 1, 0, 1, 0, false, -1);
        this.spawnOnGrid (this.prefab_floor, 0, 0, 1, 0, false, -1);
    }

    public int countBuildablesForType (BuildableType t)
    {
        int count = 0;
        for (int i = 0; i < this.build.Count; i++) {
            Buildable buildable = this.build [i];
            if (buildable.type == t) {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Returns the Buildable component of the registered prefab whose type is t, or null when that
    /// type is not registered. Each registered prefab must carry a Buildable, because the
    /// GetComponent result is read without a null check.
    /// </summary>
    public Buildable findBuildableDefForType (BuildableType t)
    {
        for (int i = 0; i < this.buildables.Count; i++) {
            Buildable buildable = this.buildables [i].GetComponent<Buildable> ();
            if (buildable.type == t) {
                return buildable;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first placed piece of type t, in the order the pieces were spawned, or null when
    /// there is none.
    /// </summary>
    public Buildable getFirstBuildable (BuildableType t)
    {
        for (int i = 0; i < this.build.Count; i++) {
            Buildable buildable = this.build [i];
            if (buildable.type == t) {
                return buildable;
            }
        }
        return null;
    }

    /// <summary>
    /// Scans every placed piece of type t whose gridY equals lvl and keeps the closest to p.
    /// Because the comparison is strict, a tie keeps the piece found earlier. Returns null when
    /// nothing matches.
    /// </summary>
    public Buildable getNearestBuildableOnLevel (Vector3 p, BuildableType t, int lvl)
    {
        if (this.build.Count == 0) {
            return null;
        }
        float nearestDistance = float.MaxValue;
        Buildable result = null;
        for (int i = 0; i < this.build.Count; i++) {
            Buildable buildable = this.build [i];
            if (buildable.gridY == lvl) {
                if (buildable.type == t) {
                    float distance = Vector3.Distance (buildable.transform.position, p);
                    if (distance < nearestDistance) {
                        nearestDistance = distance;
                        result = buildable;
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Same search as getNearestBuildableOnLevel, but pieces on every level are considered.
    /// </summary>
    public Buildable getNearestBuildable (Vector3 p, BuildableType t)
    {
        if (this.build.Count == 0) {
            return null;
        }
        float nearestDistance = float.MaxValue;
        Buildable result = null;
        for (int i = 0; i < this.build.Count; i++) {
            Buildable buildable = this.build [i];
            if (buildable.type == t) {
                float distance = Vector3.Distance (buildable.transform.position, p);
                if (distance < nearestDistance) {
                    nearestDistance = distance;
                    result = buildable;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Unity's plane primitive is 10 units across, so scaling it by 1000 gives a 10000-unit catch
    /// surface. The renderer is hidden but the collider stays, so raycasts still hit it, and the
    /// named GhostPlaneLayer layer is assigned.
    /// </summary>
    public void setupPlane (GameObject go)
    {
        go.transform.localScale = new Vector3 (1000f, 1f, 1000f);
        MeshRenderer meshRenderer = go.GetComponent<MeshRenderer> ();
        if (meshRenderer != null) {
            meshRenderer.enabled = false;
        }
        go.layer = LayerMask.NameToLayer ("GhostPlaneLayer");
    }

    /// <summary>
    /// Builds an 18-cell strip along X with walls at z 0 and z 4, floor at level 0 across z 0..3,
    /// and stairs at (5,0,3) with rotation 3. Those stairs occupy x 5..7 at z 3, and their top is
    /// at (8,1,3), which is exactly where the upper floor starts, since it runs from x 8 to 17.
    /// Placement rules are skipped, so a wall and a floor can share a cell.
    /// </summary>
    public void spawnTestBuilding ()
    {
        for (int i = 0; i < 18; i++) {
            this.spawnOnGrid (this.prefab_wall, i, 0, 0, 0, false, -1);
            this.spawnOnGrid (this.prefab_floor, i, 0, 0, 0, false, -1);
            this.spawnOnGrid (this.prefab_floor, i, 0, 1, 0, false, -1);
            this.spawnOnGrid (this.prefab_floor, i, 0, 2, 0, false, -1);
            this.spawnOnGrid (this.prefab_floor, i, 0, 3, 0, false, -1);
            if (i == 5) {
                this.spawnOnGrid (this.prefab_stairs, i, 0, 3, 3, false, -1);
            }
            if (i > 7) {
                this.spawnOnGrid (this.prefab_floor, i, 1, 3, 0, false, -1);
            }
            this.spawnOnGrid (this.prefab_wall, i, 0, 4, 0, false, -1);
        }
        this.rebuildNav ();
    }

    /// <summary>
    /// The order matters here. The placing planes and staticWorldParent must exist before
    /// setupBuildable creates the preview and before rebuildNav attaches the NavMeshSurface.
    /// </summary>
    public void Start ()
    {
        BuildSystem.Singleton = this;
        this.placingPlane = GameObject.CreatePrimitive (PrimitiveType.Plane);
        this.setupPlane (this.placingPlane);
        this.placingPlaneTop = GameObject.CreatePrimitive (PrimitiveType.Plane);
        this.setupPlane (this.placingPlaneTop);
        this.staticWorldParent = new GameObject ("StaticWorldParent");
        // Moves the scene object named BuildableWorldGroundPlane under staticWorldParent, keeping
        // its world position, so the navmesh bake collects it together with the spawned pieces.
        GameObject groundPlane = GameObject.Find ("BuildableWorldGroundPlane");
        if (groundPlane != null) {
            groundPlane.transform.SetParent (this.staticWorldParent.transform, true);
        }
        // Registration order defines the selection indices: 0 is floor, 1 wall, 2 stairs and 3
        // pillar.
        this.buildables.Add (this.prefab_floor);
        this.buildables.Add (this.prefab_wall);
        this.buildables.Add (this.prefab_stairs);
        this.buildables.Add (this.prefab_pillar);
        BuildSystem.layer_buildable = LayerMask.NameToLayer ("Buildable");
        // Creates the floor preview right away. Its active flag stays false until updateBuilding
        // finds a valid cell.
        this.setupBuildable (0);
        this.rebuildNav ();
    }

    /// <summary>
    /// Returns the registered prefab GameObject for type t, or null when no registered prefab has
    /// that type.
    /// </summary>
    public GameObject findBuildableForType (BuildableType t)
    {
        for (int i = 0; i < this.buildables.Count; i++) {
            GameObject prefab = this.buildables [i];
            Buildable buildable = prefab.GetComponent<Buildable> ();
            if (buildable.type == t) {
                return prefab;
            }
        }
        return null;
    }

    /// <summary>
    /// Destroys every placed piece and empties the list. The bounds and the navmesh are left
    /// unchanged; recalcBounds and rebuildNav are separate calls.
    /// </summary>
    public void deleteAllBuildings ()
    {
        for (int i = 0; i < this.build.Count; i++) {
            Buildable buildable = this.build [i];
            UnityEngine.Object.Destroy (buildable.gameObject);
        }
        this.build.Clear ();
    }

    /// <summary>
    /// bi must be a valid index into buildables. The preview is rebuilt from scratch, which also
    /// reapplies chosenRotIndex and the affordability tint.
    /// </summary>
    public void setupBuildable (int bi)
    {
        this.curBi = bi;
        this.setupPlacingObject (this.buildables [bi]);
    }

    /// <summary>
    /// A cell counts as standing ground if it holds a floor or is the top landing of any stairs.
    /// </summary>
    public bool isTileOrStairsTopAt (int x, int y, int z)
    {
        return this.isTileAtSlot (x, y, z) || this.isAtStairsTop (x, y, z, -1);
    }

    /// <summary>
    /// Matches type, cell and rotation exactly; any other rotation in the same cell does not count.
    /// </summary>
    public bool isTypeAtSlot (int x, int y, int z, BuildableType type, int rot)
    {
        for (int i = 0; i < this.build.Count; i++) {
            Buildable buildable = this.build [i];
            if (buildable.type == type) {
                if (buildable.gridX == x) {
                    if (buildable.gridY == y) {
                        if (buildable.gridZ == z) {
                            if (buildable.rotIndex == rot) {
                                return true;
                            }
                        }
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// The wall family here is Wall, Door and WallWithWindow, at any rotation; WallBalustrade does
    /// not count.
    /// </summary>
    public bool isWallAtSlot (int x, int y, int z)
    {
        for (int i = 0; i < this.build.Count; i++) {
            Buildable buildable = this.build [i];
            if (buildable.type == BuildableType.Wall || buildable.type == BuildableType.Door || buildable.type == BuildableType.WallWithWindow) {
                if (buildable.gridX == x) {
                    if (buildable.gridY == y) {
                        if (buildable.gridZ == z) {
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }

    public bool isLadderAtSlot (int x, int y, int z)
    {
        for (int i = 0; i < this.build.Count; i++) {
            Buildable buildable = this.build [i];
            if (buildable.type == BuildableType.Ladder) {
                if (buildable.gridX == x) {
                    if (buildable.gridY == y) {
                        if (buildable.gridZ == z) {
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Same wall family as the overload above, but only a piece with exactly rotIndex counts, so
    /// two walls on different sides of one cell do not clash.
    /// </summary>
    public bool isWallAtSlot (int x, int y, int z, int rotIndex)
    {
        for (int i = 0; i < this.build.Count; i++) {
            Buildable buildable = this.build [i];
            if (buildable.type == BuildableType.Wall || buildable.type == BuildableType.Door || buildable.type == BuildableType.WallWithWindow) {
                if (buildable.gridX == x) {
                    if (buildable.gridY == y) {
                        if (buildable.gridZ == z) {
                            if (rotIndex == buildable.rotIndex) {
                                return true;
                            }
                        }
                    }
                }
            }
        }
        return false;
    }

    public bool isPillarAtSlot (int x, int y, int z)
    {
        for (int i = 0; i < this.build.Count; i++) {
            Buildable buildable = this.build [i];
            if (buildable.type == BuildableType.Pillar) {
                if (buildable.gridX == x) {
                    if (buildable.gridY == y) {
                        if (buildable.gridZ == z) {
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Only the Floor type counts; a Floor_Catcher does not. When isFloorEverywhere is set, level 0
    /// answers true before the scan.
    /// </summary>
    public bool isTileAtSlot (int x, int y, int z)
    {
        if (this.isFloorEverywhere && y == 0) {
            return true;
        }
        for (int i = 0; i < this.build.Count; i++) {
            Buildable buildable = this.build [i];
            if (buildable.type == BuildableType.Floor) {
                if (buildable.gridX == x) {
                    if (buildable.gridY == y) {
                        if (buildable.gridZ == z) {
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// The y != 0 guard means a cell on level 0 never checks a nonexistent level -1.
    /// </summary>
    public bool isWallUnder (int x, int y, int z)
    {
        return y != 0 && this.isWallAtSlot (x, y - 1, z);
    }

    public bool isLadderUnder (int x, int y, int z)
    {
        return y != 0 && this.isLadderAtSlot (x, y - 1, z);
    }

    /// <summary>
    /// Any piece anchored at the cell makes it occupied, whatever its type or rotation. Stairs
    /// count only at their anchor cell here, not over their whole footprint as in canBuildOnSlot.
    /// </summary>
    public bool isSlotFree (int x, int y, int z)
    {
        for (int i = 0; i < this.build.Count; i++) {
            Buildable buildable = this.build [i];
            if (buildable.gridX == x) {
                if (buildable.gridY == y) {
                    if (buildable.gridZ == z) {
                        return false;
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Wall, Door, WallWithWindow, Pillar and PillarHorizontal are ignored; any other piece
    /// anchored at the cell, WallBalustrade and Ladder included, marks it occupied.
    /// </summary>
    public bool isSlotFree_ignoreWallsAndPillars (int x, int y, int z)
    {
        int i;
        for (i = 0; i < this.build.Count; i++) {
            Buildable buildable = this.build [i];
            if (buildable.type != BuildableType.Wall) {
                if (buildable.type != BuildableType.Door) {
                    if (buildable.type != BuildableType.WallWithWindow) {
                        if (buildable.type != BuildableType.Pillar) {
                            if (buildable.type != BuildableType.PillarHorizontal) {
                                if (buildable.gridX == x) {
                                    if (buildable.gridY == y) {
                                        if (buildable.gridZ == z) {
                                            return false;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Only Wall, Door and WallWithWindow are ignored here; pillars do occupy the cell.
    /// </summary>
    public bool isSlotFree_ignoreWalls (int x, int y, int z)
    {
        int i;
        for (i = 0; i < this.build.Count; i++) {
            Buildable buildable = this.build [i];
            if (buildable.type != BuildableType.Wall) {
                if (buildable.type != BuildableType.Door) {
                    if (buildable.type != BuildableType.WallWithWindow) {
                        if (buildable.gridX == x) {
                            if (buildable.gridY == y) {
                                if (buildable.gridZ == z) {
                                    return false;
                                }
                            }
                        }
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Unity's overloaded == reports a destroyed object as null, so entries whose piece was
    /// destroyed elsewhere are dropped. After RemoveAt, i is decremented so the element that slides
    /// into slot i is not skipped.
    /// </summary>
    public void checkForFriedBuildables ()
    {
        for (int i = 0; i < this.build.Count; i++) {
            Buildable buildable = this.build [i];
            if (buildable == null || buildable.gameObject == null) {
                if (buildable != null) {
                    UnityEngine.Object.Destroy (buildable);
                }
                this.build.RemoveAt (i);
                i--;
            }
        }
    }

    /// <summary>
    /// Decides whether the cell is free for a solid piece. Edge pieces (walls, doors, ladders,
    /// pillars, balustrades) are ignored, any other piece anchored at the cell blocks it, and
    /// stairs also block their whole footprint. Destroyed entries are purged on the way, just as in
    /// checkForFriedBuildables.
    /// </summary>
    public bool canBuildOnSlot (int x, int y, int z)
    {
        for (int index = 0; index < this.build.Count; index++) {
            Buildable buildable = this.build [index];
            if (buildable == null || buildable.gameObject == null) {
                if (buildable != null) {
                    UnityEngine.Object.Destroy (buildable);
                }
                this.build.RemoveAt (index);
                index--;
                continue;
            }
            if (buildable.type == BuildableType.Wall || buildable.type == BuildableType.Door || buildable.type == BuildableType.Ladder || buildable.type == BuildableType.PillarHorizontal || buildable.type == BuildableType.Pillar || buildable.type == BuildableType.WallWithWindow || buildable.type == BuildableType.WallBalustrade) {
                continue;
            }
            if (buildable.gridX == x && buildable.gridY == y && buildable.gridZ == z) {
                return false;
            }
            // Stairs fill three cells on their own level and the same three one level up. Example
            // with rotation 0 at (4,0,6): cells z 4..6 at x 4 on levels 0 and 1. On top of that
            // they block (4,1,7), one cell past the anchor, on the upper level. Each other
            // rotation mirrors this along X or Z.
            if (buildable.type == BuildableType.Stairs) {
                if (buildable.rotIndex == 0) {
                    for (int levelOffset = 0; levelOffset < 2; levelOffset++) {
                        for (int cellZ = buildable.gridZ - 2; cellZ <= buildable.gridZ; cellZ++) {
                            if (buildable.gridX == x && cellZ == z) {
                                if (y == buildable.gridY + levelOffset) {
                                    return false;
                                }
                            }
                        }
                    }
                    // The extra blocked cell lies one step behind the anchor and one level up, on
                    // the side opposite the footprint.
                    if (buildable.gridX == x) {
                        if (buildable.gridZ + 1 == z) {
                            if (buildable.gridY + 1 == y) {
                                return false;
                            }
                        }
                    }
                }
                if (buildable.rotIndex == 1) {
                    for (int levelOffset = 0; levelOffset < 2; levelOffset++) {
                        for (int cellX = buildable.gridX - 2; cellX <= buildable.gridX; cellX++) {
                            if (cellX == x && buildable.gridZ == z) {
                                if (y == buildable.gridY + levelOffset) {
                                    return false;
                                }
                            }
                        }
                    }
                    if (buildable.gridX + 1 == x) {
                        if (buildable.gridZ == z) {
                            if (buildable.gridY + 1 == y) {
                                return false;
                            }
                        }
                    }
                }
                if (buildable.rotIndex == 2) {
                    for (int levelOffset = 0; levelOffset < 2; levelOffset++) {
                        for (int cellZ = buildable.gridZ; cellZ <= buildable.gridZ + 2; cellZ++) {
                            if (buildable.gridX == x && cellZ == z) {
                                if (y == buildable.gridY + levelOffset) {
                                    return false;
                                }
                            }
                        }
                    }
                    if (buildable.gridX == x) {
                        if (buildable.gridZ - 1 == z) {
                            if (buildable.gridY + 1 == y) {
                                return false;
                            }
                        }
                    }
                }
                if (buildable.rotIndex == 3) {
                    for (int levelOffset = 0; levelOffset < 2; levelOffset++) {
                        for (int cellX = buildable.gridX; cellX <= buildable.gridX + 2; cellX++) {
                            if (cellX == x && buildable.gridZ == z) {
                                if (y == buildable.gridY + levelOffset) {
                                    return false;
                                }
                            }
                        }
                    }
                    if (buildable.gridX - 1 == x) {
                        if (buildable.gridZ == z) {
                            if (buildable.gridY + 1 == y) {
                                return false;
                            }
                        }
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Removes every piece with this network id. Each one is deactivated and unparented right away,
    /// because Destroy only takes effect at the end of the frame; without that, the object would
    /// stay active and under staticWorldParent until then.
    /// </summary>
    internal void removeBuildableByNetIndex (int netBuildIndex)
    {
        for (int i = 0; i < this.build.Count; i++) {
            Buildable buildable = this.build [i];
            if (buildable.netBuildID == netBuildIndex) {
                this.build.RemoveAt (i);
                i--;
                buildable.gameObject.active = false;
                buildable.gameObject.transform.SetParent (null);
                UnityEngine.Object.Destroy (buildable.gameObject);
            }
        }
    }

    /// <summary>
    /// Destroys every piece anchored at the cell, whatever its type or rotation. Stairs whose
    /// footprint covers the cell from a different anchor stay in place.
    /// </summary>
    public void deleteOnGrid_all (int gridX, int gridY, int gridZ)
    {
        for (int i = 0; i < this.build.Count; i++) {
            Buildable buildable = this.build [i];
            if (buildable.gridX == gridX) {
                if (buildable.gridY == gridY) {
                    if (buildable.gridZ == gridZ) {
                        UnityEngine.Object.Destroy (buildable.gameObject);
                        this.build.RemoveAt (i);
                        i--;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Destroys only pieces that match type, cell and rotation exactly. Unlike removeFrom, the
    /// object is not unparented or deactivated first.
    /// </summary>
    public void deleteOnGrid (BuildableType typeCode, int gridX, int gridY, int gridZ, int rotIndex)
    {
        for (int i = 0; i < this.build.Count; i++) {
            Buildable buildable = this.build [i];
            if (buildable.type == typeCode) {
                if (buildable.gridX == gridX) {
                    if (buildable.gridY == gridY) {
                        if (buildable.gridZ == gridZ) {
                            if (buildable.rotIndex == rotIndex) {
                                UnityEngine.Object.Destroy (buildable.gameObject);
                                this.build.RemoveAt (i);
                                i--;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns true when nothing was spawned, which includes a type missing from buildables; only
    /// floor, wall, stairs and pillar are registered, so other types spawn nothing through this
    /// overload.
    /// </summary>
    public bool spawnOnGrid (BuildableType typeCode, int gridX, int gridY, int gridZ, int rotIndex, bool bSpawnedByLocalPlayer, int netID = -1)
    {
        GameObject prefab = this.findBuildableForType (typeCode);
        return prefab == null || this.spawnOnGrid (prefab, gridX, gridY, gridZ, rotIndex, bSpawnedByLocalPlayer, netID);
    }

    public bool isBuildableOfTypeAt_anyrot (BuildableType type, int x, int y, int z)
    {
        for (int i = 0; i < this.build.Count; i++) {
            Buildable buildable = this.build [i];
            if (buildable.type == type) {
                if (buildable.gridX == x) {
                    if (buildable.gridY == y) {
                        if (buildable.gridZ == z) {
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }

    public bool isBuildableOfTypeAt (BuildableType type, int x, int y, int z, int rotIndex)
    {
        for (int i = 0; i < this.build.Count; i++) {
            Buildable buildable = this.build [i];
            if (buildable.type == type) {
                if (buildable.gridX == x) {
                    if (buildable.gridY == y) {
                        if (buildable.gridZ == z) {
                            if (buildable.rotIndex == rotIndex) {
                                return true;
                            }
                        }
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Example: cell (3,1,-2) becomes world (3*1*2, 1*2*2, -2*1*2) = (6,4,-4).
    /// </summary>
    private Vector3 gridToReal (int x, int y, int z)
    {
        return new Vector3 ((float)x * BuildSystem.GRIDSIZE * BuildSystem.BUILD_SCALE, (float)y * BuildSystem.GRID_Y * BuildSystem.BUILD_SCALE, (float)z * BuildSystem.GRIDSIZE * BuildSystem.BUILD_SCALE);
    }

    /// <summary>
    /// Spawns without checking any placement rule or cost. The return value is inverted: true means
    /// nothing was spawned, either because an identical piece already exists or because a
    /// floor-like piece already covers the cell. false means a new piece was created.
    /// </summary>
    public bool spawnOnGrid (GameObject go, int x, int y, int z, int rotIndex, bool bSpawnedByLocalPlayer, int netID = -1)
    {
        Buildable prefabBuildable = go.GetComponent<Buildable> ();
        if (this.isBuildableOfTypeAt (prefabBuildable.type, x, y, z, rotIndex)) {
            return true;
        }
        // Floor and Floor_Catcher exclude each other, at any rotation, so a cell never holds two
        // floor-like pieces.
        if (prefabBuildable.type == BuildableType.Floor || prefabBuildable.type == BuildableType.Floor_Catcher) {
            if (this.isBuildableOfTypeAt_anyrot (BuildableType.Floor, x, y, z)) {
                return true;
            }
            if (this.isBuildableOfTypeAt_anyrot (BuildableType.Floor_Catcher, x, y, z)) {
                return true;
            }
        }
        GameObject instance = UnityEngine.Object.Instantiate<GameObject> (go);
        instance.transform.position = this.gridToReal (x, y, z);
        instance.transform.localScale = new Vector3 (BuildSystem.BUILD_SCALE, BuildSystem.BUILD_SCALE, BuildSystem.BUILD_SCALE);
        // Every collider on the root is forced on, whatever state the prefab had.
        Collider[] colliders = instance.GetComponents<Collider> ();
        foreach (Collider collider in colliders) {
            collider.enabled = true;
        }
        Buildable buildable = instance.GetComponent<Buildable> ();
        buildable.netBuildID = netID;
        buildable.gridX = x;
        buildable.gridY = y;
        buildable.gridZ = z;
        buildable.rotIndex = rotIndex;
        // Only the Y angle is replaced by rotIndex * 90, so rotIndex 3 gives 270 degrees; any X
        // and Z tilt in the prefab is kept.
        Vector3 eulerAngles = buildable.transform.rotation.eulerAngles;
        eulerAngles.y = (float)rotIndex * 90f;
        buildable.transform.rotation = Quaternion.Euler (eulerAngles);
        this.build.Add (buildable);
        // Bounds only grow here; removing pieces never shrinks them until recalcBounds runs.
        if (x < this.minX) {
            this.minX = x;
        }
        if (x > this.maxX) {
            this.maxX = x;
        }
        if (z < this.minZ) {
            this.minZ = z;
        }
        if (z > this.maxZ) {
            this.maxZ = z;
        }
        // Doors stay outside staticWorldParent, so the navmesh surface, which collects only its
        // children, and rebatchWorld both leave them out.
        if (buildable.type != BuildableType.Door) {
            instance.transform.SetParent (this.staticWorldParent.transform);
        }
        // The first HingeJoint in the piece gets its connected anchor fixed at zero instead of
        // having it derived automatically.
        HingeJoint hinge = instance.GetComponentInChildren<HingeJoint> ();
        if (hinge != null) {
            hinge.autoConfigureConnectedAnchor = false;
            hinge.connectedAnchor = Vector3.zero;
        }
        return false;
    }

    /// <summary>
    /// Every bound starts at zero and is widened by each piece's grid X and Z, so the result always
    /// spans cell 0. Example: pieces at x 3..5 give minX 0 and maxX 5.
    /// </summary>
    public void recalcBounds ()
    {
        this.minX = (this.maxX = (this.minZ = (this.maxZ = 0)));
        if (this.build.Count == 0) {
            this.minX = (this.maxX = (this.minZ = (this.maxZ = 0)));
        } else {
            for (int i = 0; i < this.build.Count; i++) {
                Buildable buildable = this.build [i];
                int gridX = buildable.gridX;
                int gridY = buildable.gridY;
                int gridZ = buildable.gridZ;
                if (gridX < this.minX) {
                    this.minX = gridX;
                }
                if (gridX > this.maxX) {
                    this.maxX = gridX;
                }
                if (gridZ < this.minZ) {
                    this.minZ = gridZ;
                }
                if (gridZ > this.maxZ) {
                    this.maxZ = gridZ;
                }
            }
        }
    }

    /// <summary>
    /// Merges the meshes under staticWorldParent into static batches. Doors are not under it, so
    /// they are not merged.
    /// </summary>
    public void rebatchWorld ()
    {
        StaticBatchingUtility.Combine (this.staticWorldParent);
    }

    /// <summary>
    /// Steps to the previous prefab and wraps from 0 to the last index; the preview is then
    /// rebuilt.
    /// </summary>
    public void selectedPrevBuildable ()
    {
        this.curBi--;
        if (this.curBi < 0) {
            this.curBi = this.buildables.Count - 1;
        }
        this.setupBuildable (this.curBi);
    }

    /// <summary>
    /// Steps to the next prefab and wraps from the last index back to 0.
    /// </summary>
    public void selectedNextBuildable ()
    {
        this.curBi++;
        if (this.curBi >= this.buildables.Count) {
            this.curBi = 0;
        }
        this.setupBuildable (this.curBi);
    }

    /// <summary>
    /// Counts on from the rotation actually shown, which may differ from the player's earlier
    /// choice after an automatic search, and wraps 3 to 0. The preview is rebuilt with the new
    /// rotation.
    /// </summary>
    public void selectedNextRotation ()
    {
        this.preferredRotIndex = this.chosenRotIndex;
        this.preferredRotIndex++;
        if (this.preferredRotIndex >= 4) {
            this.preferredRotIndex = 0;
        }
        this.chosenRotIndex = this.preferredRotIndex;
        this.setupBuildable (this.curBi);
    }

    /// <summary>
    /// The SELECTED name prefix marks converted copies, so converting an already converted material
    /// returns it unchanged instead of copying it again. A null material is replaced by a new one
    /// using the Mobile/Diffuse shader.
    /// </summary>
    public static Material convertMaterialToSelected (Material m)
    {
        if (m != null && m.name.StartsWith ("SELECTED")) {
            return m;
        }
        Material material;
        if (m == null) {
            material = new Material (Shader.Find ("Mobile/Diffuse"));
        } else {
            material = new Material (m);
        }
        material.name = "SELECTED" + material.name;
        return material;
    }

    /// <summary>
    /// Converts every MeshRenderer in the hierarchy, inactive children included.
    /// </summary>
    public static void convertMaterialsToSelected (GameObject o)
    {
        MeshRenderer[] renderers = o.GetComponentsInChildren<MeshRenderer> (true);
        foreach (MeshRenderer mr in renderers) {
            BuildSystem.convertMaterialsToSelected (mr);
        }
    }

    /// <summary>
    /// The shared material is converted first. Then the per-renderer materials array is converted
    /// slot by slot, logged, and written back as a whole, because changes to the returned array do
    /// not reach the renderer until it is assigned again.
    /// </summary>
    public static void convertMaterialsToSelected (MeshRenderer mr)
    {
        mr.sharedMaterial = BuildSystem.convertMaterialToSelected (mr.sharedMaterial);
        Material[] materials = mr.materials;
        for (int i = 0; i < materials.Length; i++) {
            materials [i] = BuildSystem.convertMaterialToSelected (materials [i]);
            Debug.Log ("Converted mat: " + materials [i].name);
        }
        mr.materials = materials;
    }

    /// <summary>
    /// Tints only the root's own MeshRenderer, which must exist, and only materials whose name
    /// carries the SELECTED prefix; child renderers keep their colour.
    /// </summary>
    public void setMaterialColors (GameObject go, Color c)
    {
        MeshRenderer meshRenderer = go.GetComponent<MeshRenderer> ();
        for (int i = 0; i < meshRenderer.sharedMaterials.Length; i++) {
            if (meshRenderer.sharedMaterials [i].name.StartsWith ("SELECTED")) {
                meshRenderer.sharedMaterials [i].color = c;
            }
        }
    }

    /// <summary>
    /// Replaces any earlier preview. The clone is inactive, has its colliders disabled and sits on
    /// the BuildableDisabled layer, so neither the placement raycast nor checkWorldSupport hits it.
    /// It also gets SELECTED materials, the current rotation and the affordability tint.
    /// </summary>
    public void setupPlacingObject (GameObject go)
    {
        if (this.tempObject != null) {
            UnityEngine.Object.Destroy (this.tempObject);
        }
        this.tempObjectPfb = go;
        this.tempObject = UnityEngine.Object.Instantiate<GameObject> (go);
        this.tempObject.active = false;
        Collider[] colliders = this.tempObject.GetComponents<Collider> ();
        foreach (Collider collider in colliders) {
            collider.enabled = false;
        }
        this.tempObject.layer = LayerMask.NameToLayer ("BuildableDisabled");
        BuildSystem.convertMaterialsToSelected (this.tempObject);
        this.updateRotIndex ();
        // The preview is parked far outside the playable area until updateBuilding moves it to a
        // valid cell.
        this.tempObject.transform.position = new Vector3 (9999f, -9999f, 99999f);
        this.tempObject.transform.localScale = new Vector3 (BuildSystem.BUILD_SCALE, BuildSystem.BUILD_SCALE, BuildSystem.BUILD_SCALE);
        this.updatePlacingObjectColor ();
        Buildable placingBuildable = this.tempObject.GetComponent<Buildable> ();
        // For a Floor_Catcher preview the first child object is hidden.
        if (placingBuildable != null && placingBuildable.type == BuildableType.Floor_Catcher) {
            this.tempObject.transform.GetChild (0).gameObject.active = false;
        }
        BuildSystem.refreshBuildingHUD ();
    }

    /// <summary>
    /// Static entry point: refreshes the HUD's buildable window when the HUD exists, then re-tints
    /// the preview when the system exists.
    /// </summary>
    public static void refreshBuildingHUD ()
    {
        if (System_HUD.singleton != null && System_HUD.singleton.uiHud != null) {
            System_HUD.singleton.uiHud.UpdateBuildableWindow ();
        }
        if (BuildSystem.Singleton != null) {
            BuildSystem.Singleton.updatePlacingObjectColor ();
        }
    }

    /// <summary>
    /// Maps a piece to its registered prefab by type. Returns null when the object has no Buildable
    /// or its type is not registered.
    /// </summary>
    public GameObject findPrefabFor (GameObject go)
    {
        Buildable objectBuildable = go.GetComponent<Buildable> ();
        if (objectBuildable != null) {
            Buildable buildable = this.findBuildableDefForType (objectBuildable.type);
            return (!(buildable == null)) ? buildable.gameObject : null;
        }
        return null;
    }

    /// <summary>
    /// Returns the root MeshRenderer of the matching prefab; null when there is no prefab or the
    /// prefab root has no renderer.
    /// </summary>
    public MeshRenderer getPrefabMeshRendererForObject (GameObject go)
    {
        GameObject prefab = this.findPrefabFor (go);
        return (!(prefab == null)) ? prefab.GetComponent<MeshRenderer> () : null;
    }

    public int getAvailableBuildables ()
    {
        return this.buildables.Count;
    }

    public int getCurrentBuildableIndex ()
    {
        return this.curBi;
    }

    /// <summary>
    /// Returns Bad when no preview exists.
    /// </summary>
    public BuildableType getCurrentBuildableType ()
    {
        if (this.tempObject == null) {
            return BuildableType.Bad;
        }
        Buildable placingBuildable = this.tempObject.GetComponent<Buildable> ();
        return placingBuildable.type;
    }

    /// <summary>
    /// When the prefab root has a MeshRenderer, its shared materials are copied onto the object's
    /// root renderer, which must exist. Otherwise the object's children are paired with the
    /// prefab's children by index, and materials are copied for each pair where both sides have a
    /// renderer.
    /// </summary>
    public void restoreObjectColor (GameObject go)
    {
        MeshRenderer prefabMeshRendererForObject = this.getPrefabMeshRendererForObject (go);
        if (prefabMeshRendererForObject == null) {
            if (prefabMeshRendererForObject == null) {
                GameObject prefab = this.findPrefabFor (go);
                if (prefab == null) {
                    Debug.Log ("restoreObjectColor: no prefab found for " + go.name);
                    return;
                }
                bool copiedAnyMaterial = false;
                // The pairing assumes the object has no more children than the prefab, in the same
                // order; a prefab with fewer children makes GetChild fail.
                for (int i = 0; i < go.transform.GetChildCount (); i++) {
                    GameObject child = go.transform.GetChild (i).gameObject;
                    GameObject prefabChild = prefab.transform.GetChild (i).gameObject;
                    MeshRenderer childRenderer = child.GetComponent<MeshRenderer> ();
                    if (!(childRenderer == null)) {
                        MeshRenderer prefabChildRenderer = prefabChild.GetComponent<MeshRenderer> ();
                        if (!(prefabChildRenderer == null)) {
                            copiedAnyMaterial = true;
                            childRenderer.material = prefabChildRenderer.sharedMaterial;
                            childRenderer.materials = prefabChildRenderer.sharedMaterials;
                        }
                    }
                }
                if (copiedAnyMaterial) {
                    return;
                }
            }
        } else {
            MeshRenderer meshRenderer = go.GetComponent<MeshRenderer> ();
            meshRenderer.material = prefabMeshRendererForObject.sharedMaterial;
            meshRenderer.materials = prefabMeshRendererForObject.sharedMaterials;
        }
    }

    /// <summary>
    /// Removes pieces matching type, cell and rotation exactly. Each one is unparented and
    /// deactivated before the deferred Destroy, so it leaves staticWorldParent at once. The navmesh
    /// is not rebuilt here.
    /// </summary>
    internal void removeFrom (BuildableType realType, int x, int y, int z, int rotIndex)
    {
        for (int i = 0; i < this.build.Count; i++) {
            Buildable buildable = this.build [i];
            if (buildable.type == realType) {
                if (buildable.gridX == x) {
                    if (buildable.gridY == y) {
                        if (buildable.gridZ == z) {
                            if (buildable.rotIndex == rotIndex) {
                                this.build.RemoveAt (i);
                                i--;
                                buildable.gameObject.transform.SetParent (null);
                                buildable.gameObject.active = false;
                                UnityEngine.Object.Destroy (buildable.gameObject);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Green when the player can pay for the previewed piece, red otherwise, including when no
    /// player exists.
    /// </summary>
    public void updatePlacingObjectColor ()
    {
        if (this.tempObject == null) {
            return;
        }
        Buildable placingBuildable = this.tempObject.GetComponent<Buildable> ();
        bool canAfford;
        if (PlayerCharacter.Singleton == null) {
            canAfford = false;
        } else {
            canAfford = PlayerCharacter.Singleton.canBuy (placingBuildable);
        }
        Color col = (!canAfford) ? Color.red : Color.green;
        this.setMaterialColors (this.tempObject, col);
    }

    /// <summary>
    /// A Floor_Catcher preview is forced to rotation 0. Only the Y angle is rewritten, to
    /// chosenRotIndex * 90, and tempObject must exist.
    /// </summary>
    public void updateRotIndex ()
    {
        Buildable placingBuildable = this.tempObject.GetComponent<Buildable> ();
        if (placingBuildable != null && placingBuildable.type == BuildableType.Floor_Catcher) {
            this.chosenRotIndex = 0;
            this.preferredRotIndex = 0;
        }
        Vector3 eulerAngles = this.tempObject.transform.rotation.eulerAngles;
        eulerAngles.y = (float)this.chosenRotIndex * 90f;
        this.tempObject.transform.rotation = Quaternion.Euler (eulerAngles);
    }

    /// <summary>
    /// The top landing lies three cells past the anchor, opposite to where the footprint grows, and
    /// one level up. Example: stairs at (5,0,3) with rotation 3 have their top at (8,1,3). A
    /// rotFilter of -1 accepts stairs of any rotation.
    /// </summary>
    public bool isAtStairsTop (int x, int y, int z, int rotFilter = -1)
    {
        for (int i = 0; i < this.build.Count; i++) {
            Buildable buildable = this.build [i];
            if (buildable.type == BuildableType.Stairs) {
                if (rotFilter == -1 || buildable.rotIndex == rotFilter) {
                    if (buildable.rotIndex == 0) {
                        if (buildable.gridX == x && buildable.gridZ - 3 == z && y == buildable.gridY + 1) {
                            return true;
                        }
                    }
                    if (buildable.rotIndex == 1) {
                        if (buildable.gridX - 3 == x && buildable.gridZ == z && y == buildable.gridY + 1) {
                            return true;
                        }
                    }
                    if (buildable.rotIndex == 2) {
                        if (buildable.gridX == x && buildable.gridZ + 3 == z && y == buildable.gridY + 1) {
                            return true;
                        }
                    }
                    if (buildable.rotIndex == 3) {
                        if (buildable.gridX + 3 == x && buildable.gridZ == z && y == buildable.gridY + 1) {
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Takes out only the first matching reference and does not destroy the object or rebuild the
    /// navmesh.
    /// </summary>
    public void removeBuildable (Buildable b)
    {
        for (int i = 0; i < this.build.Count; i++) {
            if (this.build [i] == b) {
                this.build.RemoveAt (i);
                return;
            }
        }
    }

    /// <summary>
    /// Exchanges the Y and Z components, e.g. (1,2,3) becomes (1,3,2).
    /// </summary>
    private Vector3 swapYZ (Vector3 v)
    {
        return new Vector3 (v.x, v.z, v.y);
    }

    /// <summary>
    /// Tests for an overlap with the Default layer in a box at the cell's world position. A
    /// BoxCollider on the previewed piece gives the box's size and offset, with Y and Z swapped
    /// unless the piece is a Wall; without one, (1,1,1) is used. The size is passed as the half
    /// extents, with no rotation. Returns true when any collider overlaps.
    /// </summary>
    private bool checkWorldSupport (Buildable placingBuildable, int x, int gy, int z)
    {
        bool flag = true;
        bool hasOverlap = false;
        if (flag) {
            Vector3 boxCenter = this.gridToReal (x, gy, z);
            BoxCollider boxCollider = placingBuildable.GetComponent<BoxCollider> ();
            Vector3 halfExtents;
            Vector3 boxOffset;
            if (boxCollider == null) {
                halfExtents = new Vector3 (1f, 1f, 1f);
                boxOffset = Vector3.zero;
            } else {
                if (placingBuildable.type == BuildableType.Wall) {
                    halfExtents = boxCollider.size;
                    boxOffset = boxCollider.center;
                } else {
                    halfExtents = this.swapYZ (boxCollider.size);
                    boxOffset = this.swapYZ (boxCollider.center);
                }
                boxCenter += boxOffset;
            }
            this.DebugDrawBox (boxCenter, halfExtents, Color.red, 0.2f);
            // Layer mask 1 selects only the Default layer. The preview's own colliders are
            // disabled, so the check does not detect the preview itself.
            Collider[] overlaps = Physics.OverlapBox (boxCenter, halfExtents, Quaternion.identity, 1);
            if (overlaps.Length > 0) {
                hasOverlap = true;
            }
        }
        return hasOverlap;
    }

    /// <summary>
    /// Applies the per-type placement rules for the preview at cell (x, gy, z). Walls and stairs
    /// search for a fitting rotation by stepping chosenRotIndex from its current value and updating
    /// the preview each step. Four failed steps bring it back to where it started; on success it
    /// stays at the first rotation that fits.
    /// </summary>
    private bool canPlace (int x, int gy, int z)
    {
        Buildable placingBuildable = this.tempObject.GetComponent<Buildable> ();
        // A Floor_Catcher can only be placed on level 0.
        if (gy != 0 && placingBuildable.type == BuildableType.Floor_Catcher) {
            return false;
        }
        // Only one pillar per cell. Without world support, a pillar needs a floor in its cell or
        // another pillar directly below it.
        if (placingBuildable.type == BuildableType.Pillar) {
            bool hasWorldSupport = this.checkWorldSupport (placingBuildable, x, gy, z);
            if (this.isPillarAtSlot (x, gy, z)) {
                return false;
            }
            if (!hasWorldSupport) {
                if (!this.isTileAtSlot (x, gy, z) && !this.isPillarAtSlot (x, gy - 1, z)) {
                    return false;
                }
            }
        } else if (placingBuildable.type == BuildableType.Ladder) {
            if (this.isLadderAtSlot (x, gy, z)) {
                return false;
            }
            if (!this.isTileAtSlot (x, gy, z)) {
                if (!this.isBuildableOfTypeAt (BuildableType.Ladder, x, gy - 1, z, this.chosenRotIndex)) {
                    if (!this.isBuildableOfTypeAt (BuildableType.Ladder, x, gy - 1, z, (this.chosenRotIndex + 2) % 4)) {
                        return false;
                    }
                }
            }
        } else if (placingBuildable.type == BuildableType.Wall || placingBuildable.type == BuildableType.WallBalustrade || placingBuildable.type == BuildableType.Door || placingBuildable.type == BuildableType.WallWithWindow) {
            // Off floor and without world support, a wall piece needs a wall-family piece directly
            // below with the same rotation. In both branches the chosen side of this cell must be
            // free of this type and of any wall-family piece.
            bool freeRotationFound = false;
            bool hasWorldSupport = this.checkWorldSupport (placingBuildable, x, gy, z);
            if (!this.isTileAtSlot (x, gy, z) && !hasWorldSupport) {
                for (int i = 0; i < 4; i++) {
                    if (!this.isBuildableOfTypeAt (placingBuildable.type, x, gy, z, this.chosenRotIndex)) {
                        if (this.isWallAtSlot (x, gy - 1, z, this.chosenRotIndex)) {
                            if (!this.isWallAtSlot (x, gy, z, this.chosenRotIndex)) {
                                freeRotationFound = true;
                                break;
                            }
                        }
                    }
                    this.chosenRotIndex++;
                    this.chosenRotIndex %= 4;
                    this.updateRotIndex ();
                }
            } else {
                for (int j = 0; j < 4; j++) {
                    if (!this.isBuildableOfTypeAt (placingBuildable.type, x, gy, z, this.chosenRotIndex)) {
                        if (!this.isWallAtSlot (x, gy, z, this.chosenRotIndex)) {
                            freeRotationFound = true;
                            break;
                        }
                    }
                    this.chosenRotIndex++;
                    this.chosenRotIndex %= 4;
                    this.updateRotIndex ();
                }
            }
            if (!freeRotationFound) {
                return false;
            }
        } else if (placingBuildable.type == BuildableType.Stairs) {
            // Any rotation not already taken by stairs in this cell is accepted if there is world
            // support. Otherwise all three footprint cells must have floor, the same cells
            // canBuildOnSlot treats as occupied, e.g. z-2..z for rotation 0.
            bool fittingRotationFound = false;
            for (int k = 0; k < 4; k++) {
                if (!this.isBuildableOfTypeAt (placingBuildable.type, x, gy, z, this.chosenRotIndex)) {
                    bool footprintHasFloor = true;
                    bool hasWorldSupport = this.checkWorldSupport (placingBuildable, x, gy, z);
                    if (!hasWorldSupport) {
                        if (this.chosenRotIndex == 0) {
                            for (int cellZ = z - 2; cellZ <= z; cellZ++) {
                                if (!this.isTileAtSlot (x, gy, cellZ)) {
                                    footprintHasFloor = false;
                                    break;
                                }
                            }
                        } else if (this.chosenRotIndex == 1) {
                            for (int cellX = x - 2; cellX <= x; cellX++) {
                                if (!this.isTileAtSlot (cellX, gy, z)) {
                                    footprintHasFloor = false;
                                    break;
                                }
                            }
                        } else if (this.chosenRotIndex == 2) {
                            for (int cellZ = z; cellZ <= z + 2; cellZ++) {
                                if (!this.isTileAtSlot (x, gy, cellZ)) {
                                    footprintHasFloor = false;
                                    break;
                                }
                            }
                        } else if (this.chosenRotIndex == 3) {
                            for (int cellX = x; cellX <= x + 2; cellX++) {
                                if (!this.isTileAtSlot (cellX, gy, z)) {
                                    footprintHasFloor = false;
                                    break;
                                }
                            }
                        }
                    }
                    if (footprintHasFloor) {
                        fittingRotationFound = true;
                        break;
                    }
                }
                this.chosenRotIndex++;
                this.chosenRotIndex %= 4;
                this.updateRotIndex ();
            }
            if (!fittingRotationFound) {
                return false;
            }
        } else if (placingBuildable.type == BuildableType.PillarHorizontal) {
            if (this.isTypeAtSlot (x, gy, z, BuildableType.PillarHorizontal, this.chosenRotIndex) || this.isTypeAtSlot (x, gy, z, BuildableType.PillarHorizontal, (this.chosenRotIndex + 2) % 4)) {
                return false;
            }
            if (!this.isBuildableOfTypeAt_anyrot (BuildableType.Pillar, x, gy, z)) {
                if (this.chosenRotIndex == 0 || this.chosenRotIndex == 2) {
                    if (!this.isTypeAtSlot (x, gy, z, BuildableType.Wall, 0)) {
                        if (!this.isTypeAtSlot (x, gy, z, BuildableType.Wall, 2)) {
                            if (!this.isTypeAtSlot (x, gy, z + 1, BuildableType.Wall, 0)) {
                                if (!this.isTypeAtSlot (x, gy, z - 1, BuildableType.Wall, 2)) {
                                    if (!this.isTypeAtSlot (x, gy, z + 1, BuildableType.PillarHorizontal, 0)) {
                                        if (!this.isTypeAtSlot (x, gy, z + 1, BuildableType.PillarHorizontal, 2)) {
                                            if (!this.isTypeAtSlot (x, gy, z - 1, BuildableType.PillarHorizontal, 0)) {
                                                if (!this.isTypeAtSlot (x, gy, z - 1, BuildableType.PillarHorizontal, 2)) {
                                                    return false;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                if (this.chosenRotIndex == 1 || this.chosenRotIndex == 3) {
                    if (!this.isTypeAtSlot (x, gy, z, BuildableType.Wall, 1)) {
                        if (!this.isTypeAtSlot (x, gy, z, BuildableType.Wall, 3)) {
                            if (!this.isTypeAtSlot (x + 1, gy, z, BuildableType.Wall, 1)) {
                                if (!this.isTypeAtSlot (x - 1, gy, z, BuildableType.Wall, 3)) {
                                    if (!this.isTypeAtSlot (x + 1, gy, z, BuildableType.PillarHorizontal, 1)) {
                                        if (!this.isTypeAtSlot (x + 1, gy, z, BuildableType.PillarHorizontal, 3)) {
                                            if (!this.isTypeAtSlot (x - 1, gy, z, BuildableType.PillarHorizontal, 1)) {
                                                if (!this.isTypeAtSlot (x - 1, gy, z, BuildableType.PillarHorizontal, 3)) {
                                                    return false;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        } else if (placingBuildable.type == BuildableType.Floor) {
            if (!this.canBuildOnSlot (x, gy, z)) {
                return false;
            }
            bool hasWorldSupport = this.checkWorldSupport (placingBuildable, x, gy, z);
            if (!hasWorldSupport) {
                if (this.specialFloorLevel != gy) {
                    if (!this.isFloorEverywhere) {
                        if (!this.isWallUnder (x, gy, z)) {
                            if (!this.isLadderUnder (x, gy, z) && !this.isLadderUnder (x - 1, gy, z) && !this.isLadderUnder (x, gy, z - 1) && !this.isLadderUnder (x, gy, z + 1) && !this.isLadderUnder (x + 1, gy, z)) {
                                if (!this.isPillarAtSlot (x, gy - 1, z)) {
                                    if (this.isSlotFree_ignoreWallsAndPillars (x + 1, gy, z) && this.isSlotFree_ignoreWallsAndPillars (x - 1, gy, z) && this.isSlotFree_ignoreWallsAndPillars (x, gy, z + 1) && this.isSlotFree_ignoreWallsAndPillars (x, gy, z - 1)) {
                                        if (!this.isAtStairsTop (x, gy, z, -1)) {
                                            return false;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        } else {
            if (!this.canBuildOnSlot (x, gy, z)) {
                return false;
            }
            if (this.isSlotFree (x + 1, gy, z) && this.isSlotFree (x - 1, gy, z) && this.isSlotFree (x, gy, z + 1) && this.isSlotFree (x, gy, z - 1) && !this.isAtStairsTop (x, gy, z, -1)) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Draws the twelve edges of the box for duration seconds; the lines show only in the editor's
    /// views.
    /// </summary>
    private void DebugDrawBox (Vector3 realPos, Vector3 halfSize, Color col, float duration)
    {
        Vector3 top1 = realPos + new Vector3 (halfSize.x, halfSize.y, halfSize.z);
        Vector3 top2 = realPos + new Vector3 (-halfSize.x, halfSize.y, halfSize.z);
        Vector3 top3 = realPos + new Vector3 (-halfSize.x, halfSize.y, -halfSize.z);
        Vector3 top4 = realPos + new Vector3 (halfSize.x, halfSize.y, -halfSize.z);
        Vector3 bottom1 = realPos + new Vector3 (halfSize.x, -halfSize.y, halfSize.z);
        Vector3 bottom2 = realPos + new Vector3 (-halfSize.x, -halfSize.y, halfSize.z);
        Vector3 bottom3 = realPos + new Vector3 (-halfSize.x, -halfSize.y, -halfSize.z);
        Vector3 bottom4 = realPos + new Vector3 (halfSize.x, -halfSize.y, -halfSize.z);
        Debug.DrawLine (top1, bottom1, col, duration);
        Debug.DrawLine (top2, bottom2, col, duration);
        Debug.DrawLine (top3, bottom3, col, duration);
        Debug.DrawLine (top4, bottom4, col, duration);
        Debug.DrawLine (top1, top2, col, duration);
        Debug.DrawLine (top3, top2, col, duration);
        Debug.DrawLine (top3, top4, col, duration);
        Debug.DrawLine (top1, top4, col, duration);
        Debug.DrawLine (bottom1, bottom2, col, duration);
        Debug.DrawLine (bottom3, bottom2, col, duration);
        Debug.DrawLine (bottom3, bottom4, col, duration);
        Debug.DrawLine (bottom1, bottom4, col, duration);
    }

    public BuildableType getActiveBuildableType ()
    {
        Buildable activeBuildable = this.getActiveBuildable ();
        if (activeBuildable == null) {
            return BuildableType.Bad;
        }
        return activeBuildable.type;
    }

    /// <summary>
    /// Returns null when no preview exists.
    /// </summary>
    public Buildable getActiveBuildable ()
    {
        return (!(this.tempObject == null)) ? this.tempObject.GetComponent<Buildable> () : null;
    }

    /// <summary>
    /// True only when a preview exists, is active and its last cell still passes canPlace. That
    /// re-check can rotate chosenRotIndex again.
    /// </summary>
    public bool canPlaceCurrentBuildable ()
    {
        if (this.tempObject != null) {
            if (this.tempObject.active) {
                if (this.canPlace (this.lX, this.lY, this.lZ)) {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Expects PlayerCharacter.Singleton to exist whenever a preview does.
    /// </summary>
    public bool canAffordCurrentBuildable ()
    {
        if (this.tempObject == null) {
            return false;
        }
        Buildable placingBuildable = this.tempObject.GetComponent<Buildable> ();
        return PlayerCharacter.Singleton.canBuy (placingBuildable);
    }

    /// <summary>
    /// Builds the previewed prefab at the last valid cell when the cooldown has run out, the
    /// preview is active and the player can pay. Whatever the outcome, the HUD is refreshed at the
    /// end.
    /// </summary>
    public void placeCurrentBuildable ()
    {
        if (this.tempObject == null) {
            return;
        }
        Buildable placingBuildable = this.tempObject.GetComponent<Buildable> ();
        // The cooldown is counted down in Update.
        if (this.cooldownLeft <= 0f) {
            if (this.tempObject.active) {
                if (PlayerCharacter.Singleton.canBuy (placingBuildable)) {
                    BuildableType type = placingBuildable.type;
                    // spawnOnGrid returns false when it created a piece, so funds are taken, the
                    // navmesh is rebuilt and online peers are notified only after an actual spawn.
                    // The network id stays -1 for a local placement.
                    if (!this.spawnOnGrid (this.tempObjectPfb, this.lX, this.lY, this.lZ, this.chosenRotIndex, true, -1)) {
                        this.cooldownLeft = BuildSystem.build_cooldown;
                        if (System_Inventory.singleton != null) {
                            System_Inventory.singleton.takeFunds (placingBuildable);
                        }
                        this.updatePlacingObjectColor ();
                        this.rebuildNav ();
                        if (NetGame.state != NetGameState.Offline) {
                            NetGame.Singleton.onBuildablePlaced (type, this.lX, this.lY, this.lZ, this.chosenRotIndex);
                        }
                        // Hiding the preview means nothing more can be placed until the next
                        // updateBuilding validates a cell again.
                        this.tempObject.active = false;
                    }
                } else {
                    Debug.Log ("Cannot afford that!");
                }
            } else {
                System_UINotification.SafeShow ("You can't build " + placingBuildable.type.ToString () + " here, please look around for better position. ");
            }
        }
        BuildSystem.refreshBuildingHUD ();
    }

    /// <summary>
    /// Attacking in building mode places the current piece.
    /// </summary>
    internal void onPlayerAttackDownAfterInterval ()
    {
        this.placeCurrentBuildable ();
    }

    /// <summary>
    /// Updates the preview for the current frame: picks a level from the player's height, raycasts
    /// from the screen centre, converts the hit into a cell, then tries that cell with a rotation
    /// and falls back to nearby cells for pillars and floors. A valid result activates the preview
    /// and stores the cell for placeCurrentBuildable.
    /// </summary>
    private void updateBuilding ()
    {
        Buildable placingBuildable = this.tempObject.GetComponent<Buildable> ();
        placingBuildable = this.tempObject.GetComponent<Buildable> ();
        if (placingBuildable.type == BuildableType.Floor_Catcher) {
            this.chosenRotIndex = 0;
            this.preferredRotIndex = 0;
        }
        float y = PlayerCharacter.Singleton.transform.position.y;
        // Example: player y 4.2 gives floor(4.7 / 4) = 1, and y 3.4 gives floor(3.9 / 4) = 0, so
        // the player counts as being on level 1 from y 3.5 upward.
        int gridY = (int)Mathf.Floor ((y + 0.5f) / (2f * BuildSystem.BUILD_SCALE));
        this.placingPlane.transform.position = new Vector3 (this.placingPlane.transform.position.x, (float)gridY * BuildSystem.GRID_Y * BuildSystem.BUILD_SCALE, this.placingPlane.transform.position.z);
        this.placingPlaneTop.transform.position = new Vector3 (this.placingPlane.transform.position.x, (float)(gridY + 1) * BuildSystem.GRID_Y * BuildSystem.BUILD_SCALE, this.placingPlaneTop.transform.position.z);
        // The ray goes through the middle of the screen, so the piece is aimed with the camera
        // rather than the cursor.
        Ray ray = Camera.main.ScreenPointToRay (new Vector3 ((float)(Screen.width / 2), (float)(Screen.height / 2)));
        RaycastHit raycastHit;
        // The mask covers layer 22 and the Default layer 0; the preview sits on BuildableDisabled
        // with its colliders off.
        int layerMask = 0;
        layerMask |= 1 << 22;
        layerMask |= 1;
        Physics.Raycast (ray, out raycastHit, 100f, layerMask);
        // The raycast result is not checked; a miss leaves the hit's collider null, so this return
        // also covers misses beyond 100 units.
        if (raycastHit.collider == null) {
            return;
        }
        // Hitting the upper plane means the aim is one level above the player.
        if (raycastHit.collider.gameObject == this.placingPlaneTop) {
            gridY++;
        }
        // A hit on a Default-layer object takes its level from the hit height. Example: y 3.1
        // rounds 0.775 to level 1.
        if (raycastHit.collider.gameObject.layer == 0) {
            gridY = Mathf.RoundToInt (raycastHit.point.y / (2f * BuildSystem.BUILD_SCALE));
        }
        Buildable hitBuildable = raycastHit.collider.gameObject.GetComponent<Buildable> ();
        // Example: a hit at x 4.9 gives round(2.45) = 2, so cell centres lie on even world
        // coordinates.
        int gridX = Mathf.RoundToInt (raycastHit.point.x / BuildSystem.BUILD_SCALE);
        int gridZ = Mathf.RoundToInt (raycastHit.point.z / BuildSystem.BUILD_SCALE);
        // On entering a new cell, the player's preferred rotation is tried first. If it does not
        // fit there, the previous rotation is restored and becomes the preferred one.
        if (gridX != this.pX || gridY != this.pY || gridZ != this.pZ) {
            int prevRotIndex = this.chosenRotIndex;
            this.chosenRotIndex = this.preferredRotIndex;
            this.updateRotIndex ();
            if (!this.canPlace (gridX, gridY, gridZ)) {
                this.chosenRotIndex = prevRotIndex;
                this.preferredRotIndex = prevRotIndex;
                this.updateRotIndex ();
            }
        }
        // If the aimed cell fails, a pillar retries one level lower. A floor aimed at an existing
        // floor retries the neighbouring cell on the hit side. Any other type keeps the old
        // preview state for this frame.
        if (!this.canPlace (gridX, gridY, gridZ)) {
            if (placingBuildable.type == BuildableType.Pillar) {
                gridY--;
                if (!this.canPlace (gridX, gridY, gridZ)) {
                    return;
                }
            } else if (placingBuildable.type == BuildableType.Floor) {
                if (hitBuildable == null) {
                    return;
                }
                if (hitBuildable.type != BuildableType.Floor) {
                    return;
                }
                Debug.DrawLine (hitBuildable.transform.position, hitBuildable.transform.position + Vector3.up * 2f, Color.green, 2f);
                Debug.DrawLine (hitBuildable.transform.position, raycastHit.point, Color.blue, 2f);
                Vector3 hitOffset = raycastHit.point - hitBuildable.transform.position;
                Debug.Log ("Dir : " + hitOffset);
                int stepX = 0;
                int stepZ = 0;
                // The step follows the dominant axis of the hit's offset from the floor centre.
                // Example: offset (1, 0, 0.3) gives stepX = 1, the neighbour on +X.
                if (Mathf.Abs (hitOffset.x) > Mathf.Abs (hitOffset.z)) {
                    if (hitOffset.x > 0f) {
                        stepX = 1;
                    } else {
                        stepX = -1;
                    }
                } else if (hitOffset.z > 0f) {
                    stepZ = 1;
                } else {
                    stepZ = -1;
                }
                gridX += stepX;
                gridZ += stepZ;
                if (!this.canPlace (gridX, gridY, gridZ)) {
                    return;
                }
            } else {
                return;
            }
        }
        // The preview is placed with gridX * BUILD_SCALE and gridZ * BUILD_SCALE, which matches
        // gridToReal while GRIDSIZE is 1.
        this.tempObject.active = true;
        this.tempObject.transform.position = new Vector3 ((float)gridX * BuildSystem.BUILD_SCALE, (float)gridY * BuildSystem.GRID_Y * BuildSystem.BUILD_SCALE, (float)gridZ * BuildSystem.BUILD_SCALE);
        this.lX = gridX;
        this.lY = gridY;
        this.lZ = gridZ;
        if (this.pX != this.lX || this.pY != this.lY || this.pZ != this.lZ) {
            this.pX = this.lX;
            this.pY = this.lY;
            this.pZ = this.lZ;
        }
    }

    /// <summary>
    /// True while a preview exists, whether or not it is active.
    /// </summary>
    public bool isBuilding ()
    {
        return this.tempObject != null;
    }

    /// <summary>
    /// Counts the cooldown down every frame. While building mode is on, it makes sure a preview
    /// exists (the floor at index 0 if none) and updates it. Otherwise it destroys any preview and
    /// refreshes the HUD.
    /// </summary>
    public void Update ()
    {
        if (this.cooldownLeft > 0f) {
            this.cooldownLeft -= Time.deltaTime;
        }
        if (PlayerCharacter.Singleton != null) {
            if (PlayerCharacter.Singleton.isBuildingModeActive ()) {
                if (this.tempObject == null) {
                    this.setupBuildable (0);
                }
                this.updateBuilding ();
                return;
            }
        }
        if (this.tempObject != null) {
            UnityEngine.Object.Destroy (this.tempObject);
            BuildSystem.refreshBuildingHUD ();
        }
    }    
}
