// Stand-in for the 2D Toolkit plugin's tk2dSlicedSprite (the real plugin is not available here).
using UnityEngine;

public class tk2dSlicedSprite : tk2dBaseSprite
{
	[SerializeField]
	private Vector2 m_Dimensions = new Vector2(100f, 100f);

	// Size of the sliced sprite in units, before scale.
	public Vector2 dimensions
	{
		get { return m_Dimensions; }
		set
		{
			m_Dimensions = value;
			UpdateMesh();
		}
	}

	protected override Vector2 MeshSize
	{
		get { return m_Dimensions; }
	}
}
