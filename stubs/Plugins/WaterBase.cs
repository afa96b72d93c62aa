// Stand-in for WaterBase of Unity's Standard Assets water; src/ only names the type (the
// RequireComponent of its water displacement scripts).
namespace UnityStandardAssets.Water
{
	public class WaterBase : UnityEngine.MonoBehaviour
	{
	}
}
