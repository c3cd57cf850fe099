// What the game does, each run by typed commands through the host's own scenes.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using N = System.Numerics;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// xUnit makes a new instance per test, so the constructor resets every static that the game keeps
/// across scenes; Game is built lazily in Run, after a test has set PlayerPrefs or flags, because
/// its constructor already runs the Loading scene's Awake and first frame.
/// </summary>
public class GameTests {
	readonly StringWriter output = new StringWriter();
	Game game;

	public GameTests() {
		PlayerPrefs.DeleteAll();
		Time.timeScale = 1;
		AudioListener.volume = 1;
		Application.quit = false;
		Main.LevNext = Main.soundctrl = Loading.levestrt = false;
		RCC_Settings.instance = new RCC_Settings();
		// All output goes to this test's writer; Run returns only the part that its own commands
		// added.
		Console.SetOut(output);
	}

	// Starts the game at the first call, runs the commands and returns what they printed.
	string Run(params string[] commands) {
		var from = output.GetStringBuilder().Length;
		// The first Run also returns what the Game constructor printed, since from is read before
		// it.
		game ??= new Game();
		foreach (var command in commands)
			game.Command(command);
		return output.ToString().Substring(from);
	}

	/// <summary>
	/// Six seconds on Loading reach the menu: wait 6 is 384 frames.
	/// </summary>
	string Menu(params string[] commands) => Run(commands.Prepend("wait 6").ToArray());

	// The saved car and level, reached through the Loading scene's route to GameScene.
	string Level(int car, int level, params string[] commands) {
		PlayerPrefs.SetInt("Car", car);
		PlayerPrefs.SetInt("Levelnumber", level);
		Loading.levestrt = true;
		return Run(commands.Prepend("wait 3").ToArray());
	}

	/// <summary>
	/// Uses activeSelf, not activeInHierarchy: an object counts as shown even under a hidden
	/// parent.
	/// </summary>
	bool Shown(string name) => game[name].activeSelf;
	string SpriteOf(string name) => game[name].GetComponent<Image>().sprite.name;
	Transform Pose(string name) => game[name].transform;
	/// <summary>
	/// The camera must sit exactly on the view, not just be nearest to it.
	/// </summary>
	void LooksAt(string view) => Assert.Equal(Pose(view).position, Pose("MenuCamera").position);
	/// <summary>
	/// Exactly the one index shown among prefix[0] to prefix[count - 1].
	/// </summary>
	void OnlyShown(string prefix, int count, int shown) =>
		Assert.All(Enumerable.Range(0, count), i => Assert.Equal(i == shown, Shown($"{prefix}[{i}]")));

	[Fact]
	public void StartWaitsSixSecondsOnLoadingThenOpensMainMenu() {
		// 5.9 s is 378 frames of 1/64 s, short of six seconds; 0.1 s adds six more, which pass it.
		Assert.DoesNotContain("scene MainMenu", Run("wait 5.9"));
		Assert.Contains("scene MainMenu", Run("wait 0.1"));
	}

	[Fact]
	public void PlayThroughReachesLevelZeroWithCarZeroAtItsStart() {
		// SelectLevel waits five seconds before GameScene; the car is then on level 0's start pose
		// and the timer reads 350.
		Assert.Contains("scene GameScene", Menu("Play", "CarSelect", "SelectLevel 0", "wait 5"));
		Assert.Equal(Pose("positions[0]").position, Pose("Cars[0]").position);
		Assert.Equal("350", game["timerBar"].GetComponent<Text>().text);
	}

	// Menu

	[Theory, InlineData(5, 3), InlineData(2, 5)]
	public void MenuOpensOnMainViewAndUnlocksLevelsUpToLockNumberNeverLowered(int levelnumber, int lockNumber) {
		// Both rows end with LockNumber 5: raised to the saved level 5 in the first, kept above
		// the saved level 2 in the second.
		PlayerPrefs.SetInt("Levelnumber", levelnumber);
		PlayerPrefs.SetInt("LockNumber", lockNumber);
		Menu();
		LooksAt("Mainpanel");
		OnlyShown("Cars", 5, 0);
		OnlyShown("LevelPanels", 3, 0);
		Assert.Equal(5, PlayerPrefs.GetInt("LockNumber"));
		Assert.All(Enumerable.Range(0, 19), a => {
			// LevelButton[a] is level a + 1, so a < 5 opens levels 1 to 5.
			Assert.Equal(a < 5, game[$"LevelButton[{a}]"].GetComponent<Button>().interactable);
			Assert.Equal(a >= 5, Shown($"Buttonlock[{a}]"));
		});
	}

