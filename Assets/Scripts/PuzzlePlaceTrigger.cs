using UnityEngine;

// Trigger special pentru zone in care se pot plasa buclatile.
public class PuzzlePlaceTrigger : MonoBehaviour
{
	public string placeNumber;
	
	// Use this for initialization
	void Start()
	{
		// Strips the 12-character prefix "PuzzlePlace " so the remainder matches a piece name.
		placeNumber = transform.name.Substring(12, transform.name.Length - 12);
	}
	
	public void OnTriggerEnter(Collider other)
	{
		// Only the piece whose name equals the place number counts as in place.
		if (string.Compare(placeNumber, other.transform.name) == 0) {
			other.GetComponent<PuzzlePartTouch>().inPlace = true;
		}
	}

	public void OnTriggerExit(Collider other)
	{
		if (string.Compare(placeNumber, other.transform.name) == 0) {
			other.GetComponent<PuzzlePartTouch>().inPlace = false;
		}		
	}
}
