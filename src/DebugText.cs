using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds a UI Text that other code can write debug output into through the static reference.
/// </summary>
public class DebugText : MonoBehaviour {
	public static DebugText Singleton;

	public Text txt;
	
	// Use this for initialization
	void Start () 
	{
		txt = GetComponent<Text>();
		Singleton = this;
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
}
