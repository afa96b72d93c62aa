// Stand-in for SimplePool, the small public-domain object pool script that the game bundles:
// only Preload, Spawn and Despawn, which src/ calls.
using System.Collections.Generic;
using UnityEngine;

public static class SimplePool
{
	static Dictionary<GameObject, Stack<GameObject>> inactive = new Dictionary<GameObject, Stack<GameObject>>();
	static Dictionary<GameObject, GameObject> prefabOf = new Dictionary<GameObject, GameObject>();

	/// <summary>
	/// Creates qty copies of prefab and puts them away inactive.
	/// </summary>
	public static void Preload(GameObject prefab, int qty = 1)
	{
		GameObject[] objs = new GameObject[qty];
		for (int i = 0; i < qty; i++)
			objs[i] = Spawn(prefab, Vector3.zero, Quaternion.identity);
		for (int i = 0; i < qty; i++)
			Despawn(objs[i]);
	}

	/// <summary>
	/// Reuses an inactive copy of prefab (skipping copies destroyed by a scene change) or makes a
	/// new one, and places and activates it.
	/// </summary>
	public static GameObject Spawn(GameObject prefab, Vector3 pos, Quaternion rot)
	{
		Stack<GameObject> stack;
		if (!inactive.TryGetValue(prefab, out stack))
			inactive[prefab] = stack = new Stack<GameObject>();

		GameObject obj = null;
		while (obj == null && stack.Count > 0)
			obj = stack.Pop();

		if (obj == null)
		{
			obj = (GameObject)Object.Instantiate(prefab, pos, rot);
			prefabOf[obj] = prefab;
		}

		obj.transform.position = pos;
		obj.transform.rotation = rot;
		obj.SetActive(true);
		return obj;
	}

	/// <summary>
	/// Puts a spawned object away inactive; an object that no pool made is destroyed.
	/// </summary>
	public static void Despawn(GameObject obj)
	{
		GameObject prefab;
		if (!prefabOf.TryGetValue(obj, out prefab))
		{
			Object.Destroy(obj);
			return;
		}

		obj.SetActive(false);
		inactive[prefab].Push(obj);
	}
}
