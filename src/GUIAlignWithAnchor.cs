/*
 * Keeps this object at a fixed offset from an anchor point on the owner's renderer bounds, where
 * ownerAnchor is a fraction of the bounds' width and height measured from their minimum corner.
 */
using UnityEngine;

public class GUIAlignWithAnchor : MonoBehaviour
{
	public GameObject owner;

	public Vector2 ownerAnchor = new Vector2(0.5f, 0.5f);

	public Vector3 localPosition;

	private Transform m_Transform;

	private Renderer m_Renderer;

	private void Start()
	{
		m_Transform = base.transform;
		localPosition = base.transform.localPosition;
		m_Renderer = owner.GetComponent<Renderer>();
		// localPosition becomes an offset, the anchor point minus the starting position: anchor x
		// 5 and start x 2 store 3, so Update first writes x 2 and then follows the bounds. Without
		// a renderer, Update moves nothing.
		if (m_Renderer != null)
		{
			Bounds bounds = m_Renderer.bounds;
			localPosition = new Vector3(bounds.min.x + bounds.size.x * ownerAnchor.x - localPosition.x, bounds.min.y + bounds.size.y * ownerAnchor.y - localPosition.y, localPosition.z);
		}
	}

	private void Update()
	{
		if (m_Renderer != null)
		{
			Bounds bounds = m_Renderer.bounds;
			m_Transform.localPosition = new Vector3(bounds.min.x + bounds.size.x * ownerAnchor.x - localPosition.x, bounds.min.y + bounds.size.y * ownerAnchor.y - localPosition.y, localPosition.z);
		}
	}
}
