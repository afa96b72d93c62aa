/*
 * Draws skid marks and tyre smoke for one wheel. Each frame Update reads the wheel collider's
 * ground hit. Once forward or sideways slip reaches the shared slip limit, it starts a coroutine
 * that spawns a trail object under this wheel. When slip falls back, EndSkidTrail detaches the
 * trail and destroys it ten seconds later. EmitTyreSmoke emits one smoke particle and also starts
 * a trail if none is attached.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Skidtrail : MonoBehaviour
{
	public static Transform skidTrailsDetachedParent;
	public ParticleSystem skidParticles;
	public WheelCollider wc;
	public bool skidding { get; private set;}
	Transform m_SkidTrail;
	/// <summary>
	/// Slip state seen by the last Update. Only its change from true to false ends a trail, while
	/// skidding tracks whether a trail object is attached.
	/// </summary>
	private bool isSkiding = false;
	
	void Start()
	{
		if (skidParticles == null)
		{
			Debug.LogWarning(" no particle system found on car to generate smoke particles", gameObject);
		}
		else
		{
			skidParticles.Stop();
		}
	}
	
	private void Update()
	{
		// show skidmarks
		if (wc == null)
			return;
		WheelHit hit;
		wc.GetGroundHit(out hit);
		float limit = VehiclePhysics.SlipLimit;
		if (Mathf.Abs(hit.forwardSlip) >= limit || Mathf.Abs(hit.sidewaysSlip) >= limit)
		{
			if(this.isSkiding)
			{
				return;
			}
			
			if(!this.skidding)
			{
				StartCoroutine(StartSkidTrail());
			}
			this.isSkiding = true;
		}
		else
		{
			if(this.isSkiding)
			{
				EndSkidTrail();
			}
			this.isSkiding = false;
		}
	}

	public void EmitTyreSmoke()
	{

		if (skidParticles != null)
		{
			skidParticles.transform.position = transform.position + transform.up*wc.radius;
			skidParticles.Emit(1);
		}
		if(!this.skidding)
		{
			//we dont have an emiter, start one
			StartCoroutine(StartSkidTrail());
		}
	}

	public void PlayAudio()
	{

	}

	public void StopAudio()
	{

	}

    public IEnumerator StartSkidTrail()
    {
        if (wc == null)
		{
			yield break;
		}
        skidding = true;
        GameObject prefab = UnityEngine.Resources.Load("SkidTrail") as GameObject;
        m_SkidTrail = (GameObject.Instantiate(prefab)).transform;
        m_SkidTrail.SetParent(this.transform);
        while (m_SkidTrail == null)
        {
            yield return null;
        }
        // Places the trail one wheel radius below the wheel centre, where the tyre meets the
        // ground.
        m_SkidTrail.localPosition = -Vector3.up * wc.radius;
        m_SkidTrail.localScale = new Vector3(1,1,1);
        m_SkidTrail.rotation = Quaternion.Euler(new Vector3(180,0,0));
    }

	public void EndSkidTrail()
	{
		if (wc == null)
			return;
		if (!skidding)
			return;
		skidding = false;
		m_SkidTrail.parent = null;
		Destroy(m_SkidTrail.gameObject, 10);
	}

}
