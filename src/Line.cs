/*
 * Component storing two points, p0 and p1, as public fields.
 */
using UnityEngine;

public class Line : MonoBehaviour
{

    public Vector3 p0;
    public Vector3 p1;
}
