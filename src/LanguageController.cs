/*
 * Looks up UI texts by key in the bundled table Data/Language, loaded once when the singleton is
 * first used. A key the table lacks comes back unchanged, because numbers, names and texts that
 * are already translated are passed through the same lookup; a text missing in the asked language
 * falls back to the other language. The result is never null.
 */
using UnityEngine;
using System.Collections.Generic;

public class LanguageController
{
	private static LanguageController instance = null;

	Dictionary<string, LanguageText> textDict;

	private LanguageController()
	{
		InitLanguageData ();
	}

	public static LanguageController Instance {
		get {
			return instance != null ? instance : (instance = new LanguageController ());
		}
	}

	void InitLanguageData()
	{
		textDict = new Dictionary<string, LanguageText> ();
		TextAsset ta = Resources.Load ("Data/Language") as TextAsset;
		if (ta == null) {
			MyDebug.LogYellow ("Load File Error!");
			return;
		}
		List<LanguageText> textList = JsonHelper.FromJson<LanguageText> (ta.text);
		if (textList == null) {
			return;
		}
		// The first row of a key wins.
		for (int i = 0; i < textList.Count; i++) {
			LanguageText row = textList [i];
			if (row != null && !string.IsNullOrEmpty (row.key) && !textDict.ContainsKey (row.key)) {
				textDict.Add (row.key, row);
			}
		}
	}

	public string GetLanguage(string key, LanguageID lang)
	{
		if (key == null) {
			return string.Empty;
		}
		LanguageText row;
		if (!textDict.TryGetValue (key, out row)) {
			return key;
		}
		string text = lang == LanguageID.Chinese ? row.chinese : row.english;
		if (string.IsNullOrEmpty (text)) {
			text = lang == LanguageID.Chinese ? row.english : row.chinese;
		}
		return string.IsNullOrEmpty (text) ? key : text;
	}

	[System.Serializable]
	private class LanguageText
	{
		public string key;
		public string chinese;
		public string english;
	}
}
