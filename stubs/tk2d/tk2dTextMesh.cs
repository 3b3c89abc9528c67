// Stand-in for the 2D Toolkit plugin's tk2dTextMesh (the real plugin is not available here).
using System.Text;
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class tk2dTextMesh : MonoBehaviour
{
	private string m_Text = string.Empty;

	private Color m_Color = new Color(1f, 1f, 1f, 1f);

	private Vector3 m_Scale = new Vector3(1f, 1f, 1f);

	// The plugin's default: longer texts are cut unless the caller raises it.
	private int m_MaxChars = 16;

	private bool m_InlineStyling;

	private string m_FormattedText = string.Empty;

	private bool m_NeedCommit;

	public string text
	{
		get { return m_Text; }
		set
		{
			m_Text = value == null ? string.Empty : value;
			m_NeedCommit = true;
		}
	}

	public Color color
	{
		get { return m_Color; }
		set
		{
			m_Color = value;
			m_NeedCommit = true;
		}
	}

	public Vector3 scale
	{
		get { return m_Scale; }
		set
		{
			m_Scale = value;
			m_NeedCommit = true;
		}
	}

	public int maxChars
	{
		get { return m_MaxChars; }
		set
		{
			m_MaxChars = value;
			m_NeedCommit = true;
		}
	}

	// With inline styling on, ^CRRGGBBAA and ^cRGBA set the colour and are not drawn; ^^ draws ^.
	public bool inlineStyling
	{
		get { return m_InlineStyling; }
		set
		{
			m_InlineStyling = value;
			m_NeedCommit = true;
		}
	}

	// The text as last committed to the mesh: styling codes removed, cut to maxChars (host only).
	public string FormattedText
	{
		get { return m_FormattedText; }
	}

	// Changes not committed by hand are committed at the end of the frame, as the plugin does.
	private void LateUpdate()
	{
		if (m_NeedCommit)
		{
			Commit();
		}
	}

	public void Commit()
	{
		m_NeedCommit = false;
		StringBuilder shown = new StringBuilder();
		for (int i = 0; i < m_Text.Length && shown.Length < m_MaxChars; i++)
		{
			char c = m_Text[i];
			if (m_InlineStyling && c == '^' && i + 1 < m_Text.Length)
			{
				char code = m_Text[i + 1];
				if (code == 'C' || code == 'c')
				{
					i += code == 'C' ? 9 : 5;
					continue;
				}
				if (code == '^')
				{
					i++;
				}
			}
			shown.Append(c);
		}
		m_FormattedText = shown.ToString();
	}
}
