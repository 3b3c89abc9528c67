// Stand-in for the 2D Toolkit UI plugin's tk2dUIItem and tk2dUITouch (the real plugin is not available here).
using System;
using UnityEngine;

public struct tk2dUITouch
{
	public int fingerId;
}

public class tk2dUIItem : MonoBehaviour
{
	// A field, not an event: callers assign it with Delegate.Combine.
	public Action OnClick;

	public event Action OnDown;
	public event Action OnRelease;
	public event Action OnUp;
	public event Action<tk2dUIItem> OnClickUIItem;
	public event Action<tk2dUIItem> OnDownUIItem;

	private tk2dUITouch m_Touch;

	public tk2dUITouch Touch
	{
		get { return m_Touch; }
	}

	// A tap: press (down), lift over the item (up, click), then release; ignored while the item is
	// hidden or the UI manager has input turned off.
	public void SimulateClick()
	{
		if (!gameObject.activeInHierarchy)
		{
			return;
		}
		if (tk2dUIManager.Instance != null && !tk2dUIManager.Instance.InputEnabled)
		{
			return;
		}
		m_Touch = new tk2dUITouch();
		if (OnDown != null)
		{
			OnDown();
		}
		if (OnDownUIItem != null)
		{
			OnDownUIItem(this);
		}
		if (OnUp != null)
		{
			OnUp();
		}
		if (OnClick != null)
		{
			OnClick();
		}
		if (OnClickUIItem != null)
		{
			OnClickUIItem(this);
		}
		if (OnRelease != null)
		{
			OnRelease();
		}
	}
}
