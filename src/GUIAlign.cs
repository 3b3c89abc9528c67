/*
 * Each frame places this object at an x equal to the full width of the parent sprite's renderer
 * bounds, since the distance from center to max is half the width: a half-width of 20 gives x 40,
 * and y and z are kept.
 */
using UnityEngine;

public class GUIAlign : MonoBehaviour
{
	[SerializeField]
	private tk2dBaseSprite m_Parent;

	private Transform m_Transform;

	private Renderer m_Renderer;

	private void Start()
	{
		m_Transform = base.transform;
		m_Renderer = m_Parent.GetComponent<Renderer>();
	}

	private void Update()
	{
		if (m_Renderer != null)
		{
			m_Transform.localPosition = new Vector3(Mathf.Abs(m_Renderer.bounds.center.x - m_Renderer.bounds.max.x) * 2f, m_Transform.localPosition.y, m_Transform.localPosition.z);
		}
	}
}
