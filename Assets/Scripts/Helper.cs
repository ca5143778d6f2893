using UnityEngine;
using System.Collections;

public class Helper {
	/// <summary>
	/// Base address of the puzzle bundles, ending in a slash; set by the host of the game.
	/// </summary>
	public static string assetBundleURL;
	
	private class Runner : MonoBehaviour {
	}
	
	private static Runner runner;
	
	/// <summary>
	/// Runs a coroutine on an object that outlives scene changes.
	/// </summary>
	public static void Run(IEnumerator routine) {
		if (!runner) {
			GameObject holder = new GameObject("Helper");
			Object.DontDestroyOnLoad(holder);
			runner = holder.AddComponent<Runner>();
		}
		runner.StartCoroutine(routine);
	}
	
	public static void ChangeSprite(string objectName, string spriteName) {
		ChangeSprite(GameObject.Find(objectName), spriteName);
	}
	
	public static void ChangeSprite(GameObject target, string spriteName) {
		target.GetComponent<UISprite>().spriteName = spriteName;
	}
	
	public static void ChangeSpriteColor(string objectName, Color color) {
		GameObject.Find(objectName).GetComponent<UISprite>().color = color;
	}
	
	public static string GetAssetBundleURL() {
		return assetBundleURL;
	}
	
	/// <summary>
	/// The platform part of a bundle's name, such as "android".
	/// </summary>
	public static string GetAssetBundlePlatform() {
		return Application.platform.ToString().ToLower();
	}
}
