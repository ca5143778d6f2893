/*
 * Each button's number is read from its name after the first six characters; for example,
 * "Sprite12" gives 12. An unlocked number opens that puzzle, and a locked one starts a purchase.
 * The purchase id gets "_" plus the language code unless the language starts with "bg". Refresh
 * pulses the newest unlocked sprite to 20% opacity and back, three times.
 */
using UnityEngine;

// Logica selectiei unui nivel de puzzle.
public class PuzzleSelection : MonoBehaviour
{
	private int puzzleNumber;

	public void OnClick()
	{
		puzzleNumber = int.Parse(transform.name.Substring(6, transform.name.Length - 6));
		if (puzzleNumber <= Manager.puzzlesUnlocked) {
			Manager.currentPuzzle = puzzleNumber;
			Helper.Run(SceneChanger.ChangeScene("PuzzleGame", true));
		} else {
			string code = string.Empty;
			if (!Manager.language.StartsWith("bg")) {
				code = "_" + Manager.language;
			}
			Billing.Buy("melrorix.game1" + code + ".all_puzzles");
		}
	}

	public static void Refresh()
	{
		ColorAnimation animation = null;
		animation = ColorAnimation.Create("Sprite" + Manager.puzzlesUnlocked);
		if (animation != null) {
			animation.duration = 0.5f;
			animation.targetColor = new Color(1, 1, 1, 0.2f);
			animation.pingPong = true;
			animation.looping = true;
			animation.maxLoops = 3;
			animation.Animate();
		}
	}
}
