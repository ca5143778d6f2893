/*
 * Replays the current question's sound when the repeat button is clicked, and ignores further
 * clicks for 2 seconds after each replay.
 */
using UnityEngine;
using System.Collections;

public class EpalkiRepeatQuestion : MonoBehaviour {
	private bool playing = false;
	
	private void OnClick() {
		if (!playing)
			Helper.Run(Play());
	}
	
	private IEnumerator Play() {
		playing = true;
		EpalkiLogic logic = GameObject.Find("GameLogic").GetComponent<EpalkiLogic>();
		// Nothing plays if the game logic has no current question yet.
		if (logic != null && logic.currentQuestion != null)
			Sound.Play("question_sound_" + logic.currentQuestion.number);
		
		yield return new WaitForSeconds(2.0f);
		playing = false;
	}
}
