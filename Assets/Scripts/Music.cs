/*
 * Plays background music through one AudioSource that is kept across scene loads and exposed as a
 * static field, so it must exist before any static call. The on/off state lives in
 * Manager.isMusicOn. TurnOn, TurnOff and Switch keep that flag and the source's enabled state in
 * step. Sync pushes the stored flag onto the source.
 */
using UnityEngine;

// Logica muzicii.
public class Music : MonoBehaviour
{
	public static AudioSource audioSource;

	// Use this for initialization
	void Start()
	{
		DontDestroyOnLoad(gameObject);
		audioSource = GetComponent<AudioSource>();		
	}
	
	public static void Change(string clipName)
	{
		if (string.Compare(audioSource.clip.name, clipName) == 0) {
			return;
		}
		AudioClip music = Resources.Load(clipName) as AudioClip;
		if (music != null) {
			audioSource.clip = music;
			// When music is playing, the source is turned off and on again so it runs with the
			// newly assigned clip.
			if (IsOn()) {
				TurnOff();
				TurnOn();
			}
		}
	}

	public static void Sync()
	{
		if (Manager.isMusicOn) {
			TurnOn();
		} else {
			TurnOff();
		}
	}

	public static void TurnOn()
	{
		Manager.isMusicOn = true;
		audioSource.enabled = true;
	}

	public static void TurnOff() 
	{
		Manager.isMusicOn = false;
		audioSource.enabled = false;
	}

	public static void Switch()
	{
		Manager.isMusicOn = !Manager.isMusicOn;
		audioSource.enabled = Manager.isMusicOn;
	}

	public static bool IsOn()
	{
		return Manager.isMusicOn;
	}
}
