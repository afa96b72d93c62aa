/*
 * Sets this object's renderer lightmap index to 255 once, at Start.
 */
using UnityEngine;

public class disable_lightmaps_on_start : MonoBehaviour
{
	void Start()
	{
		
		
		GetComponent<Renderer>().lightmapIndex=255;
		
		
	}

	void Update ()
	{

	}
}
