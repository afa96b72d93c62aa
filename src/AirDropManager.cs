/*
 * Spawns one supply plane per drop request, placed so that it flies straight over the target.
 * Start registers this instance as System_AirDrop.airDropMgr, which planes use to find box
 * prefabs. startTime picks the plane prefab, the approach bearing and the height, so equal
 * startTimes give the same layout apart from the random start distance.
 */
using System;
using UnityEngine;

public class AirDropManager : MonoBehaviour
{
	public AirDropPlane[] prefabsForPlanes;

	public AirDropBox[] prefabsForBoxes;

	private int planeHeightVariation = 20;

	private float planeScale = 1f;

	public AirDropManager()
	{
	}

	private void Start()
	{
		System_AirDrop.airDropMgr = this;
	}

	public void doAirDrop(Vector3 target, int boxID, int startTime, AirDropMode mode, int modeRepeats)
	{
		if (this.prefabsForPlanes == null)
		{
			return;
		}
		if (this.prefabsForPlanes.Length == 0)
		{
			return;
		}
		float baseHeight = 90f;
		if (GameMode_Base.aiGameMode == AIGameMode.TankAttack)
		{
			baseHeight = 200f;
		}
		else if (Scene_Play.requestedMapName == "WorldTest")
		{
			baseHeight = 230f;
		}
		int planeIndex = startTime % this.prefabsForPlanes.Length;
		AirDropPlane planePrefab = this.prefabsForPlanes[planeIndex];
		AirDropPlane plane = UnityEngine.Object.Instantiate<AirDropPlane>(planePrefab);
		plane.mode = mode;
		plane.modeRepeats = modeRepeats;
		float bearingDegrees = (float)(startTime % 360);
		float bearing = 0.0174532924f * bearingDegrees;
		float startDistance = 1000f;
		startDistance = startDistance + UnityEngine.Random.RandomRange(0f, 400f);
		Vector3 offsetFromTarget = new Vector3(Mathf.Sin(bearing) * startDistance, 0f, Mathf.Cos(bearing) * startDistance);
		Vector3 startPos = target + offsetFromTarget;
		// Example: startTime 5 gives 615 % 40 = 15, so with base 90 the plane flies at 90 + 15 -
		// 20 = 85. The sign flip covers a negative startTime or an overflowing product, since C# %
		// keeps the sign of the dividend.
		int heightRoll = startTime * 123 % 40;
		if (heightRoll < 0)
		{
			heightRoll = -heightRoll;
		}
		startPos.y = baseHeight + (float)(heightRoll - this.planeHeightVariation);
		Vector3 heading = -offsetFromTarget.normalized;
		plane.transform.position = startPos;
		plane.transform.forward = heading;
		plane.transform.localScale = Vector3.one * this.planeScale;
		plane.target = target;
		plane.startTime = startTime;
		plane.boxID = boxID;
	}

	private void Update()
	{
	}
}
