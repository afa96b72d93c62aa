/*
 * Hands its prefab list to ConstructingSystem once that singleton exists, checking every frame
 * until then, and then destroys its own GameObject.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConstructablesList : MonoBehaviour
{
	public List<Constructable> pfbConstructables=new List<Constructable>();

	void Update ()
	{
		if (ConstructingSystem.Singleton!=null)
		{
			ConstructingSystem.Singleton.pfbConstructables.AddRange(pfbConstructables);
			pfbConstructables.Clear();
			Destroy(this.gameObject);
			ConstructingSystem.Singleton.removeNullPrefabs();
			
		}
	}
	


}
