using UnityEngine;

// Pun in play un sunet.
public class Sound
{
	public static void Play(string clipName)
	{
		// Loads from Resources on every call; a missing clip is silently skipped.
		AudioClip clip = Resources.Load(clipName) as AudioClip;
		if (clip != null) {
			AudioSource.PlayClipAtPoint(clip, Vector3.zero);
		}
	}
}
