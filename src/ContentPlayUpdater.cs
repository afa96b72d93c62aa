/*
 * Sets the title label once on Awake: "GAMEMODE" when UI_MainMenu.bIsReleased is true, otherwise
 * "LEVEL".
 */
using UnityEngine;
using UnityEngine.UI;

public class ContentPlayUpdater : MonoBehaviour
{

	public Text gamemodeTitle;

	// Use this for initialization
	void Awake ()
	{
		if (UI_MainMenu.bIsReleased) {
		gamemodeTitle.text="GAMEMODE";
	} else {
		gamemodeTitle.text="LEVEL";
	}
	}

}
