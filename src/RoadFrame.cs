/*
 * One road sample: center, 2D side points, traveled distance and texture coordinates.
 */
using UnityEngine;

internal struct RoadFrame
{
	public Vector3 center;

	public Vector3[,] side;

	public float traveled;

	public Vector2[] tex;
}
