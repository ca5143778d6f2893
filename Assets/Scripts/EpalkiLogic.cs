/*
 * Runs one level of the apple quiz. Start reads the level from Manager to size the round and finds
 * the six apple objects with their start and target spots. Create then fills the sixteen question
 * entries in the player's language and starts the first round. Each StartNextRound call resets the
 * apples, drops them, asks one question drawn from remainingApples, and labels the shown apples
 * with entries drawn from levelApples, making sure one of them matches. When remainingApples is
 * already empty at the start of a call, the level counts as finished and the game returns to the
 * main menu; an optional tutorial coroutine clicks a wrong apple and then the right one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EpalkiLogic : MonoBehaviour {
	/// <summary>
	/// Holds one question: number ties the apple sprite name and the question sound to it, while
	/// keyword and question are the two label texts.
	/// </summary>
	public class AppleInfo {
		public int number;
		public string keyword;
		public string question;
		
		public AppleInfo(int number, string keyword, string question) {
			this.number = number;
			this.keyword = keyword;
			this.question = question;
		}
	}
	
	/// <summary>
	/// Counts rounds started in this level; only the value 0 makes StartNextRound fill
	/// remainingApples, so resetting it mid-level would refill the question pool.
	/// </summary>
	public int round = 0;
	public int applesCount = 3; // number of apples in game
	/// <summary>
	/// Only the first questionsCount entries of allApples take part; with the values set in Start
	/// this is 6, 12 or 16, never fewer than applesCount, which DrawApples needs.
	/// </summary>
	public int questionsCount = 6; // number of questions
	
	/// <summary>
	/// All sixteen questions in list order, refilled by Create.
	/// </summary>
	private ArrayList allApples = new ArrayList();
	/// <summary>
	/// Candidates for the apple labels; refilled every round and drawn without replacement, so
	/// labels within one round never repeat.
	/// </summary>
	private ArrayList levelApples = new ArrayList();
	/// <summary>
	/// Questions not yet asked in this level; it shrinks by one per round, and finding it empty
	/// ends the level.
	/// </summary>
	private ArrayList remainingApples = new ArrayList();
	
	/// <summary>
	/// Set when DrawApples happens to put the current question on an apple, so StartNextRound need
	/// not force it onto one.
	/// </summary>
	public bool isQuestionDrawn = false;
	public int applesDrawn = 0;
	public AppleInfo currentQuestion = null;
	/// <summary>
	/// Raised while the apples fall and during the tutorial, and cleared once a question is shown.
	/// </summary>
	public bool isClickForbidden = false;
	
	// references
	private UILabel questionLabel;
	private UILabel keywordLabel;
	private UILabel questionsLeftLabel;
	private UILabel puzzlesLabel;
	private UISprite repeatButton;
	private GameObject imageArrow;
	
	// apple game objects
	private GameObject[] apple = new GameObject[6];
	private GameObject[] startSpot = new GameObject[6];
	private GameObject[] endSpot = new GameObject[6];
	
	// image bundles
	private Hashtable bundles = new Hashtable();
	
	// initial setup
	private void Start() {
		GameObject.Find("image_bravo").GetComponent<UISprite>().atlas = Manager.iconAtlas;
		
		// select player
		if (Manager.player == 0)
			Helper.ChangeSprite("image_player", "tornado1");
		else
			Helper.ChangeSprite("image_player", "tornado2");
		
		// The puzzle button looks active only once level 2 is unlocked.
		if (Manager.levelsUnlocked > 1) {
			Helper.ChangeSprite("button_puzzle", "puzzle_active");
		} else {
			Helper.ChangeSprite("button_puzzle", "puzzle_inactive");	
		}
		
		questionLabel = GameObject.Find("label_question").GetComponent<UILabel>();
		keywordLabel = GameObject.Find("label_keyword").GetComponent<UILabel>();
		questionsLeftLabel = GameObject.Find("label_questions_left").GetComponent<UILabel>();
		puzzlesLabel = GameObject.Find("label_puzzles").GetComponent<UILabel>();
		puzzlesLabel.text = "" + Manager.puzzlesUnlocked + "/21";

		imageArrow = GameObject.Find("image_arrow");
		repeatButton = GameObject.Find("button_repeat").GetComponent<UISprite>();
		repeatButton.enabled = false;
		
		// Levels other than 1 to 3 keep the field defaults of 3 apples and 6 questions.
		switch (Manager.currentLevel) {
			case 1: applesCount = 3; questionsCount = 6; break;
			case 2: applesCount = 4; questionsCount = 12; break;
			case 3: applesCount = 6; questionsCount = 16; break;
		}
		
		// All six slots are looked up even when fewer apples play, because MoveApplesUp resets all
		// six.
		for (int i = 0; i < 6; i++) {
			apple[i] = GameObject.Find("apple" + (i + 1));
			startSpot[i] = GameObject.Find("apple" + (i + 1) + "_start");
			endSpot[i] = GameObject.Find("apple" + (i + 1) + "_target");
		}

		Create(questionsCount);
	}
	
	/// <summary>
	/// Rebuilds allApples with sixteen entries, English when the language code starts with "en" and
	/// the other set otherwise, then starts the first round as a coroutine.
	/// </summary>
	private void Create(int number) {
		allApples.Clear();
		if (Manager.language.StartsWith("en")) {
			allApples.Add(new AppleInfo(1, "JEALOUS", "I АМ"));
			allApples.Add(new AppleInfo(2, "GLAD", "I АМ"));
			allApples.Add(new AppleInfo(3, "ANGRY !", "I АМ"));
			allApples.Add(new AppleInfo(4, "I АМ SHY", "SOMETIMES"));
			allApples.Add(new AppleInfo(5, "I FEEL SAD", "SOMETIMES"));
			allApples.Add(new AppleInfo(6, "LOVING!", "I AM"));
			allApples.Add(new AppleInfo(7, "HAPPY I AM !", "LOOK AT HOW"));
			allApples.Add(new AppleInfo(8, "EXHAUSTED", "UH... NOW I AM"));
			allApples.Add(new AppleInfo(9, "CURIOUS", "I AM"));
			allApples.Add(new AppleInfo(10, "GUILTY", "I FEEL"));
			allApples.Add(new AppleInfo(11, "PEACEFUL", "NOW I FEEL"));
			allApples.Add(new AppleInfo(12, "DISTRACTED", "TODAY I FEEL"));
			allApples.Add(new AppleInfo(13, "SCARED !", "NOW I AM"));
			allApples.Add(new AppleInfo(14, "CONFUSED I AM...", "LOOK AT HOW"));
			allApples.Add(new AppleInfo(15, "WRATHFUL !", "BEWARE... I AM"));
			allApples.Add(new AppleInfo(16, "SLEEPY", "I FEEL"));
		} else {
			allApples.Add(new AppleInfo(1, "ЗАВИСТЛИВ", "СЕГА СЪМ"));
			allApples.Add(new AppleInfo(2, "ДОВОЛЕН", "АЗ СЪМ"));
			allApples.Add(new AppleInfo(3, "СЪРДИТ", "СЕГА ПЪК СЪМ"));
			allApples.Add(new AppleInfo(4, "СРАМЕЖЛИВ", "ПОНЯКОГА СЪМ"));
			allApples.Add(new AppleInfo(5, "ТЪЖЕН", "СЛУЧВА СЕ И ДА СЪМ"));
			allApples.Add(new AppleInfo(6, "ОБИЧАЩ", "АЗ СЪМ"));
			allApples.Add(new AppleInfo(7, "ЩАСТЛИВ", "ВИЖ КОЛКО СЪМ"));
			allApples.Add(new AppleInfo(8, "ИЗТОЩЕН", "УУУУУФ, СЕГА СЪМ"));
			allApples.Add(new AppleInfo(9, "ЛЮБОПИТЕН", "АЗ СЪМ"));
			allApples.Add(new AppleInfo(10, "ВИНОВЕН", "ЧУВСТВАМ СЕ"));
			allApples.Add(new AppleInfo(11, "СПОКОЕН", "СЕГА СЪМ"));
			allApples.Add(new AppleInfo(12, "РАЗСЕЯН", "ДНЕС СЪМ"));
			allApples.Add(new AppleInfo(13, "УПЛАШЕН", "СЕГА СЪМ"));
			allApples.Add(new AppleInfo(14, "ОБЪРКАН", "ВИЖ МЕ КОЛКО СЪМ"));
			allApples.Add(new AppleInfo(15, "ГНЕВЕН", "ВНИМАВАЙТЕ, СЕГА СЪМ"));
			allApples.Add(new AppleInfo(16, "СЪНЛИВ", "МММ... СЕГА СЪМ"));
		}
		Helper.Run(StartNextRound());
	}
	
	/// <summary>
	/// Removes and returns a random entry from remainingApples when the flag is true, or from
	/// levelApples when it is false; returns null when that list is empty. With 4 entries,
	/// Random.Range(0, 4) yields an index from 0 to 3, because the int overload excludes the upper
	/// bound.
	/// </summary>
	public AppleInfo TakeApple(bool fromRemaining) {
		AppleInfo result = null;
		
		if (fromRemaining) {
			if (remainingApples.Count == 0)
				return null;
			
			int theIndex = Random.Range(0, remainingApples.Count);
			if (remainingApples[theIndex] == null)
				return null;
			
			result = remainingApples[theIndex] as AppleInfo;
			remainingApples.RemoveAt(theIndex);
		} else {
			if (levelApples.Count == 0)
				return null;
			
			int theIndex = Random.Range(0, levelApples.Count);
			if (levelApples[theIndex] == null)
				return null;
			
			result = levelApples[theIndex] as AppleInfo;
			levelApples.RemoveAt(theIndex);
		}
		
		return result;
	}
	
	private void OnDisable() {
		foreach (DictionaryEntry de in bundles) {
			if (de.Value != null) {
				string theURL = string.Format("{0}emotions_{1}_{2}.unity3d", Helper.GetAssetBundleURL(), de.Key, Helper.GetAssetBundlePlatform());
				if (theURL != null)
					AssetBundleManager.Unload(theURL, Manager.assetVersion, true);
			}
		}
	}
	
	/// <summary>
	/// Runs one round per call, or finishes the level once every question has been asked. For
	/// example, on level 1 remainingApples starts with 6 entries; six calls ask one question each,
	/// and the seventh call finds the list empty and awards completion.
	/// </summary>
	public IEnumerator StartNextRound() {
		// create a level
		levelApples = allApples.GetRange(0, questionsCount).Clone() as ArrayList;
		// The question pool is filled only on the first round; later rounds keep drawing down the
		// same list.
		if (round == 0)
			remainingApples = levelApples.Clone() as ArrayList;
		
		
		// The apples go back to their start spots before the fall animation moves them down again.
		MoveApplesUp();
		
		// Indices of the chosen fruits. Each apple gets the atlas of a random one, with repeats
		// allowed, and keeps its current atlas when none is chosen. Sprite "0" leaves an apple
		// unlabeled until DrawApples names it.
		ArrayList chosen = new ArrayList();
		for (int i = 0; i < 16; ++i)
			if (Manager.chosen[i])
				chosen.Add(i);
		
		for (int i = 0; i < applesCount; ++i) {
			if (chosen.Count > 0) {
				int index = Random.Range(0, chosen.Count);
				string name = Manager.fruitNames[(int)chosen[index]];
				
				GameObject emotion = Resources.Load(name + "_atlas") as GameObject;
				apple[i].GetComponent<UISprite>().atlas = emotion.GetComponent<UIAtlas>();
			}
			apple[i].GetComponent<UISprite>().spriteName = "0";
		}
		
		if (remainingApples.Count == 0) {
			// The puzzle count caps at 21, and unlockedPuzzle is left set so the main menu flashes
			// the puzzle icon.
			if (Manager.puzzlesUnlocked < 21) {
				Manager.unlockedPuzzle = true;
				Manager.puzzlesUnlocked++;
			}
			
			// Only the next level is unlocked, and levelsUnlocked is never lowered if it is
			// already higher.
			if (Manager.currentLevel == 1 && Manager.levelsUnlocked < 2) {
				Manager.levelsUnlocked = 2;
			} else if (Manager.currentLevel == 2 && Manager.levelsUnlocked < 3) {
				Manager.levelsUnlocked = 3;
			}
		 
			if (Manager.currentLevel == 3) {
				Manager.finishedAllLevels = true;
			}
				
			Sound.Play("claps_sound");			
			questionsLeftLabel.text = "";
			repeatButton.enabled = false;
			if (Manager.language.StartsWith("en")) {
				questionLabel.text = "YOU FINISHED THE LEVEL!";
				keywordLabel.text = "CONGRATS!!!";
			} else {
				questionLabel.text = "ЗАВЪРШИХТЕ НИВОТО!";
				keywordLabel.text = "БРАВО!!!";
			}
			
			
			
			puzzlesLabel.text = "" + Manager.puzzlesUnlocked + "/21";
			GameObject buttonPuzzle = GameObject.Find("button_puzzle");
			UISprite spritePuzzle = buttonPuzzle.GetComponent<UISprite>();
			spritePuzzle.spriteName = "puzzle_active";
			
			// Progress is saved before the 2-second pause and the return to MainMenu.
			Manager.SaveData();
			
			yield return new WaitForSeconds(2.0f);
			Helper.Run(SceneChanger.ChangeScene("MainMenu", false));
		} else {
			round++;
			
			Helper.ChangeSpriteColor("image_player", new Color(1, 1, 1, 0));
			Helper.ChangeSpriteColor("image_bravo", new Color(1, 1, 1, 0));
			
			repeatButton.enabled = false;
			// Clicks stay blocked and the labels stay empty while the apples fall.
			isClickForbidden = true;
			questionLabel.text = "";
			keywordLabel.text = "";
			isQuestionDrawn = false;
			applesDrawn = 0;
			
			// This count is shown before TakeApple removes this round's question, so it includes
			// that question: the first round of level 1 shows 6.
			questionsLeftLabel.text = ""+remainingApples.Count;
			AnimateApplesFall();
			
			// The wait matches the 2-second fall, so the labels appear once the apples land.
			yield return new WaitForSeconds(2.0f);
			
			// remainingApples was checked non-empty above, so a question is returned here.
			currentQuestion = TakeApple(true);
			
			DrawApples();
			
			// If none of the drawn labels matched, one random apple is relabeled with the
			// question, replacing whatever label it had.
			if (!isQuestionDrawn)
				apple[Random.Range(0, applesCount)].GetComponent<UISprite>().spriteName = ""+currentQuestion.number;
			
			questionLabel.text = currentQuestion.question;
			keywordLabel.text = currentQuestion.keyword;
			// Sound names end in the question number, as the sprite names do.
			Sound.Play("question_sound_" + currentQuestion.number);
			
			repeatButton.enabled = true;
			isClickForbidden = false;
			
			if (Manager.isTutorial)
				Helper.Run(StartTutorial());
		}
	}
	
	/// <summary>
	/// Demonstrates a turn. After 4 seconds it points the arrow at the first apple not showing the
	/// question number and clicks it. Five seconds later, unless the tutorial was stopped
	/// meanwhile, it points at and clicks the first matching apple, then ends the tutorial. Either
	/// search falls back to apple 0 when nothing qualifies.
	/// </summary>
	private IEnumerator StartTutorial() {
		isClickForbidden = true;
		yield return new WaitForSeconds(4.0f);
		Camera cam = GameObject.Find("Camera").camera;
		int wrongApple = 0;
		for (int i = 0; i < applesCount; i++) {
			if (string.Compare(apple[i].GetComponent<UISprite>().spriteName, "" + currentQuestion.number) != 0) {
				wrongApple = i;
				break;
			}
		}
		
		Vector3 targetPosition = cam.WorldToScreenPoint(apple[wrongApple].transform.position);
		// The 150-pixel lift is sized for a 1024-wide screen and scales with the width: on a
		// 2048-pixel screen the arrow sits 300 pixels above the apple.
		float ratio = Screen.width/1024.0f;
		
		targetPosition += new Vector3(0, 150 * ratio, 0);
		// ScreenToWorldPoint reuses the z that WorldToScreenPoint returned, so the arrow stays at
		// the apple's depth.
		targetPosition = cam.ScreenToWorldPoint(targetPosition);
		
		imageArrow.transform.position = targetPosition;
		imageArrow.GetComponent<UISprite>().enabled = true;
		
		yield return new WaitForSeconds(2.0f);
		
		apple[wrongApple].GetComponent<EpalkiAppleClick>().SimulateClick();
		
		yield return new WaitForSeconds(5.0f);
		
		// StopTutorial may have run during the wait, in which case the second demonstration is
		// skipped.
		if (!Manager.isTutorial)
			yield break;
		
		int rightApple = 0;
		for (int i = 0; i < applesCount; i++) {
			if (string.Compare(apple[i].GetComponent<UISprite>().spriteName, "" + currentQuestion.number) == 0) {
				rightApple = i;
				break;
			}
		}
		
		targetPosition = cam.WorldToScreenPoint(apple[rightApple].transform.position);
		targetPosition += new Vector3(0, 150 * ratio, 0);
		targetPosition = cam.ScreenToWorldPoint(targetPosition);
		
		imageArrow.transform.position = targetPosition;
		
		yield return new WaitForSeconds(2.0f);
		apple[rightApple].GetComponent<EpalkiAppleClick>().SimulateClick();
		
		yield return new WaitForSeconds(3.6f);
		StopTutorial();
	}
	
	/// <summary>
	/// Unblocks clicks, hides the arrow and saves, so the tutorial stays off on later plays.
	/// </summary>
	public void StopTutorial() {
		isClickForbidden = false;
		Manager.isTutorial = false;
		imageArrow.GetComponent<UISprite>().enabled = false;
		Manager.SaveData();
	}
	
	/// <summary>
	/// Tweens each playing apple to its target spot over 2 seconds with a bounce, and stops at the
	/// first apple that was not found.
	/// </summary>
	private void AnimateApplesFall() {
		for (int i = 0; i < applesCount; ++i) {
			if (apple[i] == null)
				return;
			
			Hashtable args = new Hashtable();
			args.Add("position", endSpot[i].transform.position);
			args.Add("time", 2.0f);
			args.Add("easetype", "easeOutBounce");
			iTween.MoveTo(apple[i], args);								
		}
	}
	
	/// <summary>
	/// Labels each playing apple with a distinct entry from levelApples and notes whether the
	/// current question was among them; levelApples must hold at least applesCount entries.
	/// </summary>
	private void DrawApples() {
		for (int i = 0; i < applesCount; i++) {
			if (apple[i] == null)
				return;
			
			AppleInfo newAppleInfo = TakeApple(false);

			apple[i].GetComponent<UISprite>().spriteName = ""+newAppleInfo.number;
			if (newAppleInfo.number == currentQuestion.number)
				isQuestionDrawn = true;
		}
	}
	
	/// <summary>
	/// Snaps all six apples, including any not in play, back to their start spots without
	/// animation.
	/// </summary>
	private void MoveApplesUp() {
		for (int i = 0; i < 6; i++) {
			if (apple[i] == null)
				return;
			
			apple[i].transform.position = startSpot[i].transform.position;
		}
	}
	
	private void Update() {		
	}
}
