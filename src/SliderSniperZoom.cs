/*
 * Reads a UI Slider as an integer field of view, publishes it in the static currentFOV and shows
 * the matching zoom factor in an optional Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class SliderSniperZoom : MonoBehaviour
{
    public static int currentFOV;
    public Text txt;
    private Slider slider;

    private void Start()
    {
        slider = GetComponent<Slider>();
        slider.minValue = 3;
        onValueChanged();
    }

    public void onValueChanged()
    {
        currentFOV = (int)slider.value;

        if (txt != null)
        {
            // Zoom is the slider maximum over the current value, e.g. max 30 at value 10 reads
            // "3.0x"; the minimum of 3 set in Start keeps the divisor above zero.
            float magnification = slider.maxValue / currentFOV;
            txt.text = string.Empty + magnification.ToString("0.0") + "x";
        }
    }

    private void deltaValue(float delta)
    {
        slider.value += delta;
    }

    private void Update()
    {

    }
}