	[Theory, InlineData(true), InlineData(false)]
	public void BoughtStatesTurnTheirButtonsOff(bool bought) {
		PlayerPrefs.SetInt("RemoveAds", bought ? 1 : 0);
		PlayerPrefs.SetInt("UNLOCKLEVELS", bought ? 1 : 0);
		Menu();
		foreach (var name in new[] { "removeAdsBtn", "unlockAllLevelBtn" }) {
			Assert.Equal(!bought, game[name].GetComponent<Button>().interactable);
			Assert.Equal(!bought, game[name].GetComponent<Animator>().enabled);
		}
	}

	[Theory, InlineData(3, 0), InlineData(9, 1), InlineData(16, 2)]
	public void BackFromALevelOpensLevelSelectionOnItsPage(int levelnumber, int page) {
		PlayerPrefs.SetInt("Levelnumber", levelnumber);
		// LevNext makes the menu open on level selection, at the page where the host puts the
		// saved level: 3 on page 0, 9 on page 1, 16 on page 2.
		Main.LevNext = true;
		Menu();
		LooksAt("LevelSelection");
		OnlyShown("LevelPanels", 3, page);
		// There is no next page after page 2 and no previous page before page 0.
		Assert.Equal(page < 2, Shown("levnextbtn"));
		Assert.Equal(page > 0, Shown("levprevbtn"));
		if (page > 0) {
			Run("prevlev");
			OnlyShown("LevelPanels", 3, page - 1);
		}
	}

	[Fact]
	public void CarsOpenByLockNumber() {
		// With LockNumber 8, menu cars 1 and 2 (index i is car i + 1) are open, and cars 3 and 4
		// still show their text and lock.
		PlayerPrefs.SetInt("LockNumber", 8);
		Menu();
		Assert.All(Enumerable.Range(0, 4), i => {
			Assert.Equal(i < 2, Shown($"CarSltbt[{i}]"));
			Assert.Equal(i >= 2, Shown($"Cartxt[{i}]"));
			Assert.Equal(i >= 2, Shown($"CarLock[{i}]"));
		});
	}

	[Fact]
	public void PlayBrowsesTheFiveCarsStoppingAtTheEnds() {
		// Four steps from car 0 reach car 4, where next is hidden, so a fifth next is not on
		// screen.
		Menu("Play", "next", "next", "next", "next");
		LooksAt("CarSelection");
		OnlyShown("Cars", 5, 4);
		Assert.False(Shown("nextbt"));
		Assert.Contains("next: not on screen", Run("next"));
		Run("prev", "prev", "prev", "prev");
		OnlyShown("Cars", 5, 0);
		Assert.False(Shown("prevbt"));
	}

	[Fact]
	public void CarSelectSavesTheShownCarOnlyOnceItIsOpen() {
		// Car 1's select button stays hidden while the car is locked, so CarSelect finds none on
		// screen and Car stays 0; once LockNumber rises to 4 and frames run, the same command
		// saves 1.
		Assert.Contains("CarSelect: not on screen", Menu("Play", "next", "CarSelect"));
		Assert.Equal(0, PlayerPrefs.GetInt("Car"));
		PlayerPrefs.SetInt("LockNumber", 4);
		Run("wait 0.1", "CarSelect");
		Assert.Equal(1, PlayerPrefs.GetInt("Car"));
		LooksAt("LevelSelection");
	}

	[Fact]
	public void LevelPagesStopAtBothEnds() {
		Menu("Play", "CarSelect", "nextlevl", "nextlevl");
		OnlyShown("LevelPanels", 3, 2);
		Assert.Contains("nextlevl: not on screen", Run("nextlevl"));
		Run("prevlev", "prevlev");
		OnlyShown("LevelPanels", 3, 0);
		Assert.False(Shown("levprevbtn"));
	}

