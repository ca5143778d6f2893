/*
 * Shows the music button's on or off sprite from the shared music flag; a click toggles music,
 * updates this button's own sprite and saves settings.
 */
using UnityEngine;

// Schimbarea butonului pentru Mute/Unmute al muzicii.
public class MusicChanger : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
		Refresh();
	}

	public static void Refresh()
	{
		if (Music.IsOn()) {
			Helper.ChangeSprite("button_music", "music_on");
		} else {
			Helper.ChangeSprite("button_music", "music_off");			
		}
	}

	public void OnClick()
	{
		Music.Switch();
		if (Music.IsOn()) {
			Helper.ChangeSprite(gameObject, "music_on");
		} else {
			Helper.ChangeSprite(gameObject, "music_off");
		}
		Manager.SaveData();
	}
}
