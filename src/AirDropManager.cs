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

	/// <summary>
	/// Nothing happens without plane prefabs. startTime picks the plane, its heading and its
	/// height, so the same startTime gives the same route.
	/// </summary>
	public void doAirDrop(Vector3 target, int boxID, int startTime, AirDropMode mode, int modeRepeats)
	{
		if (this.prefabsForPlanes == null)
		{
			return;
		}
		if ((int)this.prefabsForPlanes.Length == 0)
		{
			return;
		}
		float single = 90f;
		if (GameMode_Base.aiGameMode == AIGameMode.TankAttack)
		{
			single = 200f;
		}
		else if (Scene_Play.requestedMapName == "WorldTest")
		{
			single = 230f;
		}
		// A negative startTime gives a negative index here and would throw.
		int num = startTime % (int)this.prefabsForPlanes.Length;
		AirDropPlane airDropPlane = this.prefabsForPlanes[num];
		AirDropPlane airDropPlane1 = UnityEngine.Object.Instantiate<AirDropPlane>(airDropPlane);
		airDropPlane1.mode = mode;
		airDropPlane1.modeRepeats = modeRepeats;
		// Bearing in degrees from startTime, turned to radians; e.g. startTime 450 gives 90°, so
		// the plane starts due +X of the target.
		float single1 = (float)(startTime % 360);
		float single2 = 0.0174532924f * single1;
		float single3 = 1000f;
		// Start distance is 1000 to 1400 units, chosen at random, so it is not fixed by startTime.
		single3 = single3 + UnityEngine.Random.RandomRange(0f, 400f);
		Vector3 vector3 = new Vector3(Mathf.Sin(single2) * single3, 0f, Mathf.Cos(single2) * single3);
		Vector3 vector31 = target + vector3;
		// Height offset runs from -20 to +19 around the base height; e.g. startTime 1 gives 123 %
		// 40 = 3, so the plane flies 17 below base.
		int num1 = startTime * 123 % 40;
		if (num1 < 0)
		{
			num1 = -num1;
		}
		vector31.y = single + (float)(num1 - this.planeHeightVariation);
		// The plane faces the target, so it flies straight over it.
		Vector3 vector32 = -vector3.normalized;
		airDropPlane1.transform.position = vector31;
		airDropPlane1.transform.forward = vector32;
		airDropPlane1.transform.localScale = Vector3.one * this.planeScale;
		airDropPlane1.target = target;
		airDropPlane1.startTime = startTime;
		airDropPlane1.boxID = boxID;
	}

	private void Update()
	{
	}
}
