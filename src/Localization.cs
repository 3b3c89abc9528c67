using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using ToadSocial;

// The text table: "KEY=text" lines from Localization.txt next to the assembly ("\n" for new lines).
public static class Localization
{
	private static Dictionary<string, string> m_Words;

	public static event Action OnRefresh;

	// Culture name of the language in use, e.g. "en".
	public static string currentLanguage
	{
		get { return GetCurrentLanguage(); }
	}

	private static Dictionary<string, string> Table
	{
		get
		{
			if (m_Words == null)
			{
				m_Words = Load(Path.Combine(AppContext.BaseDirectory, "Localization.txt"));
			}
			return m_Words;
		}
	}

	private static Dictionary<string, string> Load(string path)
	{
		Dictionary<string, string> words = new Dictionary<string, string>();
		if (!File.Exists(path))
		{
			Debug.LogError("Localization table not found: " + path);
			return words;
		}
		foreach (string line in File.ReadAllLines(path))
		{
			int eq = line.IndexOf('=');
			if (eq <= 0 || line.StartsWith("#"))
			{
				continue;
			}
			words[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Replace("\\n", "\n");
		}
		return words;
	}

	public static string GetCurrentLanguage()
	{
		string language = PlayerPrefs.GetString("language_str");
		return string.IsNullOrEmpty(language) ? "en" : language;
	}

	// The word for the key, or the key itself when the table lacks it.
	public static string GetWord(string key)
	{
		string word = GetWordUnsafe(key);
		return word ?? key;
	}

	// The word for the key, or null when the table lacks it.
	public static string GetWordUnsafe(string key)
	{
		string word;
		if (key != null && Table.TryGetValue(key, out word))
		{
			return word;
		}
		return null;
	}

	public static string GetTranslationForWord(string word)
	{
		return word ?? string.Empty;
	}

	public static string GetTranslationForWordIndex(string key)
	{
		return GetWord(key);
	}

	// Plural form: KEY_1, KEY_2 or KEY_5 (English: KEY_1 for one, KEY_5 otherwise), else KEY.
	public static string GetTranslationForWordIndex(string key, int count)
	{
		string form;
		if (GetCurrentLanguage() == "en")
		{
			form = count == 1 || count == -1 ? key + "_1" : key + "_5";
		}
		else
		{
			form = Words.GetNumEnding(count, new string[] { key + "_1", key + "_2", key + "_5" });
		}
		return GetWordUnsafe(form) ?? GetWord(key);
	}
}
