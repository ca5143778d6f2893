/*
 * Handles dragging one puzzle part. A press claims the shared isClickForbidden flag, enlarges the
 * part and raises its depth, and dragging then follows the touch. On release, the part goes to its
 * board place if PuzzlePlaceTrigger has flagged it inPlace, or back to its holding spot otherwise.
 * After placement it asks PuzzleLogic to refill the spot it left.
 */
using UnityEngine;
using System.Collections;

// Logica buclatii din puzzle.
public class PuzzlePartTouch : MonoBehaviour
{
	public int spot;
	public int partNumber;
	public bool inPlace = false;
	
	private bool dragging = false;
	private PuzzleLogic logic;
	private Vector3 position;
	
	// Use this for initialization
	void Start()
	{
		logic = GameObject.Find("GameLogic").GetComponent<PuzzleLogic>();
	}
	
	void OnPress(bool isPressed)
	{
		if (isPressed) {
			// A placed part keeps inPlace true, so it can no longer be picked up.
			if (logic.isClickForbidden || inPlace) {
				return;
			}
			
			logic.isClickForbidden = true;
			dragging = true;
			transform.localScale = new Vector3(207, 206, 1);
			GetComponent<UISprite>().depth = 20;
		} else if (dragging) {
			dragging = false;
			
			if (inPlace) {
				Helper.Run(GoToPlace());
			} else {
				Helper.Run(GetBack());
			}
			logic.isClickForbidden = false;
		}
	}	

	IEnumerator GetBack()
	{
		Hashtable args = new Hashtable();
		args.Add("position", logic.GetTargetPosition(partNumber, spot));
		args.Add("speed", 1f);
		args.Add("easetype", "linear");
		transform.localScale = new Vector3(190, 190, 1);
		iTween.MoveTo(gameObject, args);
		yield return new WaitForSeconds(1.1f);
		GetComponent<UISprite>().depth = 1;
	}

	IEnumerator GoToPlace()
	{
		// The target is found by name, so part "7" goes to "PuzzlePlace 7".
		GameObject place = GameObject.Find("PuzzlePlace " + transform.name);
		
		Hashtable args = new Hashtable();
		args.Add("position", place.transform.position);
		args.Add("speed", 1f);
		args.Add("easetype", "linear");
		iTween.MoveTo(gameObject, args);
		yield return new WaitForSeconds(0.5f);
		
		GetComponent<UISprite>().depth = 1;
		inPlace = true;
		logic.GetAnotherPart(spot);
	}
	
	void OnDrag(Vector2 delta)
	{
		if (dragging) {
			transform.position = UICamera.currentCamera.ScreenToWorldPoint(UICamera.currentTouch.pos);
		}
	}
}
