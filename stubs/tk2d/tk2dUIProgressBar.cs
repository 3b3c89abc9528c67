// Stand-in for the 2D Toolkit UI plugin's tk2dUIProgressBar (the real plugin is not available here).
using UnityEngine;

public class tk2dUIProgressBar : MonoBehaviour
{
	private float m_Value;

	// Filled fraction, kept within 0..1.
	public float Value
	{
		get { return m_Value; }
		set { m_Value = value < 0f ? 0f : (value > 1f ? 1f : value); }
	}
}
