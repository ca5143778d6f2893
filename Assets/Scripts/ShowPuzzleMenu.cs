using UnityEngine;

// Trecerea la meniul de puzzle-uri.
public class ShowPuzzleMenu : MonoBehaviour
{
	public void OnClick()
	{
		// Menu opens only when at least one puzzle is unlocked.
		if (Manager.puzzlesUnlocked > 0) {
			Helper.Run(SceneChanger.ChangeScene("PuzzleMenu", true));
		}
	}
}
