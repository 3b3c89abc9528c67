// Stand-in for the outside TouchManager touch-input helper and its UITouch (the real helper is not available here).
using System.Collections.Generic;
using UnityEngine;

public class UITouch
{
	public int fingerId;

	public Vector2 position;
}

// The fingers on the screen this frame; the host fills the list.
public class TouchManager : MonoBehaviour
{
	public static TouchManager Instance;

	public List<UITouch> touches = new List<UITouch>();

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
