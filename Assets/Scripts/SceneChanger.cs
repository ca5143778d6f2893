/*
 * Loads a scene after a 0.5 s delay, either through a button's sceneName field or through the
 * static ChangeScene. Both share one static guard, so while a load is pending, further requests
 * end at once. The guard is cleared only after LoadLevel is called.
 */
using UnityEngine;
using System.Collections;

// Scene Changer
public class SceneChanger : MonoBehaviour 
{
	public string sceneName;

	protected static bool isClickForbidden = false;

	public void OnClick()
	{
		Sound.Play("click_sound");
		Helper.Run(Change());
	}

	public IEnumerator Change()
	{
		if (isClickForbidden) {
			yield break;
		}
		isClickForbidden = true;
		yield return new WaitForSeconds(0.5f);
		Application.LoadLevel(sceneName);
		isClickForbidden = false;
	}

	public static IEnumerator ChangeScene(string sceneName, bool sound = false)
	{
		if (isClickForbidden) {
			yield break;
		}
		isClickForbidden = true;
		if (sound) {
			Sound.Play("click_sound");
		}
		yield return new WaitForSeconds(0.5f);
		Application.LoadLevel(sceneName);
		isClickForbidden = false;
	}
}
