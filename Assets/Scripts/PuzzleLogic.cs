/*
 * Runs one 16-part puzzle. Start points the scene sprites at shared atlases and launches Init,
 * which gets the puzzle's asset bundle from cache or by download, shows its texture and atlas, and
 * stacks every part on start spot 0. AnimatePuzzlesFall then deals random parts into four holding
 * spots. Each time a part is placed, PuzzlePartTouch calls GetAnotherPart to fade a new part into
 * the freed spot, and after 16 placements GameOver shows the finished picture. isClickForbidden is
 * shared with the parts, so drags are blocked during the fall and only one part moves at a time.
 */
using UnityEngine;
using System.Collections;

// Logica puzzelului.
public class PuzzleLogic : MonoBehaviour
{
	public bool isClickForbidden = false;
	
	private UITexture puzzleBackground;
	private GameObject[] parts = new GameObject[16];
	/// <summary>
	/// Part indices 0–15 not yet dealt; TakePart removes each one once, so no part is dealt twice.
	/// </summary>
	private ArrayList remainingParts = new ArrayList();
	/// <summary>
	/// Index 0 is the pile where undealt parts wait; indices 1–4 are the holding spots for spot
	/// numbers 0–3.
	/// </summary>
	private GameObject[] startSpot = new GameObject[5];
	private Camera cam;
	private AssetBundle bundle;
	private string url;
	private bool forceDownload = false;

	/// <summary>
	/// Decremented once per GetAnotherPart call, whether or not a new part was dealt.
	/// </summary>
	private int partsToPlace = 16;
	/// <summary>
	/// Only AnimatePuzzlesFall reads or sets this; later refills reuse the spot a part leaves.
	/// </summary>
	private bool[] isSpotTaken = new bool[4];
	private int freeSpots = 4;

	// Use this for initialization
	void Start()
	{
		GameObject.Find("Background").GetComponent<UISprite>().atlas = Manager.progressAtlas;
		GameObject.Find("Foreground").GetComponent<UISprite>().atlas = Manager.progressAtlas;
		GameObject.Find("internet_required").GetComponent<UISprite>().atlas = Manager.progressAtlas;
		GameObject.Find("image_bravo").GetComponent<UISprite>().atlas = Manager.iconAtlas;		

		Helper.Run(Init());
	}

	void OnDisable()
	{
		// url stays null until Init builds it, so a scene left before Init ran unloads nothing.
		if (url != null) {
			AssetBundleManager.Unload(url, Manager.assetVersion, true);
		}
	}

	void ShowInternetRequired(bool show)
	{
		GameObject internetRequired = GameObject.Find("internet_required");
		internetRequired.GetComponent<UISprite>().enabled = show;
	}

