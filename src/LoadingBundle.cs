using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Downloads the bundle "<dir>/<name>" named by formData, e.g. "gameweapons/m21", "hands/military", "case/case",
// "enemy/enemy", "sounds/game_sounds", "sounds/weapon_sounds", "environment/fx_lights_game4".
public class LoadingBundle : MonoBehaviour
{
	public delegate void OnBundleGoDownloaded(List<GameObject> objects);
	public delegate void OnBundleACDownloaded(List<AudioClip> clips);
	public delegate void OnBundleTex2DDownloaded(List<Texture2D> textures);
	public delegate void OnDownloadDgt();

	public event OnBundleGoDownloaded OnDownloadedGO;
	public event OnBundleACDownloaded OnDownloadedAC;
	public event OnBundleTex2DDownloaded OnDownloadedTex2D;
	public event OnDownloadDgt OnDownloadError;

	// "dir=<folder>&name=<bundle>"
	public string formData;
	// The bundle's hash from the manifest.
	public string version;

	public void Download()
	{
		StartCoroutine(DownloadBundle(BundleName(formData)));
	}

	IEnumerator DownloadBundle(string bundleName)
	{
		ContentRequest request = ContentServer.Download(bundleName, version);
		yield return request;

		if (request.error != null)
		{
			Debug.LogError("Bundle " + bundleName + ": " + request.error);
			if (OnDownloadError != null)
			{
				OnDownloadError();
			}
			yield break;
		}

		// Prefabs are instantiated; textures and clips are handed over as loaded.
		List<GameObject> objects = new List<GameObject>();
		foreach (GameObject prefab in request.GetAssets<GameObject>())
		{
			objects.Add(Instantiate(prefab));
		}

		if (OnDownloadedGO != null)
		{
			OnDownloadedGO(objects);
		}
		if (OnDownloadedAC != null)
		{
			OnDownloadedAC(request.GetAssets<AudioClip>());
		}
		if (OnDownloadedTex2D != null)
		{
			OnDownloadedTex2D(request.GetAssets<Texture2D>());
		}
	}

	// The bundle "dir/name" that the form data asks the content server for.
	public static string BundleName(string formData)
	{
		string dir = string.Empty;
		string name = string.Empty;
		foreach (string pair in formData.Split('&'))
		{
			string[] kv = pair.Split('=');
			if (kv[0] == "dir")
			{
				dir = kv[1];
			}
			else if (kv[0] == "name")
			{
				name = kv[1];
			}
		}
		return dir + "/" + name;
	}
}
