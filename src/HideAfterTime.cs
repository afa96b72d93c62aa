using UnityEngine;

/// <summary>
/// Deactivates its object once the countdown runs out; zero or negative means never.
/// </summary>
public class HideAfterTime : MonoBehaviour {
	public float timeToHide;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if (timeToHide > 0f) {
			timeToHide -= Time.deltaTime;
			if (timeToHide <= 0f) {
				gameObject.active = false;
			}
		}
	}
}
