/*
 * A damage zone that stays harmless for timeUntilCanDamage seconds. After that, about once per
 * second, it deals 10 damage to every living character whose position lies inside its box
 * collider.
 */
using UnityEngine;

public class DelayedDamageZone : MonoBehaviour
{
	public BoxCollider bc;
	public float timeUntilCanDamage = 30.0f;

	// Use this for initialization
	void Start ()
	{
		bc = GetComponent<BoxCollider>();
	}



	/// <summary>
	/// Moves the point into the box's local space and removes the center offset, so the box's
	/// rotation and scale count. Example: size (4,2,4) gives half sizes (2,1,2), and a local point
	/// (1.5,0.5,-1) is inside; a point exactly on a face is outside because the tests are strict.
	/// </summary>
	private bool PointInOABB(Vector3 point, BoxCollider box) {
		point = box.transform.InverseTransformPoint(point) - box.center;
		
		float halfX = (box.size.x * 0.5f);
		float halfY = (box.size.y * 0.5f);
		float halfZ = box.size.z * 0.5f;
		if (point.x < halfX && point.x > -halfX &&
		    point.y < halfY && point.y > -halfY &&
		    point.z < halfZ && point.z > -halfZ)
			return true;
		else
			return false;
	}
	
	private void applyDamageToAllCharacters()
	{
		for (int i=0;i<Character.chars.Count;i++)
		{

			Character character=Character.chars[i];
			if (character.isAlive())
			{
				Vector3 pos=character.transform.position;
				if (PointInOABB(pos,bc))
				{
					
					character.applyDamage_offline( null, 10.0f, ItemType.Zone, character.transform.position );

				}
			}

		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (timeUntilCanDamage>0.0f)
		{
			timeUntilCanDamage-=Time.deltaTime;

		}
		else
		{
			// The first countdown uses the inspector value; after that each wait is 1 second,
			// checked once per frame.
			timeUntilCanDamage=1.0f;
			applyDamageToAllCharacters();

		}
	}
}
