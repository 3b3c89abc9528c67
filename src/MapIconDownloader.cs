using UnityEngine;
using System.Collections;

// Map icons come from the bundle "mapicons/<map name in lower case>": "mapicons/map01"…, "mapicons/maptournament".
public class MapIconDownloader : MonoBehaviour
{
	public static MapIconDownloader Instance;

	private bool loading;

	void Awake()
	{
		Instance = this;
	}

	void OnDisable()
	{
		// Coroutines stop with the object, so nothing is loading any more.
		loading = false;
	}

	public void Download(string mapName)
	{
		loading = true;
		StartCoroutine(DownloadIcon(mapName));
	}

	public bool IsLoading()
	{
		return loading;
	}

	IEnumerator DownloadIcon(string mapName)
	{
		ContentRequest request = ContentServer.Download("mapicons/" + mapName.ToLower(), null);
		yield return request;

		if (request.error != null)
		{
			Debug.LogError("Map icon " + mapName + ": " + request.error);
		}
		else if (request.GetAssets<Texture2D>().Count > 0)
		{
			ServerData.map_icons[mapName] = request.GetAssets<Texture2D>()[0];
		}
		loading = false;
	}
}
