// Stand-in for ExtinguishableFire, the fire script of Unity's particle-pack demo: Extinguish, which
// src/ (ParticleCollision) calls when water particles hit the fire.
using UnityEngine;

public class ExtinguishableFire : MonoBehaviour
{
	/// <summary>
	/// Stops the fire's particle systems.
	/// </summary>
	public void Extinguish()
	{
		foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
			ps.Stop();
	}
}
