/*
 * Loads the tab-separated text table and looks up texts by key and system language. Lines with
 * fewer than two columns are skipped, and a later line with the same key replaces the earlier one.
 * Before Init, or when the asset is missing, the table is empty and GetText returns every key
 * unchanged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// Table in Resources/Localization.txt: one "key<TAB>EN<TAB>CN<TAB>CT" line per text.
public static class Localization {

	private static readonly string[] languages = { "EN", "CN", "CT" };
	private static Dictionary<string, string[]> table = new Dictionary<string, string[]>();

	public static void Init() {
		table.Clear();
		TextAsset asset = Resources.Load<TextAsset>("Localization");
		if (asset == null) {
			return;
		}
		foreach (string line in asset.text.Split('\n')) {
			string[] cols = line.TrimEnd('\r').Split('\t');
			if (cols.Length > 1) {
				table[cols[0]] = cols;
			}
		}
	}

	public static string GetLanguage() {
		switch (Application.systemLanguage) {
		case SystemLanguage.Chinese:
		case SystemLanguage.ChineseSimplified:
			return "CN";
		case SystemLanguage.ChineseTraditional:
			return "CT";
		default:
			return "EN";
		}
	}

	public static string GetText(string key) {
		string[] cols;
		// Column 0 holds the key, so EN maps to 1, CN to 2 and CT to 3.
		int i = Array.IndexOf(languages, GetLanguage()) + 1;
		if (key == null || !table.TryGetValue(key, out cols)) {
			return key;
		}
		// Falls back to the EN column when the chosen column is missing or empty: for the line
		// "k<TAB>Hello" with CN, i is 2 while cols.Length is 2, so the result is "Hello".
		return i < cols.Length && cols[i] != "" ? cols[i] : cols[1];
	}
}
