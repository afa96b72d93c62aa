using UnityEngine;

/// <summary>
/// A particle system (on the same object) moved to each point it is asked to stream at: blood
/// where bullets hit.
/// </summary>
public class ParticleStream : MonoBehaviour
{
	public void StreamParticleAt(Vector3 pos, Quaternion rot)
	{
		transform.position = pos;
		transform.rotation = rot;
		GetComponent<ParticleSystem>().Emit(1);
	}
}
