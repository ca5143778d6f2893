/*
 * Sets up the main menu: it loads saved progress, starts the menu music and billing, and shows the
 * puzzle count. It then either runs the player-selection prompt or refreshes the player and level
 * selectors. A puzzle unlocked in the level scene is flashed here once, and the flag is cleared so
 * it does not flash again.
 */
using UnityEngine;
using System.Collections;

public class MainMenuLogic : MonoBehaviour {
	private void Start() {
		// A missing tutorial key marks a first run, so the tutorial is switched on and saved.
		if (!PlayerPrefs.HasKey("game1_tutorial")) {
			Manager.isTutorial = true;
			Manager.SaveData();
		} 
		
		GameObject.Find("button_buy").GetComponent<UISprite>().atlas = Manager.iconAtlas;
		GameObject.Find("coming_soon").GetComponent<UISprite>().atlas = Manager.iconAtlas;
		
		GameObject.Find("level1_label").GetComponent<UISprite>().atlas = Manager.iconAtlas;
		GameObject.Find("level2_label").GetComponent<UISprite>().atlas = Manager.iconAtlas;
		GameObject.Find("level3_label").GetComponent<UISprite>().atlas = Manager.iconAtlas;
		
		Manager.LoadData();
		Music.Change("mainmenu_music");
		Music.Sync();
		MusicChanger.Refresh();
		
		Billing.Init();
		
		if (Manager.unlockedPuzzle) {
			Manager.unlockedPuzzle = false;
			FlashPuzzleIcon();
		}
		
		if (Manager.levelsUnlocked > 1) {
			Helper.ChangeSprite("button_puzzle", "puzzle_active");
		} else {
			Helper.ChangeSprite("button_puzzle", "puzzle_inactive");
		}
		
		GameObject.Find("label_puzzles").GetComponent<UILabel>().text = "" + Manager.puzzlesUnlocked + "/21";
		
		// A negative player means none has been chosen yet; in that case the level selectors are
		// refreshed only after the choice, inside StartPlayerSelection.
		if (Manager.player < 0) {
			Manager.isPlayerChosen = false;
			Helper.Run(StartPlayerSelection());
		} else {
			Manager.isPlayerChosen = true;
			PlayerSelection.Refresh();
			LevelSelection.Refresh();
		}
	}
	
	/// <summary>
	/// Flashes the puzzle button toward 0.2 alpha with a 0.5-second duration, limited to three
	/// loops.
	/// </summary>
	public static void FlashPuzzleIcon() {
		ColorAnimation anim = null;
		
		anim = ColorAnimation.Create("button_puzzle");
		if (anim != null) {
			anim.duration = 0.5f; 
			anim.targetColor = new Color(1, 1, 1, 0.2f); 
			anim.pingPong = true; 
			anim.looping = true;
			anim.maxLoops = 3;
			anim.Animate();
		}
	}
	
	/// <summary>
	/// Disables other menu buttons and toggles the highlight between the two players every 0.6
	/// seconds until one is tapped, then enables the buttons again.
	/// </summary>
	public static IEnumerator StartPlayerSelection() {
		Color gray = new Color(1, 1, 1, 0.2f);
		
		GameObject collectionButton = GameObject.Find("button_buy");
		collectionButton.collider.enabled = false;
		collectionButton.GetComponent<UISprite>().color = gray;
		
		GameObject aboutButton = GameObject.Find("button_about");
		aboutButton.collider.enabled = false;
		aboutButton.GetComponent<UISprite>().color = gray;
		
		GameObject puzzleButton = GameObject.Find("button_puzzle");
		puzzleButton.GetComponent<UISprite>().enabled = false;
		
		GameObject puzzleLabel = GameObject.Find("label_puzzles");
		puzzleLabel.GetComponent<UILabel>().enabled = false;		
		
		yield return new WaitForSeconds(2.5f);
				
		Sound.Play("choose_player_sound");
		
		// Starting at 1 makes the first toggle highlight player 0.
		if (!Manager.isPlayerChosen)
			Manager.player = 1;
		// The loop ends when PlayerSelection.OnClick sets isPlayerChosen.
		while (!Manager.isPlayerChosen) {
			// no player chosen
			if (string.Compare(Application.loadedLevelName, "MainMenu") != 0) {
				Manager.isPlayerChosen = true;
				Manager.player = 0;
			} else {
				if (Manager.player == 0) {
					Manager.player = 1;
				} else {
					Manager.player = 0;
				}
				
				PlayerSelection.Refresh();
				yield return new WaitForSeconds(0.6f);
			}
		}	
		
		collectionButton.collider.enabled = true;
		collectionButton.GetComponent<UISprite>().color = new Color(1, 1, 1, 1);
		aboutButton.collider.enabled = true;
		aboutButton.GetComponent<UISprite>().color = new Color(1, 1, 1, 1);
		puzzleButton.GetComponent<UISprite>().enabled = true;
		puzzleLabel.GetComponent<UILabel>().enabled = true;
		
		yield return new WaitForSeconds(2.0f);
		Sound.Play("choose_level_sound");
		LevelSelection.Refresh();
	}
}
