// Stand-in for Torchelight, the torch script of a torch asset pack: the two values that src/
// (TorchSlider) reads and writes.
using UnityEngine;

public class Torchelight : MonoBehaviour
{
	public float IntensityLight = 1f;
	public float MaxLightIntensity = 1f;
}
