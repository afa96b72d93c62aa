using UnityEngine;
using UnityEngine.UI;

public class SliderSniperZoom : MonoBehaviour
{
    public static int currentFOV;
    public Text txt;
    private Slider sl;

    private void Start()
    {
        sl = GetComponent<Slider>();
        // A floor of 3 keeps the divisor in onValueChanged above zero.
        sl.minValue = 3;
        onValueChanged();
    }

    public void onValueChanged()
    {
        // The value is truncated to an int and shared statically.
        currentFOV = (int)sl.value;

        if (txt != null)
        {
            float cmax = sl.maxValue;
            // Magnification is the slider maximum over the current value. For example, a maximum
            // of 30 at value 10 shows "3.0x".
            float m = cmax / currentFOV;
            txt.text = string.Empty + m.ToString("0.0") + "x";
        }
    }

    private void deltaValue(float f)
    {
        float cc = sl.value + f;
        sl.value = cc;
    }

    private void Update()
    {

    }
}
