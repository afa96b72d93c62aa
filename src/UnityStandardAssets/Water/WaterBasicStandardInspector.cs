namespace UnityStandardAssets.Water
{
}
