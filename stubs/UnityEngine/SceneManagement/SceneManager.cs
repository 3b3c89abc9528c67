// Stand-in for UnityEngine.SceneManagement.SceneManager: records the scene asked for and loaded (scenes are not written).
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		private static AsyncOperation s_Operation;

		// What the game asked to load, and what is loaded now.
		public static string loadingScene { get; private set; }
		public static string loadedScene { get; private set; }

		public static void LoadScene(string sceneName)
		{
			loadingScene = sceneName;
			s_Operation = new AsyncOperation();
			s_Operation.progress = 0.9f;
		}

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			loadingScene = sceneName;
			s_Operation = new AsyncOperation();
			return s_Operation;
		}

		internal static void ResetState()
		{
			s_Operation = null;
			loadingScene = null;
			loadedScene = null;
		}

		// An asynchronous load advances over frames; at 0.9 the scene switches: everything not
		// kept with DontDestroyOnLoad is destroyed.
		internal static void EndOfFrame()
		{
			if (s_Operation == null) return;
			if (s_Operation.progress < 0.9f)
			{
				s_Operation.progress = System.Math.Min(0.9f, s_Operation.progress + 0.3f);
				return;
			}
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (go.transform.parent == null && !go.keepOnLoad) Engine.DestroyNow(go);
			}
			loadedScene = loadingScene;
			s_Operation.progress = 1f;
			s_Operation.isDone = true;
			s_Operation = null;
		}
	}
}
