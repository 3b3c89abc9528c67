// Stand-in for the Unity player loop: the scene, message order, coroutines and the host's hooks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	// The host's entries (the example and the tests call these; the game's code never does).
	public static class Host
	{
		// Runs one frame: Start, FixedUpdate, Update, coroutine steps, LateUpdate, then the
		// end-of-frame destroys and scene load.
		public static void Frame(float deltaTime)
		{
			Engine.frame++;
			Time.deltaTime = deltaTime;
			Engine.time += deltaTime;
			Engine.RunStarts();
			// FixedUpdate runs exactly once per frame here, with Time.deltaTime still the frame's
			// delta, unlike Unity, which runs it zero or more times per frame on a fixed timestep
			// and reports Time.fixedDeltaTime inside it.
			Engine.Broadcast("FixedUpdate");
			Engine.RunStarts();
			Engine.Broadcast("Update");
			Engine.StepCoroutines();
			Engine.Broadcast("LateUpdate");
			Input.EndFrame();
			Engine.ProcessDestroys();
			SceneManager.EndOfFrame();
			Engine.ProcessDestroys();
		}

		// Stands in for loading a prefab whose art is missing: a GameObject carrying T whose
		// serialized reference fields hold blank child objects of their type. The setup, if any, runs
		// before the tree is activated, as a loaded prefab has its values before Awake.
		public static T Prefab<T>(string name = null, bool asset = false, Action<T> setup = null) where T : Component
		{
			GameObject go = new GameObject(name ?? typeof(T).Name);
			go.activeSelfRaw = false;
			T main = (T)go.AddComponentSilently(typeof(T));
			foreach (Component c in new List<Component>(go.components))
			{
				Fill(c, new List<Type> { c.GetType() });
			}
			if (setup != null) setup(main);
			go.activeSelfRaw = true;
			Engine.MarkTree(go, asset);
			if (!asset) Engine.Activate(go);
			return main;
		}

		private static void Fill(Component owner, List<Type> path)
		{
			for (Type t = owner.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!Cloner.IsSerialized(f, false)) continue;
					Type ft = f.FieldType;
					if (ft.IsArray && f.GetValue(owner) == null)
					{
						f.SetValue(owner, Array.CreateInstance(ft.GetElementType(), 0));
						continue;
					}
					if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && f.GetValue(owner) == null)
					{
						f.SetValue(owner, Activator.CreateInstance(ft));
						continue;
					}
					if (f.GetValue(owner) != null) continue;
					bool isGo = ft == typeof(GameObject);
					if (!isGo && (!typeof(Component).IsAssignableFrom(ft) || ft.IsAbstract || path.Contains(ft) || ft == typeof(Component) || ft == typeof(Behaviour) || ft == typeof(MonoBehaviour))) continue;
					GameObject child = new GameObject(f.Name);
					child.activeSelfRaw = true;
					child.transform.SetParentLocal(owner.transform);
					if (isGo)
					{
						f.SetValue(owner, child);
					}
					else if (ft == typeof(Transform))
					{
						f.SetValue(owner, child.transform);
					}
					else
					{
						f.SetValue(owner, child.AddComponentSilently(ft));
						foreach (Component c in new List<Component>(child.components))
						{
							List<Type> sub = new List<Type>(path);
							sub.Add(c.GetType());
							Fill(c, sub);
						}
					}
				}
			}
		}

		// Empties the scene and the engine's state between runs.
		public static void Reset()
		{
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (!go.destroyed && go.transform.parent == null) Engine.DestroyNow(go);
			}
			Engine.allObjects.Clear();
			Engine.behaviours.Clear();
			Engine.pendingStarts.Clear();
			Engine.coroutines.Clear();
			Engine.destroyQueue.Clear();
			Engine.frame = 0;
			Engine.time = 0;
			Time.deltaTime = 0f;
			Debug.messages.Clear();
			Input.mousePosition = Vector3.zero;
			Input.keys.Clear();
			Input.EndFrame();
			Application.streamedScenes.Clear();
			RenderSettings.ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
			RenderSettings.skybox = null;
			PlayerPrefs.Reload();
			SceneManager.ResetState();
			if (Engine.onReset != null) Engine.onReset();
		}
	}

	internal static class Engine
	{
		internal static readonly List<GameObject> allObjects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<MonoBehaviour> pendingStarts = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static int frame;
		internal static double time;
		// Stand-ins outside the engine clear their statics here.
		internal static Action onReset;

		private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal static List<GameObject> SceneObjects()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in allObjects)
			{
				if (!go.destroyed && !go.isAsset) list.Add(go);
			}
			return list;
		}

		internal static bool PathMatches(GameObject go, string path)
		{
			string[] parts = path.TrimStart('/').Split('/');
			Transform t = go.transform;
			for (int i = parts.Length - 1; i >= 0; i--)
			{
				if (t == null || t.name != parts[i]) return false;
				t = t.parent;
			}
			return !path.StartsWith("/") || t == null;
		}

		internal static void MarkTree(GameObject go, bool asset)
		{
			go.isAsset = asset;
			foreach (Transform c in go.transform.children) MarkTree(c.gameObject, asset);
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			MethodInfo m;
			if (methods.TryGetValue((type, name), out m)) return m;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (mi.Name == name && mi.GetParameters().Length <= 1)
					{
						m = mi;
						break;
					}
				}
				if (m != null) break;
			}
			methods[(type, name)] = m;
			return m;
		}

		internal static object Send(MonoBehaviour b, string message)
		{
			MethodInfo m = FindMethod(b.GetType(), message);
			if (m == null || m.GetParameters().Length != 0) return null;
			try
			{
				return m.Invoke(b, null);
			}
			catch (TargetInvocationException e)
			{
				LogException(e.InnerException ?? e);
				return null;
			}
		}

		internal static void LogException(Exception e)
		{
			Debug.messages.Add("Exception: " + e);
			Console.Error.WriteLine("Exception: " + e);
		}

		// Awake and OnEnable for a behaviour on an active object; Start waits for the next frame.
		internal static void Wake(MonoBehaviour b)
		{
			if (!b.awoken)
			{
				b.awoken = true;
				behaviours.Add(b);
				Send(b, "Awake");
			}
			if (b.enabledRaw && !b.destroyed && b.gameObject.activeInHierarchy)
			{
				Send(b, "OnEnable");
			}
			if (!b.started && !pendingStarts.Contains(b)) pendingStarts.Add(b);
		}

		internal static void Activate(GameObject go)
		{
			if (!go.activeInHierarchy) return;
			foreach (Component c in new List<Component>(go.components))
			{
				if (c is MonoBehaviour && !c.destroyed && go.activeInHierarchy) Wake((MonoBehaviour)c);
			}
			foreach (Transform child in new List<Transform>(go.transform.children))
			{
				if (child.gameObject.activeSelf) Activate(child.gameObject);
			}
		}

		internal static void Deactivate(GameObject go)
		{
			foreach (Component c in new List<Component>(go.components))
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null && b.awoken && !b.destroyed)
				{
					StopCoroutines(b);
					if (b.enabledRaw) Send(b, "OnDisable");
				}
			}
			foreach (Transform child in new List<Transform>(go.transform.children))
			{
				if (child.gameObject.activeSelf) Deactivate(child.gameObject);
			}
		}

		internal static void StopCoroutines(MonoBehaviour b)
		{
			foreach (Coroutine c in coroutines)
			{
				if (c.owner == b) c.finished = true;
			}
		}

		internal static void RunStarts()
		{
			while (true)
			{
				List<MonoBehaviour> ready = new List<MonoBehaviour>();
				foreach (MonoBehaviour b in pendingStarts)
				{
					if (!b.destroyed && b.isActiveAndEnabled) ready.Add(b);
				}
				if (ready.Count == 0) return;
				foreach (MonoBehaviour b in ready)
				{
					pendingStarts.Remove(b);
					if (b.started || b.destroyed || !b.isActiveAndEnabled) continue;
					b.started = true;
					IEnumerator routine = Send(b, "Start") as IEnumerator;
					if (routine != null) StartCoroutine(b, routine, null);
				}
			}
		}

		internal static void Broadcast(string message)
		{
			foreach (MonoBehaviour b in new List<MonoBehaviour>(behaviours))
			{
				if (b.started && !b.destroyed && b.isActiveAndEnabled) Send(b, message);
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			Coroutine c = new Coroutine();
			c.owner = owner;
			c.methodName = name;
			if (routine == null || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				c.finished = true;
				return c;
			}
			c.stack.Push(routine);
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StepCoroutines()
		{
			foreach (Coroutine c in new List<Coroutine>(coroutines))
			{
				if (c.finished || c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) continue;
				if (Ready(c)) Advance(c);
			}
			coroutines.RemoveAll(delegate(Coroutine c) { return c.finished || c.owner.destroyed; });
		}

		private static bool Ready(Coroutine c)
		{
			object w = c.waitFor;
			if (w is WaitForSeconds) return time + 1e-5 >= c.resumeAt;
			if (w is Coroutine) return ((Coroutine)w).finished;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			// Any other yielded value, WaitForEndOfFrame and WaitForFixedUpdate included, resumes
			// on the first later frame, after that frame's Update. In Unity, WaitForEndOfFrame
			// resumes at the end of the same frame and WaitForFixedUpdate resumes after the next
			// FixedUpdate.
			return frame > c.yieldFrame;
		}

		private static void Advance(Coroutine c)
		{
			while (!c.finished)
			{
				IEnumerator top = c.stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					LogException(e);
					c.finished = true;
					return;
				}
				if (!more)
				{
					c.stack.Pop();
					if (c.stack.Count == 0) c.finished = true;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator)
				{
					c.stack.Push((IEnumerator)y);
					continue;
				}
				c.waitFor = y;
				c.yieldFrame = frame;
				if (y is WaitForSeconds) c.resumeAt = time + ((WaitForSeconds)y).seconds;
				return;
			}
		}

		internal static void ProcessDestroys()
		{
			while (destroyQueue.Count > 0)
			{
				List<Object> queue = new List<Object>(destroyQueue);
				destroyQueue.Clear();
				foreach (Object o in queue)
				{
					if (!o.destroyed) DestroyNow(o);
				}
			}
		}

		internal static void DestroyNow(Object o)
		{
			GameObject go = o as GameObject;
			if (go != null)
			{
				if (go.activeInHierarchy) Deactivate(go);
				SendDestroy(go);
				MarkDestroyed(go);
				if (go.transform.parent != null) go.transform.SetParentLocal(null);
				return;
			}
			Component c = o as Component;
			// Destroying a Transform here destroys its whole GameObject, unlike Unity, which
			// refuses to destroy a Transform component and logs an error instead.
			if (c is Transform)
			{
				DestroyNow(c.gameObject);
				return;
			}
			if (c != null)
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null && b.awoken)
				{
					StopCoroutines(b);
					if (b.isActiveAndEnabled) Send(b, "OnDisable");
					Send(b, "OnDestroy");
					behaviours.Remove(b);
				}
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				return;
			}
			o.destroyed = true;
		}

		// A destroyed tree gets OnDestroy throughout before MarkDestroyed marks any of it: as in the
		// engine, every object of the tree still exists while the tree's OnDestroy messages run.
		private static void SendDestroy(GameObject go)
		{
			foreach (Transform child in new List<Transform>(go.transform.children)) SendDestroy(child.gameObject);
			foreach (Component c in new List<Component>(go.components))
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null && b.awoken && !b.destroyed && behaviours.Remove(b)) Send(b, "OnDestroy");
			}
		}

		private static void MarkDestroyed(GameObject go)
		{
			foreach (Transform child in new List<Transform>(go.transform.children)) MarkDestroyed(child.gameObject);
			foreach (Component c in go.components) c.destroyed = true;
			go.destroyed = true;
			allObjects.Remove(go);
			pendingStarts.RemoveAll(delegate(MonoBehaviour b) { return b.gameObject == go; });
		}
	}
}
