/*
 * Switches to puzzle music, makes Sprite1 up to the unlocked count fully opaque, and pulses the
 * newest unlocked one.
 */
using UnityEngine;

// Logica meniului de puzzle.
public class PuzzleMenuLogic : MonoBehaviour
{
	void Start()
	{
		Music.Change("puzzle_music");
		Refresh();
		PuzzleSelection.Refresh();
	}

	public static void Refresh()
	{
		Color color = new Color(1, 1, 1, 1);
		for (int i = 1; i <= Manager.puzzlesUnlocked; i++) {
			GameObject.Find("Sprite" + i).GetComponent<UISprite>().color = color;
		}
	}
}