	[Fact]
	public void SelectLevelOpensAnOpenLevelFiveSecondsLater() {
		PlayerPrefs.SetInt("LockNumber", 3);
		// With LockNumber 3, level 4 is still locked.
		Assert.Contains("SelectLevel 4: not interactable", Menu("Play", "CarSelect", "SelectLevel 4"));
		// SelectLevel puts timeScale back to 1, so the five seconds are 320 frames: the click's
		// frame and 4.9 s (314 frames) stop short, and the next 0.1 s passes it.
		Time.timeScale = 0.5f;
		Assert.DoesNotContain("scene GameScene", Run("SelectLevel 3", "wait 4.9"));
		Assert.Equal(3, PlayerPrefs.GetInt("Levelnumber"));
		Assert.True(Shown("LoadingPenal") && Loading.levestrt);
		Assert.Equal(1, Time.timeScale);
		Assert.Contains("scene GameScene", Run("wait 0.1"));
	}

	[Fact]
	public void BackQuitNoAndYes() {
		Menu("Play", "Back");
		LooksAt("Mainpanel");
		Run("Quit");
		LooksAt("QuitPanel");
		Run("No");
		LooksAt("Mainpanel");
		// Yes calls Application.Quit, which Command then reports.
		Assert.Contains("the game quits", Run("Quit", "Yes"));
		Assert.True(Application.quit);
	}

	[Fact]
	public void LinksOpenTheirAddresses() {
		// Rate us, privacy policy and the menu's custom ad each open one address.
		var opened = Menu("Rateus", "PrivacyPolicy", "CustomAds").Split('\n').Count(line => line.StartsWith("OpenURL https://"));
		Assert.Equal(3, opened);
	}

	[Fact]
	public void SoundButtonMutesAndTheStateLastsIntoGameScene() {
		Menu("SoundBt");
		// Muted shows the soundon image and unmuted shows soundoff; the third press mutes again,
		// and GameScene then starts with musicon instead of the musicoff it is built with.
		Assert.Equal((0, "soundon"), (AudioListener.volume, SpriteOf("Soundbtn")));
		Run("SoundBt");
		Assert.Equal((1, "soundoff"), (AudioListener.volume, SpriteOf("Soundbtn")));
		Run("SoundBt", "Play", "CarSelect", "SelectLevel 0", "wait 5");
		Assert.Equal("musicon", SpriteOf("Musicbt"));
	}

	[Fact]
	public void RemoveAdsShowsTheBottomRightBanner() {
		Assert.Contains("AdsScript.ShowBottomRightBanner", Menu("removeAds"));
	}

	[Fact]
	public void MenuCameraGlidesToTheViewBySpeedfactor() {
		Menu();
		// speedfactor is set after the menu's Start; the one frame that the click runs then puts
		// the camera halfway from Mainpanel at x = 0 to CarSelection at x = 100.
		game["MenuCamera"].GetComponent<Main>().speedfactor = 0.5f;
		Run("Play");
		Assert.Equal(new Vector3(50, 0, 0), Pose("MenuCamera").position);
		Run("wait 1");
		LooksAt("CarSelection");
		// A dot product of 1 to five places means that the camera has turned to the view's
		// rotation.
		Assert.Equal(1, N.Quaternion.Dot(Pose("CarSelection").rotation, Pose("MenuCamera").rotation), 5);
	}

	[Fact]
	public void LoadingWithLevelStartHidesTheSoundAndOpensGameSceneThreeSecondsLater() {
		Loading.levestrt = true;
		// 2.9 s is 186 frames, short of three seconds.
		Assert.DoesNotContain("scene GameScene", Run("wait 2.9"));
		Assert.False(Shown("sound"));
		Assert.Contains("scene GameScene", Run("wait 0.1"));
	}

	// Level

