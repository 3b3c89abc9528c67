// Stand-in for UnityEngine.Object: naming, null-after-Destroy, Instantiate, Destroy and lookups.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		private string m_Name = "";
		internal bool destroyed;

		public virtual string name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		/// <summary>
		/// This gives the short type name, as in "Player (GameObject)", while Unity prints the full
		/// type name, as in "Player (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		// A field-by-field copy, for an Object that is not part of a GameObject (a material, a texture).
		internal Object CopyPlain()
		{
			Object copy = (Object)MemberwiseClone();
			copy.destroyed = false;
			return copy;
		}

		private static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b))
			{
				return IsNull(a) && IsNull(b);
			}
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object other) { return other is Object ? this == (Object)other : (other == null && IsNull(this)); }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static Object Instantiate(Object original) { return Cloner.Clone(original, null); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Instantiate(original, position, rotation, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
		{
			return Cloner.Clone(original, delegate(Transform t)
			{
				t.parent = parent;
				t.position = position;
				t.rotation = rotation;
			});
		}

		public static void Destroy(Object obj)
		{
			if (!IsNull(obj))
			{
				Engine.destroyQueue.Add(obj);
			}
		}
		/// <summary>
		/// allowDestroyingAssets is ignored, so asset objects are destroyed as well, unlike Unity,
		/// which refuses to destroy an asset unless it is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { if (!IsNull(obj)) Engine.DestroyNow(obj); }
		public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
			if (go != null)
			{
				go.transform.root.gameObject.keepOnLoad = true;
			}
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components)
				{
					if (type.IsInstanceOfType(c) && !c.destroyed) return c;
				}
			}
			return null;
		}
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
	}

	// Instantiate: copies a GameObject tree with its components and points references inside the
	// tree at their copies (serialized fields only, as Unity does).
	internal static class Cloner
	{
		public static Object Clone(Object original, Action<Transform> place)
		{
			if ((object)original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcRoot = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (srcRoot == null)
			{
				Object copy = original.CopyPlain();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject root = CreateTree(srcRoot, map);
			foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map))
			{
				if (pair.Key is Component && !(pair.Key is Transform))
				{
					CopyFields(pair.Key, pair.Value, map, typeof(Component));
				}
			}
			root.name = srcRoot.name + "(Clone)";
			if (place != null) place(root.transform);
			Engine.MarkTree(root, false);
			if (root.activeInHierarchy) Engine.Activate(root);
			return map[original];
		}

		private static GameObject CreateTree(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.name);
			go.tag = src.tag;
			go.layer = src.layer;
			go.activeSelfRaw = src.activeSelf;
			map[src] = go;
			Transform st = src.transform;
			go.transform.localPosition = st.localPosition;
			go.transform.localRotation = st.localRotation;
			go.transform.localScale = st.localScale;
			map[st] = go.transform;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component nc = go.AddComponentSilently(c.GetType());
				if (c is Behaviour) ((Behaviour)nc).enabledRaw = ((Behaviour)c).enabledRaw;
				map[c] = nc;
			}
			foreach (Transform child in new List<Transform>(st.children))
			{
				GameObject nc = CreateTree(child.gameObject, map);
				nc.transform.SetParentLocal(go.transform);
			}
			return go;
		}

		internal static bool IsSerialized(FieldInfo f, bool all)
		{
			if (f.IsStatic || f.IsLiteral || f.IsInitOnly || f.IsNotSerialized) return false;
			if (typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
			return all || f.IsPublic || f.IsDefined(typeof(SerializeField), false);
		}

		private static void CopyFields(object src, object dst, Dictionary<Object, Object> map, Type stopAt)
		{
			// The stand-ins' own state counts as serialized, as the real plugins' private fields are.
			bool all = src.GetType().Assembly == typeof(Object).Assembly;
			for (Type t = src.GetType(); t != null && t != stopAt && t != typeof(object); t = t.BaseType)
			{
				if (t == typeof(MonoBehaviour) || t == typeof(Behaviour)) break;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!IsSerialized(f, all)) continue;
					object v = f.GetValue(src);
					if (v is IDictionary) continue;
					f.SetValue(dst, CopyValue(v, map));
				}
			}
		}

		private static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			if (v == null) return null;
			if (v is Object)
			{
				Object mapped;
				return map.TryGetValue((Object)v, out mapped) ? mapped : v;
			}
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || t.IsValueType || v is string) return v;
			if (v is Array)
			{
				Array a = (Array)v;
				Array na = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
				return na;
			}
			if (v is IList)
			{
				IList nl = (IList)Activator.CreateInstance(t);
				foreach (object o in (IList)v) nl.Add(CopyValue(o, map));
				return nl;
			}
			if (t.IsSerializable && !(v is Delegate))
			{
				object copy = Activator.CreateInstance(t, true);
				CopyFields(v, copy, map, typeof(object));
				return copy;
			}
			return v;
		}
	}
}
