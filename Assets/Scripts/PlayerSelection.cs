/*
 * Lets the player tap a figure. The object named player_male picks player 0 and any other object
 * picks player 1; the choice is saved. Refresh shows the chosen figure at full alpha with the
 * other faded, and turns the arrow right for player 0 and left for player 1.
 */
using UnityEngine;

public class PlayerSelection : MonoBehaviour {
	public void OnClick() {		
		string name = transform.name;
		Sound.Play("player_sound");
		
		// Setting this ends the toggling loop in MainMenuLogic.StartPlayerSelection.
		Manager.isPlayerChosen = true;
		
		if (name.Equals("player_male")) {
			Manager.player = 0;
		} else {
			Manager.player = 1;
		}
		
		Manager.SaveData();		
		Refresh();
	}
	
	public static void Refresh() {
		if (Manager.player == 0) {
			Helper.ChangeSpriteColor("player_male", new Color(1, 1, 1, 1));
			Helper.ChangeSpriteColor("player_female", new Color(1, 1, 1, 0.2f));
			Helper.ChangeSprite("arrow", "arrow-right");
		} else {
			Helper.ChangeSpriteColor("player_male", new Color(1, 1, 1, 0.2f));
			Helper.ChangeSpriteColor("player_female", new Color(1, 1, 1, 1));
			Helper.ChangeSprite("arrow", "arrow-left");	
		}
	}
}
