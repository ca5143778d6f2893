using UnityEngine;
using System.Collections;

/// <summary>
/// A tap on an apple: the apple that shows the asked emotion is praised and the next round
/// follows; any other apple gets the wrong-answer sound and the question stays.
/// </summary>
public class EpalkiAppleClick : MonoBehaviour {
	private void OnClick() {
		EpalkiLogic logic = GameObject.Find("GameLogic").GetComponent<EpalkiLogic>();
		if (!logic.isClickForbidden)
			Answer(logic);
	}
	
	/// <summary>
	/// The tutorial's tap, which the forbidden flag does not block.
	/// </summary>
	public void SimulateClick() {
		Answer(GameObject.Find("GameLogic").GetComponent<EpalkiLogic>());
	}
	
	private void Answer(EpalkiLogic logic) {
		if (GetComponent<UISprite>().spriteName != "" + logic.currentQuestion.number) {
			Sound.Play("wrong_answer_sound");
			return;
		}
		
		Helper.ChangeSpriteColor("image_player", new Color(1, 1, 1, 1));
		Helper.ChangeSpriteColor("image_bravo", new Color(1, 1, 1, 1));
		// The same praise as at the end of a puzzle: English has its own clips.
		Sound.Play((Manager.language.StartsWith("en") ? "bravo_sound_1_" : "bravo_sound_") + (Manager.player == 0 ? "m" : "f"));
		logic.isClickForbidden = true;
		Helper.Run(NextRound(logic));
	}
	
	private IEnumerator NextRound(EpalkiLogic logic) {
		yield return new WaitForSeconds(2.0f);
		Helper.Run(logic.StartNextRound());
	}
}