	IEnumerator Init()
	{
		// The notice stays visible unless the texture loads; only a successful load hides it.
		ShowInternetRequired(true);
		GameObject.Find("Manager").GetComponent<Manager>().ShowProgress(false, 0);
		// For currentPuzzle 3 this gives the base URL followed by "puzzle3_", the platform name
		// and ".unity3d".
		url = string.Format("{0}puzzle{1}_{2}.unity3d", Helper.GetAssetBundleURL(), Manager.currentPuzzle, Helper.GetAssetBundlePlatform());
		bundle = AssetBundleManager.getAssetBundle(url, Manager.assetVersion);

		if (!bundle) {
			// Download bundle begin
			StartCoroutine(AssetBundleManager.downloadAssetBundle(url, Manager.assetVersion, forceDownload));
			
			WWW www = AssetBundleManager.www;
			// While the download runs, the progress bar is polled every 0.1 s and the close button
			// is disabled. A null request, a finished request or any exception ends the loop.
			if (www != null) {
				bool done = false;
				GameObject.Find("button_close").collider.enabled = false;
				while (!done) {
					
					try {
						if (www == null || www.isDone) {
							done = true;
						} else if (www.progress > 0) {
							GameObject.Find("Manager").GetComponent<Manager>().ShowProgress(true, www.progress);
						}
					} catch (System.Exception) {
						done = true;
					}
					yield return new WaitForSeconds(0.1f);				
				}
				GameObject.Find("button_close").collider.enabled = true;
				GameObject.Find("Manager").GetComponent<Manager>().ShowProgress(false, 0);
			}
			// Download bundle end
			bundle = AssetBundleManager.getAssetBundle(url, Manager.assetVersion);
		}

		GameObject.Find("button_close").collider.enabled = true;
		
		// Any failure, such as a bundle still missing after the download, is swallowed. The notice
		// then stays on screen and no parts are dealt.
		try {
			puzzleBackground = GameObject.Find("puzzle").GetComponent<UITexture>();
			Texture texture = bundle.Load("" + Manager.currentPuzzle) as Texture;
			puzzleBackground.enabled = true;
			puzzleBackground.mainTexture = texture;
			ShowInternetRequired(false);

			UIAtlas prefabAtlas = (bundle.Load("puzzleAtlas" + Manager.currentPuzzle) as GameObject).GetComponent<UIAtlas>();
			if(prefabAtlas == null) {
				Debug.LogError("Cannot find atlas puzzleAtlas" + Manager.currentPuzzle);
			}

			for (int i = 0; i < 5; i++) {
				startSpot[i] = GameObject.Find("StartPlace " + i);
			}
			for (int i = 0; i < 16; i++) {
				remainingParts.Add(i);
				// Scene objects named "1" to "16" map to parts[0] to parts[15].
				parts[i] = GameObject.Find("" + (i + 1));
				// 190 is the resting size; PuzzlePartTouch enlarges a dragged part and GetBack
				// restores this size.
				parts[i].transform.localScale = new Vector3(190, 190, 1);
				parts[i].GetComponent<UISprite>().atlas = prefabAtlas;
				parts[i].transform.position = startSpot[0].transform.position;		
			}
			for (int i = 0; i < 4; i++) {
				isSpotTaken[i] = false;
			}
			cam = GameObject.Find("Camera").camera;
			
			if (Manager.player == 0) {
				Helper.ChangeSprite("image_player", "tornado1");
			} else {
				Helper.ChangeSprite("image_player", "tornado2");
			}		

			Helper.Run(AnimatePuzzlesFall());
		} catch(System.Exception) {
		}
	}
		
	/// <summary>
	/// Example: 4 parts are dealt at the start, leaving 12. The first 12 placements each deal one
	/// of them, and the last 4 find the pool empty (TakePart returns -1). The 16th call brings
	/// partsToPlace to 0 and starts GameOver.
	/// </summary>
	public void GetAnotherPart(int spot)
	{
		int part = TakePart();
		if (part >= 0) {
			parts[part].GetComponent<PuzzlePartTouch>().spot = spot;
			parts[part].GetComponent<PuzzlePartTouch>().partNumber = part;
			// The new part appears fully transparent at its holding spot and fades to opaque over
			// 0.8 s instead of moving.
			parts[part].GetComponent<UISprite>().color = new Color(1, 1, 1, 0);
			parts[part].transform.position = GetTargetPosition(part, spot);
			ColorAnimation animation = parts[part].AddComponent<ColorAnimation>();
			if (animation != null) {
				animation.duration = 0.8f;
				animation.targetColor = new Color(1, 1, 1, 1);
				animation.pingPong = false;
				animation.looping = false;
				animation.Animate();
			}
		}
		
		partsToPlace--;
		if (partsToPlace <= 0) {
			Helper.Run(GameOver());
		}
	}

