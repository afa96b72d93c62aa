using UnityEngine;

/// <summary>
/// An arena map's own settings.
/// </summary>
public class PerArenaConfig : MonoBehaviour
{
	public static PerArenaConfig Singleton;

	public int startEnemyCount;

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
