using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds level geometry from code.
/// </summary>
public class ProceduralGeneratorLibrary
{
	/// <summary>
	/// A flat board of countX by countZ square tiles, centred on the origin, tileSize wide and
	/// tileHeight thick with spacing between them. Falling tiles get a kinematic Rigidbody and a
	/// TileThink, which drops them one by one (Drop Out).
	/// </summary>
	public List<GameObject> CreateTilesBoard(int countX, int countZ, float tileSize, float spacing, float tileHeight, bool bFallingTiles, Material mat)
	{
		List<GameObject> tiles = new List<GameObject>();
		float step = tileSize + spacing;
		for (int x = 0; x < countX; x++)
		{
			for (int z = 0; z < countZ; z++)
			{
				GameObject tile = GameObject.CreatePrimitive(PrimitiveType.Cube);
				tile.name = "Tile_" + x + "_" + z;
				tile.transform.position = new Vector3((x - (countX - 1) * 0.5f) * step, 0, (z - (countZ - 1) * 0.5f) * step);
				tile.transform.localScale = new Vector3(tileSize, tileHeight, tileSize);
				tile.GetComponent<Renderer>().sharedMaterial = mat;
				if (bFallingTiles)
				{
					Rigidbody rb = tile.AddComponent<Rigidbody>();
					rb.isKinematic = true;
					tile.AddComponent<TileThink>();
				}
				tiles.Add(tile);
			}
		}
		return tiles;
	}
}
