/*
 * Shows a pickup message that fades from full opacity to invisible over one second, then hides its
 * object.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemPickupText : MonoBehaviour
{
	public static ItemPickupText Singleton;
	private Text txt;
	private float timeLeft;
	private float totalTime = 1f;

	// Use this for initialization
	void Start () 
	{
		Singleton = this;
		txt = GetComponent<Text>();
		gameObject.active = false;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (timeLeft <= 0f)
		{
			return;
		}

		timeLeft -= Time.deltaTime;
		if (timeLeft <= 0f)
		{
			gameObject.active = false;
			return;
		}

		Color c = txt.color;

		// Alpha equals the fraction of time left, so 0.5 s remaining gives an alpha of 0.5.
		c.a = timeLeft / totalTime;
		
		txt.color = c;
	}

	public static void ShowText(string s)
	{
		Singleton.txt.text = s;
		Singleton.timeLeft = Singleton.totalTime;
		Singleton.txt.gameObject.SetActive(true);
	}
}
