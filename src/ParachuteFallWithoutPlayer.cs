using UnityEngine;

/// <summary>
/// Sinks the object at 3 units per second and destroys it after 5 seconds or below y = -10.
/// </summary>
public class ParachuteFallWithoutPlayer : MonoBehaviour
{
	private float elapsedTime;
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		elapsedTime += Time.deltaTime;
		if (elapsedTime > 5f)
		{
			gameObject.SetActive(false);
			GameObject.Destroy(this.gameObject);
			this.enabled = false;
			return;
		}

		this.transform.Translate(0f, -Time.deltaTime * 3f, 0f);

		if (this.transform.position.y < -10f)
		{
			GameObject.Destroy(this.gameObject);
		}
	}
}
