/*
 * Builds the dropout level at start. It makes a 16 by 16 tile board with
 * ProceduralGeneratorLibrary, parents every tile under one new object and places a spawn point 2
 * units above each tile. It then asks the battle royale game mode to respawn everyone.
 */
using System.Collections.Generic;
using UnityEngine;

public class DropOutCreator : MonoBehaviour
{
	public Material tileMat;
	public GameObject pfb_spawnPoint;

	// Use this for initialization
	void Start ()
	{
		ProceduralGeneratorLibrary pgl=new ProceduralGeneratorLibrary ();
		List<GameObject> levelTiles=pgl.CreateTilesBoard (16, 16, 2.25f, 0.05f, 0.5f, true, this.tileMat);

		GameObject parent = new GameObject("PlatformsParentDropOut");
		
		foreach (GameObject gameObj in levelTiles)
		{
			gameObj.transform.SetParent(parent.transform);

			GameObject respawnpoint=Instantiate(pfb_spawnPoint);
			respawnpoint.transform.position=gameObj.transform.position+Vector3.up*2.0f;

		}



this.Invoke("doRespawn",0.1f);
	}

	
	/// <summary>
	/// Retries every half second until GameMode_BR.Singleton exists, then forces the respawn once.
	/// </summary>
	void doRespawn()
	{
		if (GameMode_BR.Singleton!=null) {
			GameMode_BR.Singleton.forceEverybodyRespawn ();
		} else {
			this.Invoke("doRespawn",0.5f);
		}
	}

	// Update is called once per frame
	void Update ()
	{
	
	}
}
