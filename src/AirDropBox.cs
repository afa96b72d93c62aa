/*
 * Drops a crate as a physics body carrying an item box and settles it once it stops moving. Start
 * adds the Rigidbody and a BoxOfItems given boxID, so boxID must be set before Start runs. Update
 * then watches the crate until it lands.
 */
using System;
using UnityEngine;

public class AirDropBox : MonoBehaviour
{
	public GameObject chute;

	private GameObject smoke;

	private Rigidbody rb;

	private bool bLanded;

	private float timeSinceNoVel;

	public int boxID;

	public AirDropBox()
	{
	}

	private void Start()
	{
		this.rb = base.gameObject.AddComponent<Rigidbody>();
		this.rb.constraints = RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezeRotationX;
		this.rb.drag = UnityEngine.Random.Range(1.5f, 2.5f);
		this.rb.mass = 10f;
		this.rb.collisionDetectionMode = CollisionDetectionMode.Continuous;
		BoxOfItems boxOfItem = base.gameObject.AddComponent<BoxOfItems>();
		boxOfItem.cameFromAirDrop = true;
		boxOfItem.netBoxID = this.boxID;
		this.smoke = base.transform.Find("WhiteSmoke").gameObject;
		this.smoke.active = false;
	}

	private void Update()
	{
		if (!this.bLanded && this.rb != null)
		{
			if (this.rb.velocity.sqrMagnitude >= 0.001f)
			{
				this.timeSinceNoVel = 0f;
			}
			else
			{
				this.timeSinceNoVel += Time.deltaTime;
				// Stillness must last over 0.1 s in a row, and any frame with speed resets the
				// timer, so a brief pause at the top of a bounce is not taken as landing.
				if (this.timeSinceNoVel > 0.1f)
				{
					UnityEngine.Object.Destroy(this.rb);
					this.bLanded = true;
					this.chute.transform.SetParent(null);
					this.chute.AddComponent<AnimateParachuteFall>();
					this.smoke.active = true;
				}
			}
		}
	}
}
