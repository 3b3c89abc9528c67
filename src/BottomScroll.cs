using UnityEngine;

/// <summary>
/// The scrolling strip of weapon-service entries (its children); can centre an entry and be locked
/// while a purchase is pending.
/// </summary>
public class BottomScroll : MonoBehaviour
{
	public tk2dUIScrollableArea scroll;

	bool locked;

	void Awake()
	{
		// The strip is usually the scroll area's content container, so the area is on a parent.
		for (Transform t = transform; scroll == null && t != null; t = t.parent)
		{
			scroll = t.GetComponent<tk2dUIScrollableArea>();
		}
	}

	/// <summary>
	/// Scrolls so that the element sits in the middle of the visible area (clamped at the ends).
	/// </summary>
	public void GoToElement(Transform element)
	{
		if (locked || scroll == null || scroll.contentContainer == null || element == null)
		{
			return;
		}
		float length = scroll.ContentLength > 0f ? scroll.ContentLength : scroll.MeasureContentLength();
		float hidden = length - scroll.VisibleAreaLength;
		if (hidden <= 0f)
		{
			scroll.Value = 0f;
			return;
		}
		// Content runs right along X and down along Y from the container's origin.
		Vector3 local = scroll.contentContainer.transform.InverseTransformPoint(element.position);
		float distance = scroll.scrollAxes == tk2dUIScrollableArea.Axes.XAxis ? local.x : -local.y;
		scroll.Value = Mathf.Clamp01((distance - scroll.VisibleAreaLength / 2f) / hidden);
	}

	public void LockScroll()
	{
		locked = true;
		if (scroll != null)
		{
			scroll.enabled = false;
		}
	}

	public void UnLockScroll()
	{
		locked = false;
		if (scroll != null)
		{
			scroll.enabled = true;
		}
	}
}
