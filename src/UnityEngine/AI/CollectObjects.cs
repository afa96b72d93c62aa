/*
 * Object collection modes with explicit values All 0, Volume 1, Children 2.
 */
namespace UnityEngine.AI
{
    public enum CollectObjects
    {
        All = 0,
        Volume = 1,
        Children = 2
    }
}
