// Stand-in for UnityEngine's rendering, audio and animation components (they keep state; nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		private Material m_Shared;
		private Material m_Instance;
		public bool enabled = true;
		// Local size of the drawn mesh (set by whatever draws it, e.g. a sprite); bounds follow it.
		public Vector3 meshSize = Vector3.zero;

		// As in Unity, reading material gives this renderer its own copy of the shared one.
		public Material material
		{
			get
			{
				if (m_Instance == null && m_Shared != null)
				{
					m_Instance = new Material(m_Shared);
					m_Shared = m_Instance;
				}
				return m_Instance;
			}
			set { m_Instance = value; m_Shared = value; }
		}

		public Material sharedMaterial
		{
			get { return m_Shared; }
			set { m_Shared = value; m_Instance = null; }
		}

		public Bounds bounds
		{
			get
			{
				// The box here is centred on the transform's position and ignores rotation,
				// whereas Unity's world bounds enclose the rotated mesh.
				Vector3 s = Vector3.Scale(meshSize, transform.lossyScale);
				return new Bounds(transform.position, new Vector3(System.Math.Abs(s.x), System.Math.Abs(s.y), System.Math.Abs(s.z)));
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer { }

	public class Material : Object
	{
		private readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
		private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();

		public int renderQueue;

		public Material() { name = "Material"; }

		public Material(Material source)
		{
			name = source.name;
			renderQueue = source.renderQueue;
			foreach (KeyValuePair<string, Texture> t in source.m_Textures) m_Textures[t.Key] = t.Value;
			foreach (KeyValuePair<string, float> f in source.m_Floats) m_Floats[f.Key] = f.Value;
		}

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public void SetTexture(string name, Texture value) { m_Textures[name] = value; }

		public Texture GetTexture(string name)
		{
			Texture t;
			return m_Textures.TryGetValue(name, out t) ? t : null;
		}

		public void SetFloat(string name, float value) { m_Floats[name] = value; }

		public float GetFloat(string name)
		{
			float f;
			return m_Floats.TryGetValue(name, out f) ? f : 0f;
		}
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class AudioClip : Object { }

	public class RuntimeAnimatorController : Object { }

	public class Animator : Behaviour
	{
		private readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
		// What the game asked of the animator, in order (triggers and played states), for the host.
		public readonly List<string> triggers = new List<string>();
		public string playing;

		public bool applyRootMotion { get; set; }
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public float speed { get; set; } = 1f;

		public bool GetBool(string name)
		{
			bool b;
			return m_Bools.TryGetValue(name, out b) && b;
		}

		public void SetBool(string name, bool value) { m_Bools[name] = value; }
		public void SetTrigger(string name) { triggers.Add(name); }
		public void Play(string stateName) { playing = stateName; }
	}

	public class Animation : Behaviour
	{
		public string playing;

		public bool Play(string animation)
		{
			playing = animation;
			// This stub always returns true, while Unity returns false when the object has no clip
			// of that name.
			return true;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public enum DepthTextureMode
	{
		None = 0,
		Depth = 1
	}

	public class Camera : Behaviour
	{
		public DepthTextureMode depthTextureMode { get; set; }
	}

	// The camera's lens-flare layer; the game only toggles it.
	public class FlareLayer : Behaviour { }

	public static class RenderSettings
	{
		public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
		public static Material skybox { get; set; }
	}
}
