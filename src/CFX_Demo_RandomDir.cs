using UnityEngine;

//	General-purpose random direction script. Useful for making meshes spin in a random direction.
public class CFX_Demo_RandomDir : MonoBehaviour
{
	public Vector3 min = new Vector3(0,0,0);
	public Vector3 max = new Vector3(0,360,0);
	
	/// <summary>
	/// Each axis is drawn independently within its range. The defaults spin only about Y.
	/// </summary>
	private void Awake()
	{
		transform.eulerAngles = new Vector3(Random.Range(min.x, max.x), Random.Range(min.y, max.y), Random.Range(min.z, max.z));
	}
}
