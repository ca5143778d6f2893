using UnityEngine;

/// <summary>
/// The game's state, kept across scenes and saved with PlayerPrefs; its object starts the game.
/// </summary>
public class Manager : MonoBehaviour {
	public static int player = -1;
	public static bool isPlayerChosen = false;
	public static int levelsUnlocked = 1;
	public static int currentLevel = 1;
	public static int puzzlesUnlocked = 0;
	public static int currentPuzzle = 1;
	public static bool unlockedPuzzle = false;
	public static bool finishedAllLevels = false;
	public static bool isTutorial = false;
	public static bool isMusicOn = true;
	public static bool isBuying = false;
	public static bool collectionClicked = false;
	public static string language = "en";
	public static int assetVersion = 1;
	
	// Each fruit has its "<name>_atlas" of emotion faces; the first comes with the game.
	public static string[] fruitNames = {
		"apple", "pear", "plum", "cherry", "peach", "apricot", "lemon", "orange",
		"banana", "grape", "strawberry", "raspberry", "watermelon", "melon", "kiwi", "fig"
	};
	public static bool[] chosen = {
		true, false, false, false, false, false, false, false,
		false, false, false, false, false, false, false, false
	};
	
	public static UIAtlas iconAtlas;
	public static UIAtlas progressAtlas;
	
	private void Start() {
		DontDestroyOnLoad(gameObject);
		language = Application.systemLanguage == SystemLanguage.Bulgarian ? "bg" : "en";
		iconAtlas = (Resources.Load("icons_" + language) as GameObject).GetComponent<UIAtlas>();
		progressAtlas = (Resources.Load("progress_" + language) as GameObject).GetComponent<UIAtlas>();
		LoadData();
		UnityPlugin.Init();
		Application.LoadLevel("MainMenu");
	}
	
	public static void SaveData() {
		PlayerPrefs.SetInt("game1_player", player);
		PlayerPrefs.SetInt("game1_levels", levelsUnlocked);
		PlayerPrefs.SetInt("game1_puzzles", puzzlesUnlocked);
		PlayerPrefs.SetInt("game1_finished", finishedAllLevels ? 1 : 0);
		PlayerPrefs.SetInt("game1_music", isMusicOn ? 1 : 0);
		PlayerPrefs.SetInt("game1_tutorial", isTutorial ? 1 : 0);
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Reads the saved state; what was never saved keeps its value.
	/// </summary>
	public static void LoadData() {
		player = PlayerPrefs.GetInt("game1_player", player);
		levelsUnlocked = PlayerPrefs.GetInt("game1_levels", levelsUnlocked);
		puzzlesUnlocked = PlayerPrefs.GetInt("game1_puzzles", puzzlesUnlocked);
		finishedAllLevels = PlayerPrefs.GetInt("game1_finished", finishedAllLevels ? 1 : 0) == 1;
		isMusicOn = PlayerPrefs.GetInt("game1_music", isMusicOn ? 1 : 0) == 1;
		isTutorial = PlayerPrefs.GetInt("game1_tutorial", isTutorial ? 1 : 0) == 1;
	}
	
	/// <summary>
	/// The fruit collections owned: the first comes with the game, the others are bought.
	/// </summary>
	public static int GetBoughtCount() {
		int count = 1;
		for (int i = 1; i < fruitNames.Length; i++)
			if (Billing.IsPurchased(fruitNames[i]))
				count++;
		return count;
	}
	
	/// <summary>
	/// Shows or hides the download bar and fills it to progress (0 to 1).
	/// </summary>
	public void ShowProgress(bool show, float progress) {
		GameObject.Find("Background").GetComponent<UISprite>().enabled = show;
		UISprite foreground = GameObject.Find("Foreground").GetComponent<UISprite>();
		foreground.enabled = show;
		foreground.fillAmount = progress;
	}
}
