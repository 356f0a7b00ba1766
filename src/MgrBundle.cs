/*
 * Loads asset bundles by name from StreamingAssets/Scenes through WWW and keeps each one in
 * _Bundles, so later requests reuse it without loading again. IE_LoadAsset must run as a
 * coroutine. Unload and Clear release bundles and drop them from the cache, so the next request
 * loads them afresh.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Object = UnityEngine.Object;

public class MgrBundle : MonoBehaviour {
	
	Dictionary<string, AssetBundle> _Bundles = new Dictionary<string, AssetBundle> ();
	
	// loads the bundle from StreamingAssets/Scenes/ once and hands its asset of that name to handle
	public IEnumerator IE_LoadAsset (string bundleName, string assetName, Action<Object> handle)
	{
		AssetBundle bundle;
		if (!_Bundles.TryGetValue (bundleName, out bundle)) {
			string url = Application.streamingAssetsPath + "/Scenes/" + bundleName;
			if (Application.platform != RuntimePlatform.Android)
				url = "file://" + url;
			using (WWW www = new WWW (url)) {
				yield return www;
				// On an error the handler is never called and nothing is cached, so a later call
				// tries again.
				if (!string.IsNullOrEmpty (www.error)) {
					Debug.Log (www.error);
					yield break;
				}
				bundle = www.assetBundle;
				_Bundles [bundleName] = bundle;
			}
		}
		if (handle != null)
			handle (bundle.Load (assetName));
	}
	
	public void Unload (string name, bool unloadAllLoadedObjects)
	{
		AssetBundle bundle;
		if (_Bundles.TryGetValue (name, out bundle)) {
			bundle.Unload (unloadAllLoadedObjects);
			_Bundles.Remove (name);
		}
	}
	
	public void Clear (bool unloadAllLoadedObjects)
	{
		foreach (AssetBundle bundle in _Bundles.Values)
			bundle.Unload (unloadAllLoadedObjects);
		_Bundles.Clear ();
	}
}
