/*
 * Flies a drop plane in a straight line at constant speed and acts once it passes over its target
 * on the ground plane. In Items mode it spawns one crate above the target at its own altitude. In
 * other modes it spawns modeRepeats enemies beside itself, alternating sides.
 */
using System;
using UnityEngine;

public class AirDropPlane : MonoBehaviour
{
	public int startTime;

	public int boxID;

	internal Vector3 target;

	private bool bDroppedCargo;

	private float speed = 100f;

	/// <summary>
	/// Starts at float.MaxValue so the first frame's distance can never count as moving away.
	/// </summary>
	private float prevDistanceToDestinationSQ = 3.40282347E+38f;

	internal AirDropMode mode;

	internal int modeRepeats;

	private float timeUntilNextEnemy = 99999f;

	public AirDropPlane()
	{
	}

	private void doCargoDrop()
	{
		GameObject box;
		AirDropBox[] boxPrefabs = System_AirDrop.airDropMgr.prefabsForBoxes;
		int boxIndex = UnityEngine.Random.RandomRange(0, boxPrefabs.Length);
		// Outside this project type the first box prefab is always used.
		if (CurrentProjectType.type != ProjectType.UgandanKnucklesBattleRoyale)
		{
			boxIndex = 0;
		}
		box = UnityEngine.Object.Instantiate<GameObject>(boxPrefabs[boxIndex].gameObject);
		Vector3 dropPos = this.target;
		dropPos.y = base.transform.position.y;
		box.transform.position = dropPos;
		AirDropBox airDropBox = box.GetComponent<AirDropBox>();
		if (airDropBox == null)
		{
			airDropBox = box.AddComponent<AirDropBox>();
		}
		airDropBox.boxID = this.boxID;
	}

	private void Start()
	{
	}

	private void update_cargo()
	{
		if (!this.bDroppedCargo)
		{
			Vector3 toTarget = this.target - base.transform.position;
			toTarget.y = 0f;
			float distanceToTargetSQ = toTarget.sqrMagnitude;
			// Passing over is detected when the flat distance starts to grow or falls under about
			// 0.7 units (0.5 squared). This still fires when a frame steps past the exact point.
			if (distanceToTargetSQ > this.prevDistanceToDestinationSQ || distanceToTargetSQ < 0.5f)
			{
				this.doCargoDrop();
				this.bDroppedCargo = true;
			}
			this.prevDistanceToDestinationSQ = distanceToTargetSQ;
		}
	}

	private void update_enemies()
	{
		if (!this.bDroppedCargo)
		{
			Vector3 toTarget = this.target - base.transform.position;
			toTarget.y = 0f;
			float distanceToTargetSQ = toTarget.sqrMagnitude;
			if (distanceToTargetSQ > this.prevDistanceToDestinationSQ || distanceToTargetSQ < 0.5f)
			{
				this.timeUntilNextEnemy = 0f;
				this.bDroppedCargo = true;
			}
			this.prevDistanceToDestinationSQ = distanceToTargetSQ;
		}
		if (this.bDroppedCargo)
		{
			this.timeUntilNextEnemy -= Time.deltaTime;
			if (this.timeUntilNextEnemy <= 0f && this.modeRepeats > 0)
			{
				// Even counts go left and odd counts go right. After the first spawn, the 0.01 s
				// gap gives roughly one enemy per frame at typical frame rates.
				Vector3 side = (this.modeRepeats % 2 != 1 ? -base.transform.right : base.transform.right);
				System_AI.aiMgr.spawnAI(base.transform.position + side * 2f, AITeam.Reds, ItemType.None, CharacterType.Knubles, true);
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
		base.transform.position += base.transform.forward * this.speed * Time.deltaTime;
	}
}
