// Stand-in for UnityEngine's runtime services: time, input, random, logging, application, prefs, attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get { return (float)Engine.time; } }
	}

	public enum KeyCode
	{
		None = 0,
		Space = 32
	}

	public static class Input
	{
		// The host sets what the player is doing.
		public static Vector3 mousePosition { get; set; }
		public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

		// Down in the frame a key is pressed: held now and not at the end of the frame before.
		private static readonly HashSet<KeyCode> heldBefore = new HashSet<KeyCode>();
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key) && !heldBefore.Contains(key); }
		internal static void EndFrame() { heldBefore.Clear(); heldBefore.UnionWith(keys); }
	}

	public static class Random
	{
		private static readonly System.Random s_Random = new System.Random();

		public static int Range(int min, int max) { return max <= min ? min : s_Random.Next(min, max); }
	}

	public static class Debug
	{
		// Every logged line, for the host to read.
		public static readonly List<string> messages = new List<string>();

		public static void Log(object message) { Write(message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message) { Write("Warning: " + message); }
		public static void LogError(object message) { Write("Error: " + message); }

		private static void Write(string line)
		{
			messages.Add(line);
			if (Environment.GetEnvironmentVariable("UNITY_LOG") == "1") Console.Error.WriteLine(line);
		}
	}

	public enum SystemLanguage
	{
		English = 10,
		Spanish = 34
	}

	public static class Application
	{
		// Scenes that can be loaded beyond the built-in ones (added when a level bundle is loaded).
		internal static readonly HashSet<string> streamedScenes = new HashSet<string>();

		public static int targetFrameRate { get; set; }
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

		/// <summary>
		/// Here only names added to streamedScenes give true, whereas Unity also gives true for
		/// scenes in the build settings.
		/// </summary>
		public static bool CanStreamedLevelBeLoaded(string levelName) { return streamedScenes.Contains(levelName); }
	}

	// Keeps its values in memory; Save() writes them to a file that the next start reads.
	public static class PlayerPrefs
	{
		private static Dictionary<string, string> s_Values;

		private static string FilePath
		{
			get
			{
				string p = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
				return string.IsNullOrEmpty(p) ? Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt") : p;
			}
		}

		private static Dictionary<string, string> Values
		{
			get
			{
				if (s_Values == null)
				{
					s_Values = new Dictionary<string, string>();
					if (File.Exists(FilePath))
					{
						foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
						{
							int tab = line.IndexOf('\t');
							if (tab > 0) s_Values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
						}
					}
				}
				return s_Values;
			}
		}

		internal static void Reload() { s_Values = null; }

		public static string GetString(string key)
		{
			string v;
			return Values.TryGetValue(key, out v) ? v : "";
		}

		/// <summary>
		/// Values stay in memory until Save() writes them, and nothing else in this stub writes
		/// them; Unity also writes them when the application quits.
		/// </summary>
		public static void SetString(string key, string value) { Values[key] = value; }

		public static void Save()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, string> kv in Values) sb.Append(Escape(kv.Key)).Append('\t').Append(Escape(kv.Value)).Append('\n');
			File.WriteAllText(FilePath, sb.ToString(), Encoding.UTF8);
		}

		private static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }

		private static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length)
				{
					i++;
					sb.Append(s[i] == 't' ? '\t' : (s[i] == 'n' ? '\n' : s[i]));
				}
				else sb.Append(s[i]);
			}
			return sb.ToString();
		}
	}

	public static class LayerMask
	{
		// Unity's built-in layers; the project's own layer names get the user layers from 8 up.
		private static readonly List<string> s_Layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

		public static int NameToLayer(string layerName)
		{
			int i = s_Layers.IndexOf(layerName);
			if (i >= 0) return i;
			// An unknown name is given the next free layer here, whereas Unity returns -1 for a
			// name not defined in the project.
			s_Layers.Add(layerName);
			return s_Layers.Count - 1;
		}
	}

	public class AsyncOperation
	{
		public float progress { get; internal set; }
		public bool isDone { get; internal set; }
	}

	public class UnityException : Exception
	{
		public UnityException(string message) : base(message) { }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public Type m_Type1;

		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }
}
