/*
 * Each read and write goes straight to Unity's PlayerPrefs, so values outlive the session and a
 * setter overwrites whatever the key held.
 */
using UnityEngine;

/// <summary>
/// Saved values, kept in PlayerPrefs under the same keys.
/// </summary>
public static class System_SimplyData
{
	/// <summary>
	/// A key that was never set reads as 0, as it does in GetFloat.
	/// </summary>
	public static int GetInt(string key)
	{
		return PlayerPrefs.GetInt(key);
	}

	public static void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
	}

	public static float GetFloat(string key)
	{
		return PlayerPrefs.GetFloat(key);
	}

	public static void SetFloat(string key, float value)
	{
		PlayerPrefs.SetFloat(key, value);
	}

	public static string GetString(string key)
	{
		return PlayerPrefs.GetString(key);
	}

	public static void SetString(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
	}
}
