/*
 * Applies the saved graphics quality to Unity's quality level on enable, on start and on each
 * change, and hides the auto quality chooser object.
 */
using UnityEngine;

public class AutoQualityChooserGuard : MonoBehaviour, IListener_Settings
{
	public GameObject autoQualityChsr;

	public void OnSettingsChanged(string name)
	{
		if (name == "graphics_quality")
		{
			this.UpdateQuality();
		}
	}

	private void OnDisable()
	{
		System_Settings.eventHandlers.RemoveHandler(this);
	}

	private void OnEnable()
	{
		System_Settings.eventHandlers.AddHandler(this);
		this.UpdateQuality();
	}

	private void Start()
	{
		this.UpdateQuality();
	}

	private void UpdateQuality()
	{
		if (System_Settings.singleton == null)
		{
			return;
		}
		int graphicsQuality = System_Settings.singleton.GetGraphicsQuality();
		this.autoQualityChsr.SetActive(false);
		// Indices run reversed: with 6 levels, graphics quality 0 selects level 5.
		QualitySettings.SetQualityLevel((QualitySettings.names.Length - (graphicsQuality + 1)));
	}
}
