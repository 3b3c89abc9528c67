// Stand-in for UnityEngine.GameObject: components, tags, layers and active state in the scene.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfRaw = true;
		internal bool isAsset;
		internal bool keepOnLoad;
		private Transform m_Transform;
		private string m_Tag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			m_Transform = new Transform();
			m_Transform.gameObjectRaw = this;
			components.Add(m_Transform);
			Engine.allObjects.Add(this);
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }

		public string tag
		{
			get { return m_Tag; }
			// Any string is stored here, in this stub, while Unity throws a UnityException when
			// the tag is not defined in the project's tag list.
			set { m_Tag = value; }
		}

		public int layer { get; set; }

		public bool activeSelf { get { return activeSelfRaw; } }

		public bool activeInHierarchy
		{
			get
			{
				if (destroyed || isAsset || !activeSelfRaw) return false;
				Transform p = m_Transform.parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		[Obsolete("GameObject.active is obsolete. Use GameObject.SetActive(), GameObject.activeSelf or GameObject.activeInHierarchy.")]
		public bool active { get { return activeInHierarchy; } }

		public void SetActive(bool value)
		{
			if (activeSelfRaw == value) return;
			bool was = activeInHierarchy;
			activeSelfRaw = value;
			bool now = activeInHierarchy;
			if (was != now)
			{
				if (now) Engine.Activate(this);
				else Engine.Deactivate(this);
			}
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			Component c = AddComponentSilently(type);
			if (activeInHierarchy && c is MonoBehaviour)
			{
				Engine.Wake((MonoBehaviour)c);
			}
			return c;
		}

		internal Component AddComponentSilently(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type t in new Type[] { req.m_Type0, req.m_Type1 })
				{
					if (t != null && GetComponent(t) == null) AddComponent(t);
				}
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObjectRaw = this;
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			}
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in components)
			{
				if (!c.destroyed && c.GetType().Name == type) return c;
			}
			return null;
		}

		public T GetComponentInChildren<T>()
		{
			List<T> list = new List<T>();
			Collect(this, list, true);
			return list.Count > 0 ? list[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			List<T> list = new List<T>();
			Collect(this, list, false);
			return list.ToArray();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			Collect(this, list, false, includeInactive);
			return list.ToArray();
		}

		private static bool Collect<T>(GameObject go, List<T> list, bool first, bool includeInactive = false)
		{
			if (!includeInactive && !go.activeInHierarchy && !(go.isAsset && go.activeSelfRaw)) return false;
			foreach (Component c in go.components)
			{
				if (!c.destroyed && c is T)
				{
					list.Add((T)(object)c);
					if (first) return true;
				}
			}
			foreach (Transform child in go.transform.children)
			{
				if (Collect(child.gameObject, list, first, includeInactive) && first) return true;
			}
			return false;
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (go.activeInHierarchy && Engine.PathMatches(go, name)) return go;
			}
			return null;
		}

		/// <summary>
		/// A tag that is not defined just matches nothing and gives null in this stub, unlike
		/// Unity, which throws a UnityException for it.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (go.activeInHierarchy && go.tag == tag) return go;
			}
			return null;
		}
	}
}
