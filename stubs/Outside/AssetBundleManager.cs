// Stand-in for the AssetBundles.AssetBundleManager helper scripts (not available here); bundles come from ContentServer.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace AssetBundles
{
	public static class AssetBundleManager
	{
		// Bundles loaded and not unloaded yet; a loaded bundle is not downloaded again.
		static Dictionary<string, ContentRequest> loaded = new Dictionary<string, ContentRequest>();

		static AssetBundleManager()
		{
			Engine.onReset += loaded.Clear;
		}

		public static AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName, string assetName, Type type)
		{
			ContentRequest request;
			if (!loaded.TryGetValue(assetBundleName, out request) || request.error != null)
			{
				request = ContentServer.Download(assetBundleName, null);
				loaded[assetBundleName] = request;
			}
			return new AssetBundleLoadAssetOperation(request, assetName, type);
		}

		public static void UnloadAssetBundle(string assetBundleName)
		{
			loaded.Remove(assetBundleName);
		}
	}

	public class AssetBundleLoadAssetOperation : IEnumerator
	{
		ContentRequest request;
		string assetName;
		Type type;

		public AssetBundleLoadAssetOperation(ContentRequest request, string assetName, Type type)
		{
			this.request = request;
			this.assetName = assetName;
			this.type = type;
		}

		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			return request.MoveNext();
		}

		public void Reset()
		{
		}

		// The asset of the asked type named assetName (with or without its file extension); null on a failed download.
		public T GetAsset<T>() where T : Object
		{
			if (!request.isDone || request.error != null)
			{
				return null;
			}
			string bare = System.IO.Path.GetFileNameWithoutExtension(assetName);
			foreach (Object asset in request.assets)
			{
				if (type.IsInstanceOfType(asset) && (asset.name == assetName || asset.name == bare))
				{
					return asset as T;
				}
			}
			return null;
		}
	}
}
