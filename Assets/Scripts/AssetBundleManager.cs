using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Downloads asset bundles and keeps them by address and version.
/// </summary>
public class AssetBundleManager {
	/// <summary>
	/// The last download started, set before its first yield so that callers can follow it.
	/// </summary>
	public static WWW www;
	
	private static Dictionary<string, AssetBundle> bundles = new Dictionary<string, AssetBundle>();
	
	private static string Key(string url, int version) {
		return url + "@" + version;
	}
	
	public static AssetBundle getAssetBundle(string url, int version) {
		AssetBundle bundle = null;
		bundles.TryGetValue(Key(url, version), out bundle);
		return bundle;
	}
	
	/// <summary>
	/// Downloads the bundle unless it is kept already (force downloads it again); a failed
	/// download keeps none.
	/// </summary>
	public static IEnumerator downloadAssetBundle(string url, int version, bool force) {
		if (!force && getAssetBundle(url, version) != null) {
			www = null;
			yield break;
		}
		
		www = new WWW(url);
		WWW download = www;
		yield return download;
		
		if (download.error == null)
			bundles[Key(url, version)] = download.assetBundle;
		else
			bundles.Remove(Key(url, version));
	}
	
	public static void Unload(string url, int version, bool allObjects) {
		AssetBundle bundle = getAssetBundle(url, version);
		if (bundle != null) {
			bundle.Unload(allObjects);
			bundles.Remove(Key(url, version));
		}
	}
}
