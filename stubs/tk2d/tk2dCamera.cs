// Stand-in for the 2D Toolkit plugin's tk2dCamera and tk2dCameraAnchor (the real plugin is not available here).
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
	public static tk2dCamera Instance;

	private Vector2 m_TargetResolution = new Vector2(960f, 640f);

	// The screen size in units (one unit per pixel).
	public Vector2 TargetResolution
	{
		get { return m_TargetResolution; }
		set { m_TargetResolution = value; }
	}

	// The visible area, centred on the camera.
	public Rect ScreenExtents
	{
		get { return new Rect(-m_TargetResolution.x / 2f, -m_TargetResolution.y / 2f, m_TargetResolution.x, m_TargetResolution.y); }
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

public class tk2dCameraAnchor : MonoBehaviour
{
	private Camera m_AnchorCamera;

	// The camera whose screen this object is anchored to.
	public Camera AnchorCamera
	{
		get { return m_AnchorCamera; }
		set { m_AnchorCamera = value; }
	}
}
