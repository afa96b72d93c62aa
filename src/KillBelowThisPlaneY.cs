using UnityEngine;

/// <summary>
/// Marks the height under which characters die (Character reads its position).
/// </summary>
public class KillBelowThisPlaneY : MonoBehaviour
{
	public static KillBelowThisPlaneY Singleton;

	void Awake()
	{
		Singleton = this;
	}

	void OnDestroy()
	{
		if (Singleton == this)
		{
			Singleton = null;
		}
	}
}