	/// <summary>
	/// Swaps the background for the puzzle's "visible" texture if the bundle has one, hides all
	/// parts, and fades in the player and bravo images. It then plays voice clips 2 s apart: the
	/// "_1" bravo clip when the language starts with "en", and the "_m" clips for player 0 or "_f"
	/// for any other player.
	/// </summary>
	IEnumerator GameOver()
	{
		Texture texture = bundle.Load("visible" + Manager.currentPuzzle) as Texture;
		if (texture != null) {
			puzzleBackground.mainTexture = texture;
		}
		for (int i = 0; i < 16; i++) {
			parts[i].GetComponent<UISprite>().enabled = false;
		}
		Sound.Play("claps_sound");
		Helper.ChangeSpriteColor("image_player", new Color(1, 1, 1, 0));
		ColorAnimation animation = ColorAnimation.Create("image_player");
		if (animation != null) {
			animation.duration = 1.5f;
			animation.targetColor = new Color(1, 1, 1, 1);
			animation.pingPong = false;
			animation.looping = false;
			animation.Animate();
		}		

		Helper.ChangeSpriteColor("image_bravo", new Color(1, 1, 1, 0));
		animation = ColorAnimation.Create("image_bravo");
		if (animation != null) {
			animation.duration = 1.5f;
			animation.targetColor = new Color(1, 1, 1, 1);
			animation.pingPong = false;
			animation.looping = false;
			animation.Animate();
		}
		Sound.Play("player_sound");
		yield return new WaitForSeconds(2);
		if (Manager.language.StartsWith("en")) {
			if (Manager.player == 0) {
				Sound.Play("bravo_sound_1_m");
			} else {
				Sound.Play("bravo_sound_1_f");
			}
		} else {
			if (Manager.player == 0) {
				Sound.Play("bravo_sound_m");
			} else {
				Sound.Play("bravo_sound_f");
			}
		}
		yield return new WaitForSeconds(2);
		if (Manager.player == 0) {
			Sound.Play("puzzle_end_all_sound_m");
		} else {
			Sound.Play("puzzle_end_all_sound_f");
		}
	}

	// Animatia la inceput cu caderea bucatelor in loc.
	IEnumerator AnimatePuzzlesFall() 
	{	
		isClickForbidden = true;
		while (freeSpots > 0) {
			int partNumber = TakePart();
			
			int spotToFill = -1;
			for (int i = 3; i >= 0; i--) {
				if (isSpotTaken[i] == false) {
					spotToFill = i;
					break;
				}
			}
			if (spotToFill >= 0) {
				freeSpots--;
				isSpotTaken[spotToFill] = true;

				Hashtable args = new Hashtable();
				args.Add("position", GetTargetPosition(partNumber, spotToFill));
				args.Add("speed", 1f);
				args.Add("easetype", "linear");
				
				iTween.MoveTo(parts[partNumber], args);
				
				// The part records its spot and number so it can return there or free the spot
				// later.
				parts[partNumber].GetComponent<PuzzlePartTouch>().spot = spotToFill;
				parts[partNumber].GetComponent<PuzzlePartTouch>().partNumber = partNumber;
				yield return new WaitForSeconds(1);
			}
		}
		isClickForbidden = false;
	}

	/// <summary>
	/// Projects the holding spot to screen space and shifts the listed part numbers left by 4 *
	/// scale pixels, where scale = 10 * Screen.width / 1024. At 1024 px the shift is 40 px; at 2048
	/// px it is 80 px. spot must be 0–3, because it indexes startSpot[spot + 1].
	/// </summary>
	public Vector3 GetTargetPosition(int partNumber, int spot)
	{
		float scale = 10 * (((float) Screen.width) / 1024);
		Vector3 position = cam.WorldToScreenPoint(startSpot[spot+1].transform.position);
		if (partNumber == 1 || partNumber == 2 || partNumber == 3 ||
			partNumber == 7 || partNumber == 11 || partNumber == 13 || partNumber == 14 || partNumber == 15) {
			position += new Vector3(-4 * scale, 0, 0);
		}
		return cam.ScreenToWorldPoint(position);
	}

	/// <summary>
	/// Picks a random remaining index (Unity's int Random.Range excludes the upper bound) and
	/// removes it. With [5, 9, 12] and index 1, it returns 9 and leaves [5, 12]; an empty pool
	/// gives -1.
	/// </summary>
	public int TakePart()
	{
		if (remainingParts.Count == 0) {
			return -1;
		}
		int index = Random.Range(0, remainingParts.Count);
		if (remainingParts[index] == null) {
			return -1;
		}
		int part = (int) remainingParts[index];
		remainingParts.RemoveAt(index);
		return part;
	}
	
	// Update is called once per frame
	void Update()
	{	
	}
}
