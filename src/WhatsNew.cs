using System;
using System.Collections.Generic;
using UnityEngine;

public class WhatsNew : MonoBehaviour
{
	/// <summary>
	/// Scans down from 89 for up to 20 numbers and returns the first platform prefix whose note 1
	/// exists; returns empty if none is found.
	/// </summary>
	public static string LocalizationPrefix
	{
		get
		{
			int num = Convert.ToInt32("89");
			for (int i = 0; i < 20; i++)
			{
				string str = "PATCH_NOTES_" + NativePlugin.GetPlatformName() + "_" + (num - i).ToString() + "_";
				if (Localization.GetWordUnsafe(str + "1") != null)
				{
					return str;
				}
			}
			return string.Empty;
		}
	}

	private void Start()
	{
		string @string = PlayerPrefs.GetString(PlayerPrefsKeys.LAST_VERSION);
		// Notes show only on an update: a stored version exists and differs. On a fresh install
		// nothing is shown, but the version is still saved.
		if (@string.Length > 0 && "0.7.4.89".CompareTo(@string) != 0)
		{
			List<string> list = new List<string>();
			string note;
			int i = 1;
			// Notes are numbered from 1 and read until the first missing key; empty translations
			// are skipped.
			while (true)
			{
				if (Localization.GetWordUnsafe(LocalizationPrefix + i.ToString()) == null)
				{
					break;
				}
				note = Localization.GetTranslationForWordIndex(LocalizationPrefix + i.ToString());
				if (note.Length > 0)
				{
					list.Add(note);
				}
				i++;
			}
			if (list.Count > 0)
			{
				MessageGirl02Dialog messageGirl02Dialog = DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>("WhatsNewDialog");
				messageGirl02Dialog.Show();
				InfoMenu componentInChildren = messageGirl02Dialog.GetComponentInChildren<InfoMenu>();
				componentInChildren.LocalizationPrefix = LocalizationPrefix;
			}
		}
		// Saved on every start, so notes appear once per update.
		PlayerPrefs.SetString(PlayerPrefsKeys.LAST_VERSION, "0.7.4.89");
		PlayerPrefs.Save();
	}
}
