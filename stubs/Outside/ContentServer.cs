// Stand-in for the game's content server that serves asset bundles (the real server is not available here).
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Bundles are blank placeholder assets the host registers under "<folder>/<name>"; nothing is made up.
public static class ContentServer
{
	public const string ManifestName = "manifest";

	// Every download asked for, in order.
	public static List<ContentRequest> Requests = new List<ContentRequest>();

	class Bundle
	{
		public Object[] assets;
		public string hash;
		public string scene;
	}

	static Dictionary<string, Bundle> bundles = new Dictionary<string, Bundle>();

	static ContentServer()
	{
		Engine.onReset += Clear;
	}

	public static void Register(string bundle, params Object[] assets)
	{
		Add(bundle, null, null, assets);
	}

	// hash is what the manifest lists for the bundle.
	public static void Register(string bundle, string hash, params Object[] assets)
	{
		Add(bundle, hash, null, assets);
	}

	// A level bundle: once downloaded, the scene can be loaded.
	public static void RegisterScene(string bundle, string scene, string hash = null)
	{
		Add(bundle, hash, scene, new Object[0]);
	}

	public static void Clear()
	{
		bundles.Clear();
		Requests.Clear();
	}

	static void Add(string bundle, string hash, string scene, Object[] assets)
	{
		Bundle b = new Bundle();
		b.assets = assets;
		b.hash = hash;
		b.scene = scene;
		bundles[bundle] = b;
	}

	public static ContentRequest Download(string bundle, string version, string action = null)
	{
		ContentRequest request = new ContentRequest();
		request.bundle = bundle;
		request.version = version;
		request.action = action;
		Requests.Add(request);
		return request;
	}

	public static ContentRequest DownloadManifest()
	{
		return Download(ManifestName, null);
	}

	internal static void Finish(ContentRequest request)
	{
		if (request.bundle == ManifestName)
		{
			request.manifest = new Dictionary<string, string>();
			foreach (KeyValuePair<string, Bundle> pair in bundles)
			{
				if (pair.Value.hash != null)
				{
					request.manifest[pair.Key] = pair.Value.hash;
				}
			}
		}
		else if (bundles.ContainsKey(request.bundle))
		{
			Bundle b = bundles[request.bundle];
			request.assets.AddRange(b.assets);
			if (b.scene != null)
			{
				Application.streamedScenes.Add(b.scene);
			}
		}
		else
		{
			request.error = "Unknown bundle " + request.bundle;
		}
		request.isDone = true;
	}
}

// One download: yield on it (or pass it to StartCoroutine); it finishes one frame later.
public class ContentRequest : IEnumerator
{
	public string bundle;
	public string version;
	public string action;
	public bool isDone;
	public string error;
	public List<Object> assets = new List<Object>();
	public Dictionary<string, string> manifest;

	private bool waited;

	public object Current
	{
		get { return null; }
	}

	public bool MoveNext()
	{
		if (isDone)
		{
			return false;
		}
		if (!waited)
		{
			waited = true;
			return true;
		}
		ContentServer.Finish(this);
		return false;
	}

	public void Reset()
	{
	}

	public List<T> GetAssets<T>() where T : Object
	{
		List<T> list = new List<T>();
		foreach (Object asset in assets)
		{
			T item = asset as T;
			if (item != null)
			{
				list.Add(item);
			}
		}
		return list;
	}
}
