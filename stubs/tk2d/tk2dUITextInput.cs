// Stand-in for the 2D Toolkit UI plugin's tk2dUITextInput (the real plugin is not available here).
using UnityEngine;

public class tk2dUITextInput : MonoBehaviour
{
	// Shown while there is text or focus; the empty label shows otherwise.
	public GameObject inputLabel;

	public GameObject emptyDisplayLabel;

	private string m_Text = string.Empty;

	private int m_MaxCharacterLength = 30;

	private bool m_IsFocus;

	public string Text
	{
		get { return m_Text; }
		set
		{
			m_Text = value == null ? string.Empty : value;
			if (m_Text.Length > m_MaxCharacterLength)
			{
				m_Text = m_Text.Substring(0, m_MaxCharacterLength);
			}
			UpdateLabels();
		}
	}

	public int maxCharacterLength
	{
		get { return m_MaxCharacterLength; }
		set
		{
			m_MaxCharacterLength = value;
			Text = m_Text;
		}
	}

	public bool IsFocus
	{
		get { return m_IsFocus; }
	}

	public void SetFocus()
	{
		SetFocus(true);
	}

	public void SetFocus(bool focus)
	{
		m_IsFocus = focus;
		UpdateLabels();
	}

	private void OnEnable()
	{
		UpdateLabels();
	}

	// A hidden field loses the keyboard.
	private void OnDisable()
	{
		m_IsFocus = false;
	}

	private void UpdateLabels()
	{
		bool showText = m_Text.Length > 0 || m_IsFocus;
		if (inputLabel != null)
		{
			inputLabel.SetActive(showText);
			tk2dTextMesh mesh = inputLabel.GetComponent<tk2dTextMesh>();
			if (mesh != null)
			{
				mesh.text = m_Text;
				if (mesh.maxChars < m_Text.Length)
				{
					mesh.maxChars = m_Text.Length;
				}
			}
		}
		if (emptyDisplayLabel != null)
		{
			emptyDisplayLabel.SetActive(!showText);
		}
	}
}
