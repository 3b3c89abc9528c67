/*
 * After each frame's updates, places this object at the parent sprite's half-width plus m_Offset.x
 * on x, and at its starting y plus m_Offset.y. Z stays at its starting value. A half-width of 20
 * with the default offset gives x 18.
 */
using UnityEngine;

public class GUIAlignToParent : MonoBehaviour
{
	[SerializeField]
	private tk2dBaseSprite m_Parent;

	private Transform m_Transform;

	private Renderer m_Renderer;

	[SerializeField]
	private Vector2 m_Offset = new Vector2(-2f, -2f);

	private Vector3 m_StartPosition;

	private void Start()
	{
		m_Transform = base.transform;
		m_Renderer = m_Parent.GetComponent<Renderer>();
		m_StartPosition = m_Transform.localPosition;
	}

	private void LateUpdate()
	{
		if (m_Renderer != null)
		{
			m_Transform.localPosition = new Vector3(Mathf.Abs(m_Renderer.bounds.center.x - m_Renderer.bounds.max.x) + m_Offset.x, m_StartPosition.y + m_Offset.y, m_StartPosition.z);
		}
	}
}
