/*
 * Picks spawn positions, either from placed spawn point objects or from random points inside one
 * zone object whose position and scale define the area. The zone registers itself in a static
 * field on Awake and hides its mesh on Start, so only its transform matters.
 * getRandomSpawnPoint_FarFromOthers samples candidates 100 times and keeps the one whose nearest
 * character is farthest away. When no spawn point object exists, it falls back to zone points that
 * pass a terrain raycast check.
 */
using UnityEngine;

public class RespawnZone : MonoBehaviour
{
	public static RespawnZone Singleton;

	private void Awake()
	{
		Singleton=this;
	}

	private void Start()
	{
		MeshRenderer mr=GetComponent<MeshRenderer>();
		if(mr!=null)
		{
			mr.enabled=false;
		}
	}

	public static Vector3 getRandomSpawnPoint_Any()
	{
		// With no zone registered, spawns at a random X and Z between 490 and 510, at height 200.
		if(Singleton==null)
			return new Vector3(Random.Range(490f,510f),200,Random.Range(490f,510f));
		Vector3 s=Singleton.transform.localScale;

		Vector3 rv=Random.insideUnitSphere*0.5f;
		Vector3 offset=new Vector3(rv.x*s.x,rv.y*s.y,rv.z*s.z);
		// The random height is discarded, so spawns always sit 2 × scale.y above the zone centre.
		// Example: scale (40,10,40) gives x and z within ±20 of the centre and y at +20.
		offset.y=s.y*2;
		return Singleton.transform.position+offset;
	}

	public static bool isDirectlyOnTerrain(Vector3 p)
	{
		// Casting down from 100 units above still finds ground under a point that starts slightly
		// below it; only the tag of the first hit decides.
		p+=Vector3.up*100;
		Ray r=new Ray();
		r.origin=p; r.direction=-Vector3.up;
		RaycastHit hit;
		if(Physics.Raycast(r,out hit, 2000, 16777215))
		{
			GameObject o = hit.collider.gameObject;
			if(o.CompareTag("Terrain"))
				return true;
			if(o.CompareTag("Road"))
				return true;
		}
		return false;
	}

	public static Vector3 getRandomSpawnPoint_FarFromOthers(AITeam team)
	{
		int iterations = 100;
		Vector3 result = Vector3.zero;
		float maxMinDist = -1.0f;
		
		SpawnPoint spn = SpawnPoint.GetRandomSpawnPointObjForTeam(team);
		if (spn==null)
			spn = SpawnPoint.GetRandomSpawnPointObjForTeam(AITeam.None);

		if(spn!=null)
		{
			// spn only confirms that some spawn point exists; each iteration draws a fresh one.
			for(int i=0;i<iterations;++i)
			{
				SpawnPoint spn2 = SpawnPoint.GetRandomSpawnPointObjForTeam(team);
				if (spn2==null)
					spn2 = SpawnPoint.GetRandomSpawnPointObjForTeam(AITeam.None);
				Vector3 v = spn2.transform.position;
				float minDist = Character.findMinDistXZSQUAREToAnyChar(v);
				if(minDist>maxMinDist)
				{
					maxMinDist=minDist;
					result=v;
				}
			}
			return result;
		}

		for(int i=0;i<iterations;++i)
		{
			Vector3 v = getRandomSpawnPoint_Any();
			if(!isDirectlyOnTerrain(v))
				continue;
			float minDist = Character.findMinDistSQUAREToAnyChar(v);
			if(minDist>maxMinDist)
			{
				maxMinDist=minDist;
				result=v;
			}
		}
		// Still -1 when no sample landed on terrain or road, or below 1 when the best sample is
		// within 1 unit of a character; in both cases the search is repeated without the terrain
		// check.
		if(maxMinDist<1)
		{
			for(int i=0;i<iterations;++i)
			{
				Vector3 v = getRandomSpawnPoint_Any();
				float minDist = Character.findMinDistSQUAREToAnyChar(v);
				if(minDist>maxMinDist)
				{
					maxMinDist=minDist;
					result=v;
				}
			}
		}
		return result;
	}
}
