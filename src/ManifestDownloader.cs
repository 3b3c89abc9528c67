using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Downloads the bundle manifest ("manifest") from the content server when it wakes; GetHash reads it.
public class ManifestDownloader : MonoBehaviour
{
	public static ManifestDownloader Instance;

	private Dictionary<string, string> hashes;

	void Awake()
	{
		Instance = this;
		StartCoroutine(DownloadManifest());
	}

	IEnumerator DownloadManifest()
	{
		ContentRequest request = ContentServer.DownloadManifest();
		yield return request;

		if (request.error != null)
		{
			Debug.LogError("Manifest: " + request.error);
			yield break;
		}
		hashes = request.manifest;
	}

	// null when the manifest is not in yet or does not list the bundle.
	public string GetHash(string bundleName)
	{
		string hash;
		if (hashes == null || !hashes.TryGetValue(bundleName, out hash))
		{
			Debug.LogWarning("No manifest hash for " + bundleName);
			return null;
		}
		return hash;
	}
}
