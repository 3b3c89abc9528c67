/*
 * Each frame, in play and edit mode, converts the owner's world position into this object's parent
 * space, then adjusts it by the owner's bounds, ownerAnchor and the localPosition offset, so the
 * object follows the owner across different hierarchies.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GUIAlignWithAnchor3 : MonoBehaviour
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
		// Without a renderer the bounds stay zero, so the object tracks the owner position minus
		// localPosition; an owner and a parent are still needed every frame.
		Bounds bounds = default(Bounds);
		if (m_Renderer != null)
		{
			bounds = m_Renderer.bounds;
		}
		Vector3 ownerPosition = base.transform.parent.InverseTransformPoint(owner.transform.position);
		m_Transform.localPosition = new Vector3(ownerPosition.x - bounds.extents.x + bounds.size.x * ownerAnchor.x - localPosition.x, ownerPosition.y - bounds.extents.y + bounds.size.y * ownerAnchor.y - localPosition.y, localPosition.z);
	}
}
