/*
 * Handles the three level buttons on the main menu. A click opens a level only if a player is
 * chosen and the level is unlocked, going to BuyMenu when more than one item is bought and
 * straight into the Epalki scene otherwise. Refresh dims the locked levels and flashes the newest
 * unlocked one.
 */
using UnityEngine;

public class LevelSelection : MonoBehaviour {
	public void OnClick() {
		if (!Manager.isPlayerChosen)
			return;
		
		Manager.isBuying = false;
		
		// The button's object name, level1 to level3, selects the level; a locked level ignores
		// the click without feedback.
		string name = transform.name;
		int bought = Manager.GetBoughtCount();
		
		if (name.Equals("level1")) {
			Manager.currentLevel = 1;
			if (bought > 1)
				Helper.Run(SceneChanger.ChangeScene("BuyMenu", true));
			else
				Helper.Run(SceneChanger.ChangeScene("Epalki", true));
		} else if (name.Equals("level2")) {
			if (Manager.levelsUnlocked >= 2) {
				Manager.currentLevel = 2;
				if (bought > 1)
					Helper.Run(SceneChanger.ChangeScene("BuyMenu", true));
				else
					Helper.Run(SceneChanger.ChangeScene("Epalki", true));
			}
		} else if (name.Equals("level3")) {
			if (Manager.levelsUnlocked >= 3) {
				Manager.currentLevel = 3;
				if (bought > 1)
					Helper.Run(SceneChanger.ChangeScene("BuyMenu", true));
				else
					Helper.Run(SceneChanger.ChangeScene("Epalki", true));
			}
		}
	}
	
	public static void Refresh() {
		Color full = new Color(1, 1, 1, 1);
		Color dimmed = new Color(1, 1, 1, 0.4f);
		
		// turn all selectors on
		Helper.ChangeSpriteColor("level1", full);
		Helper.ChangeSpriteColor("level2", full);
		Helper.ChangeSpriteColor("level3", full);
		Helper.ChangeSpriteColor("level1_label", full);
		
		// A levelsUnlocked value of 1, of 2, or of 3 and above decides how many selectors look
		// unlocked; any other value leaves the colors set above in place.
		if (Manager.levelsUnlocked == 1) {
			Helper.ChangeSprite("level2", "levels2.1");
			Helper.ChangeSprite("level3", "levels3.1");
			
			Helper.ChangeSpriteColor("level2", dimmed);
			Helper.ChangeSpriteColor("level3", dimmed);			
			Helper.ChangeSpriteColor("level2_label", dimmed);
			Helper.ChangeSpriteColor("level3_label", dimmed);			
		} else if (Manager.levelsUnlocked == 2) {
			Helper.ChangeSprite("level2", "levels2.2");
			Helper.ChangeSprite("level3", "levels3.1");
			
			Helper.ChangeSpriteColor("level2", full);			
			Helper.ChangeSpriteColor("level3", dimmed);
			Helper.ChangeSpriteColor("level2_label", full);
			Helper.ChangeSpriteColor("level3_label", dimmed);
		} else if (Manager.levelsUnlocked > 2) {
			Helper.ChangeSprite("level2", "levels2.2");
			Helper.ChangeSprite("level3", "levels3.2");
			
			Helper.ChangeSpriteColor("level2", full);
			Helper.ChangeSpriteColor("level3", full);
			Helper.ChangeSpriteColor("level2_label", full);
			Helper.ChangeSpriteColor("level3_label", full);
		}
		
		// flash it!
		ColorAnimation anim = null;
		// Existing flashes on all three buttons are removed first, then the button of the highest
		// unlocked level flashes, for example level2 once level 1 is finished.
		if (!Manager.finishedAllLevels) {
			for (int i = 1; i <= 3; i++) {
				ColorAnimation.Remove("level" + i);
			}
						
			anim = ColorAnimation.Create("level" + Manager.levelsUnlocked);
			if (anim != null) {
				anim.duration = 0.5f; 
				anim.targetColor = new Color(1.0f, 1.0f, 1.0f, 0.2f); 
				anim.pingPong = true; 
				anim.looping = true;
				anim.Animate();
			}
		}
		
		// flash buy button?
		if (!Manager.collectionClicked && !Manager.isTutorial) {
			ColorAnimation.Remove("button_buy");
			anim = ColorAnimation.Create("button_buy");
			if (anim != null) {
				anim.duration = 0.5f; 
				anim.targetColor = new Color(1.0f, 1.0f, 1.0f, 0.2f); 
				anim.pingPong = true; 
				anim.looping = true;
				anim.Animate();
			}			
		}
	}	
}
