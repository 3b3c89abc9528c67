/*
 * Fetches a war territory's icon from the content server in a coroutine and stores the first
 * texture found on that territory. One shared flag is set when a download starts and cleared when
 * any download ends.
 */
using UnityEngine;
using System.Collections;

// Territory icons come from the bundle "territoryicons/<territory name in lower case>", e.g. "territoryicons/t1".
public class TerritoryIconDownloader : MonoBehaviour
{
	public static TerritoryIconDownloader Instance;

	private bool loading;

	void Awake()
	{
		Instance = this;
	}

	void OnDisable()
	{
		// Deactivating the object stops its coroutines, which would otherwise leave the flag set
		// for good.
		loading = false;
	}

	public void Download(WarTerritory t)
	{
		loading = true;
		StartCoroutine(DownloadIcon(t));
	}

	public bool IsLoading()
	{
		return loading;
	}

	IEnumerator DownloadIcon(WarTerritory t)
	{
		ContentRequest request = ContentServer.Download("territoryicons/" + t.name.ToLower(), null);
		yield return request;

		// On error the territory keeps its current icon.
		if (request.error != null)
		{
			Debug.LogError("Territory icon " + t.name + ": " + request.error);
		}
		else if (request.GetAssets<Texture2D>().Count > 0)
		{
			t.territory_icon = request.GetAssets<Texture2D>()[0];
		}
		loading = false;
	}
}
