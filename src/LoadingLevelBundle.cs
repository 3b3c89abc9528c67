using UnityEngine;
using System.Collections;

// Downloads the level bundle "environment/level_NN" (Map01 gives "environment/level_01"); once it is in,
// the level's scene ("Game", "Game2"…) can be loaded.
public class LoadingLevelBundle : MonoBehaviour
{
	public delegate void DownloadComplete();

	public DownloadComplete onDownloadComplete;
	public event System.Action OnDownloadError;

	public string zendActionName;
	// "dir=environment&name=level_NN"
	public string formData;
	public int version;

	public void DownloadLevel()
	{
		StartCoroutine(DownloadLevelBundle(BundleName()));
	}

	IEnumerator DownloadLevelBundle(string bundleName)
	{
		ContentRequest request = ContentServer.Download(bundleName, version.ToString(), zendActionName);
		yield return request;

		if (request.error != null)
		{
			Debug.LogError("Level bundle " + bundleName + ": " + request.error);
			if (OnDownloadError != null)
			{
				OnDownloadError();
			}
			yield break;
		}

		if (onDownloadComplete != null)
		{
			onDownloadComplete();
		}
	}

	string BundleName()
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
