/*
 * Loads a Texture2D named after asset from the matching "shop/" asset bundle. It builds this
 * object's tk2d sprite from that texture, centred, and then unloads the bundle.
 */
using UnityEngine;
using System.Collections;

public class ShopImage : MonoBehaviour
{
	public string asset;

	IEnumerator Start ()
	{
		var request = AssetBundles.AssetBundleManager.LoadAssetAsync ("shop/" + asset, asset + ".png", typeof(Texture2D));
		// A null request means the load could not be started, so no sprite is created and the
		// bundle is not unloaded.
		if (request == null)
			yield break;
		yield return StartCoroutine (request);
		Texture2D texture = request.GetAsset<Texture2D>();
		GetComponent<tk2dSpriteFromTexture> ().Create (tk2dSpriteCollectionSize.ForTk2dCamera (), texture, tk2dBaseSprite.Anchor.MiddleCenter);
		AssetBundles.AssetBundleManager.UnloadAssetBundle ("shop/" + asset);
	}
}
