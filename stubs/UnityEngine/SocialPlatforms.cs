// Stand-in for Unity's UnityEngine.SocialPlatforms: the scripts only name the namespace in a using
// directive, and this one type of it makes the namespace exist.
namespace UnityEngine.SocialPlatforms
{
	public enum TimeScope { }
}
