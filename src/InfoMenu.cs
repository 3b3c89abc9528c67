using System.Text;
using UnityEngine;

/// <summary>
/// A page of notes read from the localization table: the notes are the keys prefix + "1",
/// prefix + "2", … up to the first missing one, one per line; headerIndex is the header's key.
/// </summary>
public class InfoMenu : MonoBehaviour
{
	public tk2dTextMesh header;

	public tk2dTextMesh text;

	private string m_Prefix = string.Empty;
	private string m_HeaderIndex = string.Empty;

	public string LocalizationPrefix
	{
		set
		{
			m_Prefix = value == null ? string.Empty : value;
			Refresh();
		}
	}

	public string headerIndex
	{
		set
		{
			m_HeaderIndex = value == null ? string.Empty : value;
			Refresh();
		}
	}

	private void Refresh()
	{
		if (m_HeaderIndex.Length > 0)
		{
			SetText(header, Localization.GetTranslationForWordIndex(m_HeaderIndex));
		}
		StringBuilder notes = new StringBuilder();
		if (m_Prefix.Length > 0)
		{
			// Empty translations are skipped, as WhatsNew does.
			for (int i = 1; Localization.GetWordUnsafe(m_Prefix + i) != null; i++)
			{
				string note = Localization.GetTranslationForWordIndex(m_Prefix + i);
				if (note.Length > 0)
				{
					if (notes.Length > 0)
					{
						notes.Append('\n');
					}
					notes.Append(note);
				}
			}
		}
		SetText(text, notes.ToString());
	}

	private void SetText(tk2dTextMesh mesh, string value)
	{
		mesh.maxChars = value.Length;
		mesh.text = value;
		mesh.Commit();
	}
}
