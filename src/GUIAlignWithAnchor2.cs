/*
 * In play and edit mode, places this object relative to the owner's local position: the bounds'
 * extents are subtracted and ownerAnchor times their size is added, so anchor 0.5 lands on the
 * owner's position, and localPosition is then subtracted as an offset. Nothing moves without an
 * owner renderer.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GUIAlignWithAnchor2 : MonoBehaviour
{
	public GameObject owner;

	public Vector2 ownerAnchor = new Vector2(0.5f, 0.5f);

	public Vector3 localPosition;

	private Transform m_Transform;

	private Renderer m_Renderer;

	private void Start()
	{
		m_Transform = base.transform;
		m_Renderer = ((owner != null) ? owner.GetComponent<Renderer>() : null);
	}

	private void Update()
	{
		if (m_Renderer != null)
		{
			Bounds bounds = m_Renderer.bounds;
			m_Transform.localPosition = new Vector3(owner.transform.localPosition.x - bounds.extents.x + bounds.size.x * ownerAnchor.x - localPosition.x, owner.transform.localPosition.y - bounds.extents.y + bounds.size.y * ownerAnchor.y - localPosition.y, localPosition.z);
		}
	}
}
