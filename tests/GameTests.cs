// What the game does, played through the example's scenes and commands.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests : IDisposable
{
	/// <summary>
	/// Each test gets its own saved-state file, and Dispose deletes it afterwards.
	/// </summary>
	readonly string prefs = Path.GetTempFileName();
	readonly StringWriter output = new StringWriter();

	/// <summary>
	/// Everything the game prints goes to this writer, so the tests can check sounds and messages.
	/// </summary>
	public GameTests() { Console.SetOut(output); }

	public void Dispose() { File.Delete(prefs); }

	/// <summary>
	/// The test's settings come first, and Setting takes the first match, so a given LANG or
	/// PLATFORM beats the defaults added after it.
	/// </summary>
	void Start(params string[] settings) { Example.Boot(settings.Concat(new[] { "PREFS=" + prefs, "LANG=en", "PLATFORM=Android" }).ToArray()); }

	// A player who has chosen the male player and finished the tutorial.
	void StartSaved(string saved = "") { File.WriteAllText(prefs, "game1_player=0\ngame1_tutorial=0\n" + saved); Start(); }

	void Do(params string[] lines) { foreach (string line in lines) Example.Execute(line); }

	/// <summary>
	/// Clearing the writer after each read means the next check sees only what was printed since.
	/// </summary>
	string Said() { string said = output.ToString(); output.GetStringBuilder().Clear(); return said; }

	/// <summary>
	/// Find makes an object that is missing, and GetComponent adds a UISprite that is missing, so
	/// this never gives null.
	/// </summary>
	static UISprite Sprite(string name) { return GameObject.Find(name).GetComponent<UISprite>(); }

	static EpalkiLogic Apples { get { return GameObject.Find("GameLogic").GetComponent<EpalkiLogic>(); } }

	static string Apple(bool right)
	{
		// Finds the first apple whose face does or does not match the asked emotion's number, as
		// right asks.
		return "apple" + Enumerable.Range(1, Apples.applesCount).First(i => (Sprite("apple" + i).spriteName == "" + Apples.currentQuestion.number) == right);
	}

	/// <summary>
	/// Six right answers finish level 1. The waits leave each round time to end before the next
	/// tap, and the last wait lets the scene change back.
	/// </summary>
	void PlayLevel1()
	{
		Do("tap level1", "wait 3");
		for (int i = 0; i < 6; i++)
			Do("tap " + Apple(true), "wait 4.1");
		Do("wait 1");
	}

	[Fact]
	public void StartLoadsMainMenuWithTheLanguageAtlasesAndMusic()
	{
		// "bg_BG.UTF-8" starts with "bg", so the game runs in Bulgarian and loads the "_bg"
		// atlases.
		Start("LANG=bg_BG.UTF-8");
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Equal("bg", Manager.language);
		Assert.NotNull(Manager.iconAtlas);
		Assert.NotNull(Manager.progressAtlas);
		Assert.Equal("mainmenu_music", Music.audioSource.clip.name);
		Assert.True(Music.audioSource.enabled);
	}

	[Fact]
	public void FirstRunTurnsTheTutorialOnAndFlashesThePlayersUntilOneIsTapped()
	{
		Start();
		Assert.True(Manager.isTutorial);
		// The first run has already saved the tutorial flag into the file.
		Assert.Contains("game1_tutorial=1", File.ReadAllText(prefs));
		Do("wait 3");
		Assert.Contains("sound: choose_player_sound", Said());
		float male = Sprite("player_male").color.a;
		Do("wait 0.6");
		// Two samples 0.6 s apart differ because the players' sprites are flashing.
		Assert.NotEqual(male, Sprite("player_male").color.a);
		Assert.Equal("0/21", GameObject.Find("label_puzzles").GetComponent<UILabel>().text);

		// Booting again in the same test replaces the whole game state with what the file holds.
		StartSaved();
		Do("wait 3");
		Assert.False(Manager.isTutorial);
		Assert.DoesNotContain("choose_player_sound", Said());
	}

	[Fact]
	public void TappedPlayerIsLitAndKeptForTheNextRun()
	{
		Start();
		Do("wait 3", "tap player_female", "wait 3");
		Assert.Contains("choose_level_sound", Said());
		// The player not chosen is dimmed to alpha 0.2 and the chosen one stays at full alpha.
		Assert.Equal(0.2f, Sprite("player_male").color.a);
		Assert.Equal(1f, Sprite("player_female").color.a);
		Assert.Equal("arrow-left", Sprite("arrow").spriteName);
		Assert.True(GameObject.Find("button_buy").collider.enabled);
		Assert.Equal(1f, Sprite("button_about").color.a);
		Assert.True(Sprite("button_puzzle").enabled);
		Assert.True(GameObject.Find("label_puzzles").GetComponent<UILabel>().enabled);
		// A fresh boot reads the chosen player back from the file.
		Start();
		Assert.Equal(1, Manager.player);
		Assert.Equal(0.2f, Sprite("player_male").color.a);

		// A player tapped before the players flash stays chosen.
		File.WriteAllText(prefs, "");
		Start();
		Do("tap player_male", "wait 3");
		Assert.Equal(0, Manager.player);
	}

	[Fact]
	public void LockedLevelsDoNothingAndUnlockedOnesOpenTheGameOrTheBuyMenu()
	{
		StartSaved();
		Assert.Equal(0.4f, Sprite("level2").color.a);
		Assert.NotNull(GameObject.Find("level1").GetComponent<ColorAnimation>());
		Do("tap level2", "wait 1");
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Do("tap level1", "wait 1");
		Assert.Equal("Epalki", Application.loadedLevelName);

		StartSaved();
		// Billing.paid is set after the boot because the next Reset clears it. Buying the second
		// fruit makes two collections owned.
		Billing.paid = true;
		Billing.Buy(Manager.fruitNames[1]);
		Do("tap level1", "wait 1");
		Assert.Equal("BuyMenu", Application.loadedLevelName);
	}

	[Fact]
	public void RightTapsPlayTheLevelToItsEndAndWrongTapsKeepTheQuestion()
	{
		StartSaved();
		Do("tap level1", "wait 3");
		EpalkiLogic.AppleInfo question = Apples.currentQuestion;
		Do("tap " + Apple(false), "wait 3");
		Assert.Contains("wrong_answer_sound", Said());
		Assert.Same(question, Apples.currentQuestion);
		// The wrong tap straight after the right one does not undo the right answer.
		Do("tap " + Apple(true), "tap " + Apple(false), "wait 4.1");
		// LANG=en gives the English clips, and player 0 gives "m": "bravo_sound_1_" plus "m".
		Assert.Contains("bravo_sound_1_m", Said());
		Assert.NotSame(question, Apples.currentQuestion);
		for (int i = 0; i < 5; i++)
			Do("tap " + Apple(true), "wait 4.1");
		Assert.Contains("claps_sound", Said());
		Do("wait 1");
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Equal("puzzle_active", Sprite("button_puzzle").spriteName);
		Assert.NotNull(GameObject.Find("button_puzzle").GetComponent<ColorAnimation>());

		// The boot reads the progress that finishing the level saved: level 2 open and one puzzle.
		Start();
		Assert.Equal(2, Manager.levelsUnlocked);
		Assert.Equal(1, Manager.puzzlesUnlocked);
		Assert.Equal("1/21", GameObject.Find("label_puzzles").GetComponent<UILabel>().text);
		Assert.Null(GameObject.Find("button_puzzle").GetComponent<ColorAnimation>());
	}

	[Fact]
	public void NoPuzzleIsGrantedPastTheTwentyFirst()
	{
		// With 21 puzzles saved, a finished level adds none and raises no new-puzzle flag.
		StartSaved("game1_puzzles=21\n");
		PlayLevel1();
		Assert.Equal(21, Manager.puzzlesUnlocked);
		Assert.False(Manager.unlockedPuzzle);
	}

	[Fact]
	public void TutorialShowsAWrongThenTheRightTapAndStaysOffAfterwards()
	{
		// A player but no tutorial key makes LoadData keep its value, and the tutorial runs as on
		// a first run.
		File.WriteAllText(prefs, "game1_player=0\n");
		Start();
		Do("tap level1", "wait 9");
		Assert.Contains("wrong_answer_sound", Said());
		Assert.True(Sprite("image_arrow").enabled);
		Do("tap " + Apple(true), "wait 7");
		Assert.Equal(1, Regex.Matches(Said(), "bravo_sound").Count);
		Do("wait 4");
		Assert.False(Manager.isTutorial);
		Assert.False(Sprite("image_arrow").enabled);
		Start();
		Assert.False(Manager.isTutorial);
	}

	[Fact]
	public void RepeatSpeaksTheQuestionAgainAndIgnoresTapsForTwoSeconds()
	{
		StartSaved();
		Do("tap level1", "wait 3");
		Said();
		// The second tap comes within the two seconds and is ignored, so the question is spoken
		// only once.
		Do("tap button_repeat", "wait 1", "tap button_repeat");
		Assert.Equal(1, Regex.Matches(Said(), "question_sound_" + Apples.currentQuestion.number).Count);
		// One more second passes the two-second limit, so the repeat speaks again.
		Do("wait 1", "tap button_repeat");
		Assert.Contains("question_sound_" + Apples.currentQuestion.number, Said());
	}

	[Fact]
	public void MusicButtonSwitchesTheMusicAndEachMenuHasItsOwn()
	{
		StartSaved("game1_puzzles=1\n");
		Do("tap button_music");
		Assert.False(Music.audioSource.enabled);
		Assert.Equal("music_off", Sprite("button_music").spriteName);
		Start();
		Assert.False(Music.audioSource.enabled);
		Assert.Equal("music_off", Sprite("button_music").spriteName);
		Do("tap button_music", "tap button_puzzle", "wait 1");
		Assert.True(Music.audioSource.enabled);
		Assert.Equal("puzzle_music", Music.audioSource.clip.name);
	}

	[Fact]
	public void PuzzleMenuOpensWithAPuzzleAndALockedPuzzleStaysLockedUnpaid()
	{
		StartSaved();
		// With no puzzle unlocked, the puzzle button leaves the main menu in place.
		Do("tap button_puzzle", "wait 1");
		Assert.Equal("MainMenu", Application.loadedLevelName);

		StartSaved("game1_puzzles=2\n");
		Do("tap button_puzzle", "wait 1");
		Assert.Equal("PuzzleMenu", Application.loadedLevelName);
		Assert.Equal(1f, Sprite("Sprite1").color.a);
		Assert.Equal(0.4f, Sprite("Sprite3").color.a);
		Assert.NotNull(GameObject.Find("Sprite2").GetComponent<ColorAnimation>());
		Do("tap Sprite3", "wait 1");
		// Billing is unpaid, so the locked puzzle's purchase fails and nothing changes.
		Assert.Contains(".all_puzzles: not paid", Said());
		Assert.Equal("PuzzleMenu", Application.loadedLevelName);
		Assert.Equal(2, Manager.puzzlesUnlocked);
		Do("tap Sprite2", "wait 1");
		Assert.Equal("PuzzleGame", Application.loadedLevelName);
		Assert.Equal(2, Manager.currentPuzzle);
	}

	[Fact]
	public void PuzzleDownloadsDealsFourPiecesAndIsFinishedPieceByPiece()
	{
		StartSaved("game1_puzzles=1\n");
		// The bundle arrives eight bytes a frame, so after 0.7 s it is still loading: close is off
		// and the bar is shown.
		Do("tap button_puzzle", "wait 1", "tap Sprite1", "wait 0.7");
		Assert.False(GameObject.Find("button_close").collider.enabled);
		Assert.True(Sprite("Foreground").enabled);
		Do("wait 5");
		Assert.True(GameObject.Find("button_close").collider.enabled);
		Assert.Equal("1", GameObject.Find("puzzle").GetComponent<UITexture>().mainTexture.name);
		Assert.False(Sprite("internet_required").enabled);
		Vector3 stack = GameObject.Find("StartPlace 0").transform.position;
		// Dealt pieces are those not placed and not on the stack. Positions are compared as
		// rounded text so that float noise does not matter.
		Func<PuzzlePartTouch[]> dealt = () => Engine.objects.Select(o => o.GetComponent<PuzzlePartTouch>())
			.Where(p => p != null && !p.inPlace && p.transform.position.ToString() != stack.ToString()).ToArray();
		Assert.Equal(4, dealt().Length);

		PuzzlePartTouch piece = dealt()[0];
		Vector3 slot = piece.transform.position;
		// Dropped on a place that is not its own, the piece goes back to the slot it was dealt to.
		Do("drag " + piece.name + " PuzzlePlace " + (piece.partNumber == 0 ? 2 : 1), "wait 1.2");
		Assert.Equal(slot.ToString(), piece.transform.position.ToString());

		// Each piece's own place carries its number, "PuzzlePlace 3" for piece "3".
		Do("drag " + piece.name + " PuzzlePlace " + piece.name, "wait 0.6");
		Assert.True(piece.inPlace);
		// A placed piece released again is not counted again.
		Assert.Equal(GameObject.Find("PuzzlePlace " + piece.name).transform.position.ToString(), piece.transform.position.ToString());
		Assert.Equal(4, dealt().Length);
		Do("drag " + piece.name + " PuzzlePlace " + piece.name, "wait 0.6");
		Assert.Equal(4, dealt().Length);

		// Fifteen more right drops, taking the first dealt piece each time, place all 16. The
		// claps must not come before the last one.
		for (int placed = 1; placed < 16; placed++) {
			Assert.DoesNotContain("claps_sound", Said());
			piece = dealt()[0];
			Do("drag " + piece.name + " PuzzlePlace " + piece.name, "wait 0.6");
		}
		Assert.Contains("claps_sound", Said());
		// The finished picture replaces the puzzle's texture.
		Assert.Equal("visible1", GameObject.Find("puzzle").GetComponent<UITexture>().mainTexture.name);
	}

	[Fact]
	public void PuzzleWithoutItsBundleLeavesInternetRequired()
	{
		StartSaved("game1_puzzles=1\n");
		// Booting again with an address where no bundle exists. LANG and PLATFORM fall back to
		// "en" and "Android".
		Example.Boot("PREFS=" + prefs, "BUNDLES=file:///nonexistent/");
		Do("tap button_puzzle", "wait 1", "tap Sprite1", "wait 2");
		Assert.True(Sprite("internet_required").enabled);
		// After the failed download, close is on again, so the player is not left stuck.
		Assert.True(GameObject.Find("button_close").collider.enabled);
	}

	[Fact]
	public void SceneChangesAfterHalfASecondAndASecondChangeMeanwhileIsIgnored()
	{
		StartSaved("game1_puzzles=1\n");
		// Both taps fall within the same half second, so the second scene change is ignored.
		Do("tap button_puzzle", "tap button_buy", "wait 0.3");
		Assert.Contains("click_sound", Said());
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Do("wait 0.3");
		Assert.Equal("PuzzleMenu", Application.loadedLevelName);
		Do("tap button_close", "wait 0.6");
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void NewVersionPromptGoesToTheAndroidActivity()
	{
		Start();
		Do("prompt");
		Assert.Contains("android: prompt(", Said());
		// On a platform other than Android no activity is looked up.
		Start("PLATFORM=LinuxPlayer");
		Assert.Null(UnityPlugin.activity);
	}

	[Fact]
	public void EncryptedTextDecryptsBackZeroPaddedToTheBlock()
	{
		string secret = Security.Encrypt("level 3 unlocked");
		Assert.NotEqual("level 3 unlocked", secret);
		// Decryption gives the text back padded with zero characters to 32.
		Assert.Equal("level 3 unlocked".PadRight(32, '\0'), Security.Decrypt(secret));
	}

	[Fact]
	public void FlashingStopsAfterItsLoopsAndRemovingItGivesTheColourBack()
	{
		StartSaved();
		MainMenuLogic.FlashPuzzleIcon();
		Do("wait 0.5");
		// Half a second into the flash the alpha is near 0.2, checked to two decimal places.
		Assert.Equal(0.2f, Sprite("button_puzzle").color.a, 2);
		Do("wait 2.6");
		// By 3.1 s the flashing has run its loops and left the icon at full alpha, where it stays.
		Assert.Equal(1f, Sprite("button_puzzle").color.a);
		Do("wait 0.5");
		Assert.Equal(1f, Sprite("button_puzzle").color.a);

		Do("wait 0.2");
		Assert.NotEqual(1f, Sprite("level1").color.a);
		// Removing the flash mid-way gives the sprite back the colour it had before the animation.
		ColorAnimation.Remove("level1");
		Do("wait 0.2");
		Assert.Equal(1f, Sprite("level1").color.a);
	}
}
