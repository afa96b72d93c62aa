using UnityEngine;

/// <summary>
/// The action chooser window of Additive_ActionChooser; while its actions are shown it blocks the
/// game's input.
/// </summary>
public class UI_ActionChooser : MonoBehaviour
{
	public static UI_ActionChooser singleton;

	public GameObject window;

	void Awake()
	{
		singleton = this;
		window.SetActive(false);
	}

	void OnDestroy()
	{
		singleton = null;
	}

	public bool AreShownActions()
	{
		return window.active;
	}
}
