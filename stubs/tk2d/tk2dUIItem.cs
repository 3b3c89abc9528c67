// Stand-in for the 2D Toolkit UI plugin's tk2dUIItem and tk2dUITouch (the real plugin is not available here).
using System;
using UnityEngine;

public struct tk2dUITouch
{
	public int fingerId;
}

public class tk2dUIItem : MonoBehaviour
{
	public event Action OnClick;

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
		if (SimulateDown())
		{
			SimulateUp();
		}
	}

	// A press held on the item (a drag starts so): down only; false when ignored, as a tap is.
	public bool SimulateDown()
	{
		if (!gameObject.activeInHierarchy)
		{
			return false;
		}
		if (tk2dUIManager.Instance != null && !tk2dUIManager.Instance.InputEnabled)
		{
			return false;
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
		return true;
	}

	// Lifting the held press over the item: up, click, then release.
	public void SimulateUp()
	{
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
