// Stand-in for the 2D Toolkit UI plugin's tk2dUIManager (the real plugin is not available here).
using UnityEngine;

public class tk2dUIManager : MonoBehaviour
{
	public static tk2dUIManager Instance;

	private bool m_InputEnabled = true;

	public bool InputEnabled
	{
		get { return m_InputEnabled; }
		set { m_InputEnabled = value; }
	}

	private void Awake()
	{
		Instance = this;
	}

	private void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}
}
