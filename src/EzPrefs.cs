/*
 * Stores bools in PlayerPrefs as the ints 1 and 0; reading treats any nonzero int as true.
 */
using UnityEngine;

public static class EzPrefs {
	public static bool GetBool(string key, bool def = false) {
		return PlayerPrefs.GetInt(key, def ? 1 : 0) != 0;
	}

	public static void SetBool(string key, bool value) {
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}
}
