/*
 * Moves a pooled projectile forward each frame by speed scaled with game speed, sweeping a raycast
 * over each step to find what it hits. A hit on anything outside the owner's hierarchy, or
 * bImmediateExplode, triggers doExplosion. That applies the first explosion interaction and starts
 * the dieTime countdown; when the countdown ends, a second interaction call is made and the object
 * returns to the pool. A rocket that flies more than 5 game-scaled seconds without hitting is
 * despawned without exploding.
 */
using UnityEngine;

public class Rocket : MonoBehaviour
{
	public float elapsedTime=0;
	public GameObject myFX=null;
	public Character owner;
	public float dieTime=0;
	internal bool bImmediateExplode=false;

	public float speed=1f;

	private void Start()
	{  }

	private void doExplosion(Vector3 hitPoint)
	{
		// Places the effect 0.1 back along the flight path.
		WeaponManager.Singleton.doFX_Explosion(hitPoint-transform.forward*0.1f, Vector3.up);
		transform.position=hitPoint;
		WeaponManager.Singleton.doExplosion_Interaction(hitPoint, owner, true, false);
		// A positive dieTime switches Update into its countdown branch; at game speed 1 this lasts
		// 0.2 s, about 12 frames at 60 fps.
		dieTime=0.2f;
		myFX.SetActive(false);
		if(owner!=null && owner.chrAudio!=null)
		{
			CharacterAudio.OnWeaponHit(owner.bLocalPlayer, ItemType.WP_Bazooka, owner.curWeapon, hitPoint);
		}
	}

	/// <summary>
	/// Reused by every rocket; each Update sets origin and direction before casting.
	/// </summary>
	static Ray ray = new Ray();

	/// <summary>
	/// Walks up the parent chain from t until it reaches the owner's transform or passes the root.
	/// </summary>
	private bool isChildOfOwner_r(Transform t)
	{
		if(owner==null)
			return false;
		if(t==null)
			return false;
		if(t.transform==owner.transform)
			return true;
		return isChildOfOwner_r(t.transform.parent);
	}

	private bool isChildOfOwner(Collider c)
	{
		if(c==null)
			return false;
		return isChildOfOwner_r(c.transform);
	}

	void Update()
	{
		// Near-zero game speed freezes the rocket entirely, including the lifetime and dieTime
		// timers.
		if(System_Main.gameSpeed<0.01f)
			return;
		if(elapsedTime>5)
		{
			myFX.SetActive(false);
			SimplePool.Despawn(gameObject);
			return;
		}

		if(dieTime>0)
		{
			dieTime-=Time.deltaTime*System_Main.gameSpeed;
			if(dieTime<=0)
			{
				WeaponManager.Singleton.doExplosion_Interaction(transform.position, owner, false, true);
				myFX.SetActive(false);
				SimplePool.Despawn(gameObject);
			}
			return;
		}

		if (bImmediateExplode)
		{
			doExplosion(transform.position);
			return;
		}

		float stepLength=speed*Time.deltaTime*System_Main.gameSpeed;

		Vector3 nextPos = transform.position+transform.forward*stepLength;
		float padding = 0.4f;
		// The ray starts 0.4 behind and is stepLength+0.8 long, so it covers the step plus margin at both
		// ends. Example: speed 50 at 60 fps gives stepLength ≈ 0.83 and a ray of ≈ 1.63.
		ray.origin=transform.position-transform.forward*padding;
		ray.direction=transform.forward;
		RaycastHit hit;
		if(Physics.Raycast(ray,out hit, stepLength+2*padding,Character.shootableMaskInteger))
		{
			// A hit on the owner's own collider is skipped, and the rocket keeps moving this
			// frame.
			if(isChildOfOwner(hit.collider))
			{
				//ignore
			}else
			{
				GameObject go = hit.collider.gameObject;
				if(go!=null)
				{
					BarrelExplosive barrel=go.GetComponent<BarrelExplosive>();
					if(barrel!=null)
					{
						barrel.explodeBarrel(owner);
					}
				}
				doExplosion(hit.point);
				return;
			}
		}

		// Lifetime only advances while flying, because the countdown and immediate-explode
		// branches return first.
		elapsedTime+=Time.deltaTime*System_Main.gameSpeed;
		transform.position=nextPos;
	}
}
