using UnityEngine;

public class UnityPlugin : MonoBehaviour
{
	/// <summary>
	/// Set only by Init on Android; it stays null otherwise, so PromptForNewVersion needs Init
	/// first.
	/// </summary>
	public static AndroidJavaObject activity;
	
	public UnityPlugin ()
	{
	}
		
	public static void Init(){
		if (Application.platform == RuntimePlatform.Android)
		{
			AndroidJNI.AttachCurrentThread();
			AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			UnityPlugin.activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		}
	}
	
	public static bool PromptForNewVersion()
	{
		activity.Call("prompt", "Налична е нова версия на играта! Желаете ли да я свалите?");
		// Returns true regardless of what the Java prompt does or the user chooses.
		return true;
	}

}
