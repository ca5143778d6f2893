// Unity's part: the scenes' scripted objects with their inspector values, the first scene's start,
// and the player's taps, drags and waits typed one a line on standard input.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Example
{
	public static void Main(string[] args)
	{
		// UTF8Encoding(false) writes no byte order mark, so the first line printed starts with its
		// own text.
		Console.OutputEncoding = new System.Text.UTF8Encoding(false);
		Boot(args);
		string line;
		// Each line read is one command, and the loop ends only when standard input ends.
		while ((line = Console.ReadLine()) != null)
			Execute(line);
	}

	// NAME=value on the command line, else the environment, else the default.
	static string Setting(string[] args, string name, string fallback)
	{
		string arg = args.FirstOrDefault(a => a.StartsWith(name + "="));
		// The first argument that starts with NAME and "=" wins, and its value is the rest after
		// the "=": "LANG=bg_BG.UTF-8" gives "bg_BG.UTF-8". The environment is asked only when no
		// such argument exists.
		return arg != null ? arg.Substring(name.Length + 1) : Environment.GetEnvironmentVariable(name) ?? fallback;
	}

	/// <summary>Starts the game anew in its first scene.</summary>
	public static void Boot(params string[] args)
	{
		// Resetting first lets a second Boot in the same process start from the fields' declared
		// values, with nothing carried over from the earlier run.
		Engine.Reset();
		// The name is matched without regard to case, so "android" works too; a name that
		// RuntimePlatform lacks makes Enum.Parse throw before any scene loads.
		Application.platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), Setting(args, "PLATFORM", "Android"), true);
		// Any value that starts with "bg" counts as Bulgarian. Every other value counts as
		// English.
		Application.systemLanguage = Setting(args, "LANG", "en").StartsWith("bg") ? SystemLanguage.Bulgarian : SystemLanguage.English;
		PlayerPrefs.file = Setting(args, "PREFS", "playerprefs.txt");
		// The default is the "bundles" folder beside the program as a file URI. The trailing slash
		// is added because the bundle base address is expected to end in one.
		Helper.assetBundleURL = Setting(args, "BUNDLES", new Uri(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "bundles")).AbsoluteUri + "/");
		// The builder has to be in place before LoadLevel, because the end of the frame calls it
		// for the pending scene.
		Engine.sceneBuilder = Build;
		Application.LoadLevel("Start");
		// 0.1 s is five frames. The first frame's end builds "Start". The second runs
		// Manager.Start, whose LoadLevel builds "MainMenu" at that frame's end. The third starts
		// the menu's scripts.
		Engine.Run(0.1f);
	}

	/// <summary>
	/// A scene object with one script attached, which Start reaches on the next frame.
	/// </summary>
	static GameObject Add<T>(string name) where T : MonoBehaviour, new()
	{
		GameObject o = new GameObject(name);
		o.AddComponent<T>();
		return o;
	}

	/// <summary>
	/// An object with only a position, used as a place that the scripts look up by name.
	/// </summary>
	static GameObject Spot(string name, float x, float y)
	{
		GameObject o = new GameObject(name);
		o.transform.position = new Vector3(x, y, 0);
		return o;
	}

	static void Changer(string name, string scene)
	{
		// Sets the target scene as the inspector would.
		Add<SceneChanger>(name).GetComponent<SceneChanger>().sceneName = scene;
	}

	/// <summary>Builds a scene's objects that carry the game's scripts; Find makes the rest.</summary>
	public static void Build(string scene)
	{
		// Scenes with no case here, such as "BuyMenu", get no objects of their own; Find makes any
		// object that is asked for.
		switch (scene) {
		case "Start":
			Add<Manager>("Manager");
			Add<Music>("Music").AddComponent<AudioSource>().clip = Resources.Load("mainmenu_music") as AudioClip;
			break;
		case "MainMenu":
			Add<MainMenuLogic>("MainMenu");
			Add<PlayerSelection>("player_male");
			Add<PlayerSelection>("player_female");
			for (int i = 1; i <= 3; i++)
				Add<LevelSelection>("level" + i);
			Add<MusicChanger>("button_music");
			Add<ShowPuzzleMenu>("button_puzzle");
			Changer("button_buy", "BuyMenu");
			break;
		case "Epalki":
			Add<EpalkiLogic>("GameLogic");
			for (int i = 1; i <= 6; i++) {
				Add<EpalkiAppleClick>("apple" + i);
				// Apple i starts at (150·i, 700) and moves to (150·i, 100).
				Spot("apple" + i + "_start", 150 * i, 700);
				Spot("apple" + i + "_target", 150 * i, 100);
			}
			Add<EpalkiRepeatQuestion>("button_repeat");
			new GameObject("image_arrow").AddComponent<UISprite>().enabled = false;
			Changer("button_close", "MainMenu");
			break;
		case "PuzzleMenu":
			Add<PuzzleMenuLogic>("PuzzleMenu");
			for (int i = 1; i <= 21; i++)
				Add<PuzzleSelection>("Sprite" + i).AddComponent<UISprite>().color = new Color(1, 1, 1, 0.4f);
			Changer("button_close", "MainMenu");
			break;
		case "PuzzleGame":
			Add<PuzzleLogic>("GameLogic");
			for (int i = 1; i <= 16; i++) {
				// Pieces are named "1" to "16" and carry a Collider so that they can be dragged.
				// Place i sits on a 4×4 grid 100 units apart: i = 6 gives (100, 100, 0).
				Add<PuzzlePartTouch>("" + i).AddComponent<Collider>();
				Add<PuzzlePlaceTrigger>("PuzzlePlace " + i).transform.position = new Vector3(100 * ((i - 1) % 4), 100 * ((i - 1) / 4), 0);
			}
			for (int i = 0; i < 5; i++)
				Spot("StartPlace " + i, 600, 100 * i - 100);
			Changer("button_close", "PuzzleMenu");
			break;
		}
	}

	static GameObject Existing(string name)
	{
		// Unlike GameObject.Find, gives null for an unknown name instead of making an object.
		return Engine.objects.FirstOrDefault(o => o.name == name);
	}

	/// <summary>Delivers one typed command, as NGUI and the physics would, then runs a frame.</summary>
	public static void Execute(string line)
	{
		string[] words = line.Trim().Split(' ');
		// The name may hold spaces, as in "tap PuzzlePlace 3", so all words after the command are
		// joined back.
		string rest = string.Join(" ", words.Skip(1));
		try {
			switch (words[0]) {
			case "tap":
				GameObject target = Existing(rest);
				if (target == null)
					Console.WriteLine("error: no object " + rest);
				else if (!target.collider.enabled)
					Console.WriteLine(rest + " takes no taps now");
				else
					target.SendMessage("OnClick");
				break;
			case "drag":
				Drag(words);
				break;
			case "wait":
				Engine.Run(float.Parse(rest));
				// A wait runs its own frames: "wait 1" is 50 frames. It returns here so that no
				// extra frame is added.
				return;
			case "show":
				Show();
				break;
			case "prompt":
				UnityPlugin.PromptForNewVersion();
				break;
			default:
				Console.WriteLine("error: commands are tap NAME, drag NAME ONTO, wait SECONDS, show, prompt");
				break;
			}
		} catch (Exception e) {
			Console.WriteLine("error: " + e.Message);
		}
		// Every other command, even a failed one, is followed by one frame so that Start, Update
		// and coroutines can respond.
		Engine.Run(Engine.frameTime);
	}

	static void Drag(string[] words)
	{
		// Each split of the words into two names is tried in turn, and the first split that names
		// two existing objects is used. For "drag 3 PuzzlePlace 5", split 2 gives "3" and
		// "PuzzlePlace 5".
		for (int split = 2; split < words.Length; split++) {
			GameObject piece = Existing(string.Join(" ", words, 1, split - 1));
			GameObject onto = Existing(string.Join(" ", words, split, words.Length - split));
			if (piece == null || onto == null)
				continue;
			piece.SendMessage("OnPress", true);
			// With this camera a world point is its own screen point, so the touch lands right on
			// the target's position before OnDrag reads it.
			UICamera.currentCamera = GameObject.Find("Camera").camera;
			UICamera.currentTouch.pos = UICamera.currentCamera.WorldToScreenPoint(onto.transform.position);
			piece.SendMessage("OnDrag", new Vector2(0, 0));
			// The trigger is entered before the release, so the place knows the piece when
			// OnPress(false) arrives.
			onto.SendMessage("OnTriggerEnter", piece.collider);
			piece.SendMessage("OnPress", false);
			return;
		}
		Console.WriteLine("error: drag takes two objects' names");
	}

	static void Show()
	{
		Console.WriteLine("scene " + Application.loadedLevelName + ", music " + Music.audioSource.clip.name + (Music.audioSource.enabled ? " playing" : " off"));
		foreach (GameObject o in Engine.objects) {
			string text = o.name + " " + o.transform.position;
			foreach (Component c in o.components) {
				UISprite s = c as UISprite;
				UILabel l = c as UILabel;
				UITexture t = c as UITexture;
				if (s != null)
					text += string.Format(" sprite \"{0}\" alpha {1:0.##}{2}{3}", s.spriteName, s.color.a, s.enabled && s.color.a > 0 ? "" : " hidden", s.fillAmount < 1 ? " filled " + s.fillAmount : "");
				if (l != null)
					text += " label \"" + l.text + "\"" + (l.enabled ? "" : " hidden");
				if (t != null)
					text += " texture " + (t.mainTexture ? t.mainTexture.name : "none") + (t.enabled ? "" : " hidden");
				if (c is Collider && !((Collider)c).enabled)
					text += " takes no taps";
			}
			Console.WriteLine(text);
		}
	}
}
