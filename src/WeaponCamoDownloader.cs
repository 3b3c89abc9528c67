using UnityEngine;
using System.Collections;

// Camo textures come from the bundle "weaponcamo/<weaponType>_<camoType>", e.g. "weaponcamo/3_0" (weapon 3, default camo).
public class WeaponCamoDownloader : MonoBehaviour
{
	public static WeaponCamoDownloader Instance;

	public event System.Action DownloadComplete;

	void Awake()
	{
		Instance = this;
	}

	public void DownloadCamo(int weaponType, int camoType)
	{
		StartCoroutine(Download(weaponType, camoType));
	}

	IEnumerator Download(int weaponType, int camoType)
	{
		string bundleName = "weaponcamo/" + weaponType + "_" + camoType;
		ContentRequest request = ContentServer.Download(bundleName, null);
		yield return request;

		// A missing camo is logged and the weapon keeps its own texture; the loading goes on.
		Tunings.BundleOptions options = Tunings.GetTuningBundle(Tunings.TuningGroups.WeaponCamo, weaponType, camoType);
		if (request.error != null)
		{
			Debug.LogError("Camo " + bundleName + ": " + request.error);
		}
		else if (options == null)
		{
			Debug.LogError("No camo tuning bundle for " + bundleName);
		}
		else
		{
			foreach (Texture2D tex in request.GetAssets<Texture2D>())
			{
				if (!options.tex2D.Contains(tex))
				{
					options.tex2D.Add(tex);
				}
			}
		}

		if (DownloadComplete != null)
		{
			DownloadComplete();
		}
	}
}
