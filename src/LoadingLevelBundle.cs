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
		StartCoroutine(DownloadLevelBundle(LoadingBundle.BundleName(formData)));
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
}
