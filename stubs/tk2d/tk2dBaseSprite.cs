// Stand-in for the 2D Toolkit plugin's tk2dBaseSprite (the real plugin is not available here).
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class tk2dBaseSprite : MonoBehaviour
{
	public enum Anchor
	{
		LowerLeft,
		LowerCenter,
		LowerRight,
		MiddleLeft,
		MiddleCenter,
		MiddleRight,
		UpperLeft,
		UpperCenter,
		UpperRight
	}

	// The blank sprite collection: every name asked for is added with the next id; id 0 is blank.
	private static List<string> s_Names = new List<string>() { string.Empty };

	private static Dictionary<string, int> s_Ids = new Dictionary<string, int>() { { string.Empty, 0 } };

	static tk2dBaseSprite()
	{
		Engine.onReset += delegate
		{
			s_Names.RemoveRange(1, s_Names.Count - 1);
			s_Ids.Clear();
			s_Ids.Add(string.Empty, 0);
		};
	}

	[SerializeField]
	private int m_SpriteId;

	private Color m_Color = new Color(1f, 1f, 1f, 1f);

	private Vector3 m_Scale = new Vector3(1f, 1f, 1f);

	// Size in units of the sprite at scale 1.
	private Vector2 m_Size = new Vector2(100f, 100f);

	public int spriteId
	{
		get { return m_SpriteId; }
		set { m_SpriteId = value; }
	}

	// The name of the current sprite in the collection (host only).
	public string CurrentSpriteName
	{
		get { return m_SpriteId >= 0 && m_SpriteId < s_Names.Count ? s_Names[m_SpriteId] : null; }
	}

	public Color color
	{
		get { return m_Color; }
		set { m_Color = value; }
	}

	public Vector3 scale
	{
		get { return m_Scale; }
		set
		{
			m_Scale = value;
			UpdateMesh();
		}
	}

	public int GetSpriteIdByName(string name)
	{
		if (name == null)
		{
			name = string.Empty;
		}
		int id;
		if (!s_Ids.TryGetValue(name, out id))
		{
			id = s_Names.Count;
			s_Names.Add(name);
			s_Ids.Add(name, id);
		}
		return id;
	}

	public void SetSprite(int newSpriteId)
	{
		spriteId = newSpriteId;
	}

	public void SetSprite(string spriteName)
	{
		spriteId = GetSpriteIdByName(spriteName);
	}

	// Width and height of the mesh before scale.
	protected virtual Vector2 MeshSize
	{
		get { return m_Size; }
	}

	internal void SetSize(Vector2 size)
	{
		m_Size = size;
		UpdateMesh();
	}

	protected virtual void Awake()
	{
		UpdateMesh();
	}

	// The renderer draws the sprite's size times its scale.
	protected void UpdateMesh()
	{
		MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
		if (meshRenderer != null)
		{
			Vector2 size = MeshSize;
			meshRenderer.meshSize = new Vector3(size.x * m_Scale.x, size.y * m_Scale.y, 0f);
		}
	}
}
