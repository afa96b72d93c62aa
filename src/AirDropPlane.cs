using System;
using UnityEngine;

public class AirDropPlane : MonoBehaviour
{
	public int startTime;

	public int boxID;

	internal Vector3 target;

	private bool bDroppedCargo;

	private float speed = 100f;

	private float prevDistanceToDestinationSQ = 3.40282347E+38f;

	internal AirDropMode mode;

	internal int modeRepeats;

	private float timeUntilNextEnemy = 99999f;

	public AirDropPlane()
	{
	}

	private void doCargoDrop()
	{
		GameObject boxPrefab;
		// Only this project type picks a random crate prefab; all others always use the first one.
		AirDropBox[] boxPrefabs = System_AirDrop.airDropMgr.prefabsForBoxes;
		int num = UnityEngine.Random.RandomRange(0, (int)boxPrefabs.Length);
		if (CurrentProjectType.type != ProjectType.UgandanKnucklesBattleRoyale)
		{
			num = 0;
		}
		boxPrefab = UnityEngine.Object.Instantiate<GameObject>(boxPrefabs[num].gameObject);
		Vector3 vector3 = this.target;
		Vector3 vector32 = base.transform.position;
		// The crate spawns at the target's ground position but at the plane's height.
		vector3.y = vector32.y;
		boxPrefab.transform.position = vector3;
		AirDropBox airDropBox = boxPrefab.GetComponent<AirDropBox>();
		if (airDropBox == null)
		{
			airDropBox = boxPrefab.AddComponent<AirDropBox>();
		}
		airDropBox.boxID = this.boxID;
	}

	private void Start()
	{
	}

	/// <summary>
	/// Drops once, either when the flat distance to the target starts growing (the plane has passed
	/// it) or when it is within about 0.7 units.
	/// </summary>
	private void update_cargo()
	{
		if (!this.bDroppedCargo)
		{
			Vector3 vector3 = this.target - base.transform.position;
			vector3.y = 0f;
			float single = vector3.sqrMagnitude;
			if (single > this.prevDistanceToDestinationSQ || single < 0.5f)
			{
				this.doCargoDrop();
				this.bDroppedCargo = true;
			}
			this.prevDistanceToDestinationSQ = single;
		}
	}

	/// <summary>
	/// Uses the same passing test as the cargo drop, then spawns one enemy every 0.01 s, switching
	/// sides, until modeRepeats reaches zero.
	/// </summary>
	private void update_enemies()
	{
		if (!this.bDroppedCargo)
		{
			Vector3 vector3 = this.target - base.transform.position;
			vector3.y = 0f;
			float single = vector3.sqrMagnitude;
			if (single > this.prevDistanceToDestinationSQ || single < 0.5f)
			{
				this.timeUntilNextEnemy = 0f;
				this.bDroppedCargo = true;
			}
			this.prevDistanceToDestinationSQ = single;
		}
		if (this.bDroppedCargo)
		{
			this.timeUntilNextEnemy -= Time.deltaTime;
			if (this.timeUntilNextEnemy <= 0f && this.modeRepeats > 0)
			{
				Vector3 vector3 = (this.modeRepeats % 2 != 1 ? -base.transform.right : base.transform.right);
				System_AI.aiMgr.spawnAI(base.transform.position + vector3 * 2f, AITeam.Reds, ItemType.None, CharacterType.Knubles, true);
				this.modeRepeats--;
				this.timeUntilNextEnemy = 0.01f;
			}
		}
	}

	private void Update()
	{
		if (this.mode == AirDropMode.Items)
		{
			this.update_cargo();
		}
		else
		{
			this.update_enemies();
		}
		// The plane is never destroyed here; it keeps flying forward at 100 units per second.
		base.transform.position += base.transform.forward * this.speed * Time.deltaTime;
	}
}
