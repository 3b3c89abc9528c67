// Stand-in for the 2D Toolkit UI plugin's tk2dUIScrollableArea (the real plugin is not available here).
using UnityEngine;

public class tk2dUIScrollableArea : MonoBehaviour
{
	public enum Axes
	{
		XAxis,
		YAxis
	}

	public GameObject contentContainer;

	public Axes scrollAxes = Axes.YAxis;

	private float m_ContentLength;

	private float m_VisibleAreaLength = 1f;

	private float m_Percent;

	public float ContentLength
	{
		get { return m_ContentLength; }
		set { ChangeLengths(value, m_VisibleAreaLength); }
	}

	public float VisibleAreaLength
	{
		get { return m_VisibleAreaLength; }
		set { ChangeLengths(m_ContentLength, value); }
	}

	// Scroll position, 0 (start) to 1 (end).
	public float Value
	{
		get { return m_Percent; }
		set { SetScrollPercentWithoutEvent(value); }
	}

	public void SetScrollPercentWithoutEvent(float percent)
	{
		m_Percent = percent < 0f ? 0f : (percent > 1f ? 1f : percent);
		UpdateContentPosition();
	}

	// The content stays where it is; the scroll value is worked out again for the new lengths.
	private void ChangeLengths(float contentLength, float visibleAreaLength)
	{
		float offset = HiddenLength() * m_Percent;
		m_ContentLength = contentLength;
		m_VisibleAreaLength = visibleAreaLength;
		float hidden = HiddenLength();
		m_Percent = hidden > 0f ? (offset < hidden ? offset / hidden : 1f) : 0f;
	}

	private float HiddenLength()
	{
		float hidden = m_ContentLength - m_VisibleAreaLength;
		return hidden > 0f ? hidden : 0f;
	}

	// Span along the scroll axis, in the container's space, of the origin, each child's local
	// position and every renderer's bounds under the children.
	public float MeasureContentLength()
	{
		if (contentContainer == null)
		{
			return 0f;
		}
		Transform container = contentContainer.transform;
		float min = 0f;
		float max = 0f;
		foreach (Transform child in container)
		{
			Include(child.localPosition, ref min, ref max);
			foreach (Renderer childRenderer in child.GetComponentsInChildren<Renderer>())
			{
				Include(container.InverseTransformPoint(childRenderer.bounds.min), ref min, ref max);
				Include(container.InverseTransformPoint(childRenderer.bounds.max), ref min, ref max);
			}
		}
		return max - min;
	}

	private void Include(Vector3 point, ref float min, ref float max)
	{
		float v = scrollAxes == Axes.XAxis ? point.x : point.y;
		if (v < min)
		{
			min = v;
		}
		if (v > max)
		{
			max = v;
		}
	}

	// Content runs right along X and down along Y; scrolling moves it back by the hidden part.
	private void UpdateContentPosition()
	{
		if (contentContainer == null)
		{
			return;
		}
		float offset = HiddenLength() * m_Percent;
		Transform container = contentContainer.transform;
		Vector3 position = container.localPosition;
		if (scrollAxes == Axes.XAxis)
		{
			container.localPosition = new Vector3(-offset, position.y, position.z);
		}
		else
		{
			container.localPosition = new Vector3(position.x, offset, position.z);
		}
	}
}
