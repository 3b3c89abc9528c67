/*
 * Shows patch notes once after the stored version changes. LocalizationPrefix searches builds 89
 * down to 70 for the first platform prefix whose key "1" exists. Start reads numbered notes under
 * that prefix until a key is missing, skipping empty translations, and shows a dialog when any
 * notes exist. It always stores the current version, so a first launch with no stored version
 * shows nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WhatsNew : MonoBehaviour
{
	public static string LocalizationPrefix
	{
		get
		{
			int build = Convert.ToInt32("89");
			for (int i = 0; i < 20; i++)
			{
				string prefix = "PATCH_NOTES_" + NativePlugin.GetPlatformName() + "_" + (build - i).ToString() + "_";
				if (Localization.GetWordUnsafe(prefix + "1") != null)
				{
					return prefix;
				}
			}
			return string.Empty;
		}
	}

	private void Start()
	{
		string lastVersion = PlayerPrefs.GetString(PlayerPrefsKeys.LAST_VERSION);
		if (lastVersion.Length > 0 && "0.7.4.89".CompareTo(lastVersion) != 0)
		{
			List<string> notes = new List<string>();
			string note;
			int i = 1;
			while (true)
			{
				if (Localization.GetWordUnsafe(LocalizationPrefix + i.ToString()) == null)
				{
					break;
				}
				note = Localization.GetTranslationForWordIndex(LocalizationPrefix + i.ToString());
				if (note.Length > 0)
				{
					notes.Add(note);
				}
				i++;
			}
			if (notes.Count > 0)
			{
				MessageGirl02Dialog dialog = DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>("WhatsNewDialog");
				dialog.Show();
				InfoMenu infoMenu = dialog.GetComponentInChildren<InfoMenu>();
				infoMenu.LocalizationPrefix = LocalizationPrefix;
			}
		}
		PlayerPrefs.SetString(PlayerPrefsKeys.LAST_VERSION, "0.7.4.89");
		PlayerPrefs.Save();
	}
}
