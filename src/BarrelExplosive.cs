using UnityEngine;

/// <summary>
/// A barrel that blows up when a rocket hits it: an explosion at the barrel, credited to the
/// rocket's owner, and the barrel is gone.
/// </summary>
public class BarrelExplosive : MonoBehaviour
{
	bool bExploded;

	public void explodeBarrel(Character owner)
	{
		if (bExploded)
		{
			return;
		}
		bExploded = true;
		WeaponManager.Singleton.doFX_Explosion(transform.position, Vector3.up);
		WeaponManager.Singleton.doExplosion_Interaction(transform.position, owner, true, true);
		Destroy(gameObject);
	}
}