	[Fact]
	public void LevelStartsWithTheSavedCarAtTheSavedLevelsPose() {
		// Car 2 on level 7: only those two are shown, and the car takes positions[7]'s pose.
		Level(2, 7);
		OnlyShown("Cars", 5, 2);
		OnlyShown("levels", 20, 7);
		Assert.Equal(Pose("positions[7]").position, Pose("Cars[2]").position);
		Assert.Equal(Pose("positions[7]").rotation, Pose("Cars[2]").rotation);
		Assert.Equal("350", game["timerBar"].GetComponent<Text>().text);
		Assert.True(RCC_Settings.instance.useSteeringWheelForSteering);
		Assert.Equal(("tilt", "musicoff"), (SpriteOf("changebt"), SpriteOf("Musicbt")));
	}

	[Fact]
	public void TimerRunningOutFailsTheLevel() {
		// The timer starts at 350 s: 349 s leave it running, and one more fails the level,
		// stopping time and muting.
		Level(0, 0, "wait 349");
		Assert.False(Shown("LevelFailed"));
		Run("wait 1");
		Assert.True(Shown("LevelFailed"));
		Assert.Equal((0, 0), (Time.timeScale, AudioListener.volume));
	}

	[Fact]
	public void StayingInsideTheParkingAreaWinsAndLeavingEarlyResets() {
		// Level 0 has a forward ParkingArea, so the back tyre alone starts nothing; leaving with
		// the front tyre resets the slider to 100, and five seconds inside win, with LevelComplete
		// shown after a further second and Levelnumber saved as 1.
		Level(0, 0, "enter BackTyre");
		Assert.False(Shown("Parkingtime"));
		Run("enter FrontTyre", "wait 2");
		Assert.True(Shown("Parkingtime") && Shown("ParkingAlram"));
		Run("exit FrontTyre");
		Assert.False(Shown("Parkingtime") || Shown("ParkingAlram"));
		Assert.Equal(100, game["Parkingsld"].GetComponent<Slider>().value);
		Run("enter FrontTyre", "wait 4.9");
		Assert.False(Shown("LevelComplete"));
		Run("wait 0.1", "wait 1");
		Assert.True(Shown("LevelComplete"));
		Assert.Equal((1, 0), (PlayerPrefs.GetInt("Levelnumber"), Time.timeScale));
	}

	[Fact]
	public void ReverseParkingTakesTheBackTyreAndTheLastLevelStaysLast() {
		// Level 19 is a fifth level, so its ReverseParkingArea wants the back tyre; winning it
		// leaves Levelnumber at 19, the last of the 20.
		Level(0, 19, "enter FrontTyre");
		Assert.False(Shown("Parkingtime"));
		Run("enter BackTyre", "wait 5");
		Assert.True(Shown("LevelComplete"));
		Assert.Equal((19, 0), (PlayerPrefs.GetInt("Levelnumber"), Time.timeScale));
	}

	[Fact]
	public void EachHitCostsALifeAndTheLastFailsTheLevel() {
		// life starts at 3, and each hit takes one and vibrates: two hits leave 1, and the third
		// fails the level.
		Assert.Contains("Handheld.Vibrate", Level(0, 0, "hit FinishLevel", "hit FinishLevel"));
		Assert.Equal(1, game["life"].GetComponent<Slider>().value);
		Assert.False(Shown("LevelFailed"));
		Run("hit FinishLevel");
		Assert.True(Shown("LevelFailed"));
		Assert.Equal((0, 0), (Time.timeScale, AudioListener.volume));
	}

	[Fact]
	public void PauseAndResume() {
		Assert.Contains("AdsScript.ShowAdOnLevelCompleteOrPause", Level(0, 0, "Pause"));
		// Pause slows time to 0.01 rather than stopping it.
		Assert.Equal(0.01f, Time.timeScale);
		Assert.True(Shown("Pausepanel"));
		Run("Resume");
		Assert.Equal(1, Time.timeScale);
		Assert.False(Shown("Pausepanel"));
	}

	[Fact]
	public void RestartAndRetryReloadTheSameLevel() {
		Assert.Contains("scene GameScene", Level(0, 5, "Restart"));
		Assert.True(Shown("levels[5]"));
		// Three hits fail the level; Retry reloads level 5 with time and volume back at 1.
		Assert.Contains("scene GameScene", Run("hit FinishLevel", "hit FinishLevel", "hit FinishLevel", "Retry"));
		Assert.True(Shown("levels[5]"));
		Assert.False(Shown("LevelFailed"));
		Assert.Equal((1, 1), (Time.timeScale, AudioListener.volume));
	}

