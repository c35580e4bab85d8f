/// <summary>
/// Stores booleans in PlayerPrefs as 1 or 0; any nonzero value reads as true, and a missing key
/// gives the default.
/// </summary>
public static class PlayerPrefsExts
{
	public static bool GetBool(string key, bool defaultValue = false)
	{
		if (UnityEngine.PlayerPrefs.HasKey(key))
			return UnityEngine.PlayerPrefs.GetInt(key) != 0;
		return defaultValue;
	}

	public static void SetBool(string key, bool value)
	{
		UnityEngine.PlayerPrefs.SetInt(key, value ? 1 : 0);
	}
}