	[Fact]
	public void HomeGoesThroughLoadingToMainMenu() {
		// After a failure muted the listener, the menu has the volume of the sound setting.
		Assert.Contains("scene Loading", Level(0, 0, "hit FinishLevel", "hit FinishLevel", "hit FinishLevel", "Home"));
		// Home goes back through Loading, whose six seconds then reach the menu.
		Assert.Contains("scene MainMenu", Run("wait 6"));
		Assert.Equal((1, 1), (Time.timeScale, AudioListener.volume));
	}

	[Fact]
	public void NextAfterAWinOpensTheReachedLevelsPage() {
		// Winning level 6 saves level 7, which the host puts on page 1.
		Assert.Contains("scene MainMenu", Level(0, 6, "enter FrontTyre", "wait 5", "Next"));
		LooksAt("LevelSelection");
		OnlyShown("LevelPanels", 3, 1);
	}

	[Fact]
	public void ChangeControllerSwapsSteeringAndTilt() {
		Level(0, 0, "ChnageController");
		Assert.Equal((false, true, "Streeing"), (RCC_Settings.instance.useSteeringWheelForSteering, RCC_Settings.instance.useAccelerometerForSteering, SpriteOf("changebt")));
		Run("ChnageController");
		Assert.Equal((true, false, "tilt"), (RCC_Settings.instance.useSteeringWheelForSteering, RCC_Settings.instance.useAccelerometerForSteering, SpriteOf("changebt")));
		// A restart in tilt mode starts again on the steering wheel alone.
		Run("ChnageController", "Restart", "wait 1");
		Assert.Equal((true, false, "tilt"), (RCC_Settings.instance.useSteeringWheelForSteering, RCC_Settings.instance.useAccelerometerForSteering, SpriteOf("changebt")));
	}

	[Fact]
	public void CamerasShowOneAtATime() {
		Level(0, 0, "OnCameraChange");
		// OnCameraChange turns the orbit camera on, and a second press turns it off.
		Assert.True(game["OrbitCamera"].GetComponent<RCC_CameraOrbit>().enabled);
		Run("OnCameraChange");
		Assert.False(game["OrbitCamera"].GetComponent<RCC_CameraOrbit>().enabled);
		// Listed in CameraView order, which differs from the order in which the host builds them.
		var cameras = new[] { "CameraLeft", "CameraRight", "CameraUp", "CameraFront", "CameraMain" };
		for (int i = 0; i < 5; i++) {
			Run($"CameraView {i}");
			Assert.Equal(new[] { cameras[i] }, cameras.Where(Shown));
		}
	}

	[Fact]
	public void MusicMutesAndUnmutes() {
		Level(0, 0, "Music");
		// Music also sets the static Main.soundctrl, which the constructor resets between tests.
		Assert.Equal((0, "musicon", true), (AudioListener.volume, SpriteOf("Musicbt"), Main.soundctrl));
		Run("Music");
		Assert.Equal((1, "musicoff", false), (AudioListener.volume, SpriteOf("Musicbt"), Main.soundctrl));
	}

	[Fact]
	public void GameSceneCustomAdsOpensItsAddress() {
		Assert.Contains("OpenURL https://", Level(0, 0, "CustomAds"));
	}

	[Fact]
	public void MenuCarTurnsTwentyDegreesASecondInScaledTime() {
		Menu();
		N.Quaternion before = Pose("Cars[0]").rotation;
		Time.timeScale = 0.5f;
		Run("wait 1");
		// At timeScale 0.5, one second gives 10° of the 20° a second, about the down axis, which
		// is -UnitY.
		var expected = before * N.Quaternion.CreateFromAxisAngle(-N.Vector3.UnitY, 10 * MathF.PI / 180);
		Assert.Equal(1, N.Quaternion.Dot(expected, Pose("Cars[0]").rotation), 5);
	}
}
