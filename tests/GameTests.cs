/*
 * Drives the game through Program.Command, the same commands the host reads from standard input,
 * and then checks the engine's static state: active objects, PlayerPrefs, Time.timeScale and the
 * ad counters. Each test's constructor resets that state and builds the menu. StartLevel loads a
 * level and lets 18 frames pass, so its scripts have woken and started. Waits are given in seconds
 * and become whole frames of 1/30 s, so the timing checks fall between frame counts, such as a
 * dialog that is absent at 3 s and present at 3.2 s.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

public class GameTests {

	// Each test starts from a freshly loaded menu, with nothing saved.
	public GameTests(){
		// PlayerPrefs, timeScale and the quit flag are statics that earlier tests change; they are
		// reset before Start builds the menu, so the menu reads its defaults.
		PlayerPrefs.saved.Clear ();
		Time.timeScale = 1;
		Engine.quit = false;
		Program.Start ();
	}

	static void Run(params string[] lines){
		foreach (var line in lines)
			Program.Command (line);
	}

	static void StartLevel(int scene = 2){
		Engine.Load (scene);
		Run ("wait 0.6");
	}

	static bool Active(string name){
		// GameObject.Find gives null for a missing or inactive object, and the implicit bool turns
		// that into false.
		return GameObject.Find (name);
	}

	static T Get<T>() where T : Component {
		// Takes the first live component of type T in creation order; First throws when the scene
		// has none.
		return GameObject.all.Select (g => g.GetComponent<T> ()).First (c => c);
	}

	static MenuGUIManager Menu => MenuGUIManager.instance;

	[Fact]
	public void MenuOpensWithSavedSettingsAndWindow(){
		PlayerPrefs.SetInt ("SFX", 0);
		PlayerPrefs.SetString ("MenuWindow", "Level");
		// Starts the menu again so that it reads the prefs just saved; loading destroys the menu
		// the constructor built.
		Program.Start ();
		Assert.True (Menu.soundOff.activeSelf && !Menu.soundOn.activeSelf);
		Assert.True (Menu.musicOn.activeSelf && !Menu.musicOff.activeSelf);
		Assert.True (Menu.MapView.activeSelf);
		// The saved window is used up: once it has opened the map, the menu has deleted the key.
		Assert.False (PlayerPrefs.HasKey ("MenuWindow"));
	}

	[Fact]
	public void MenuNavigation(){
		Run ("GUIEvents.MenuStartButton_Click");
		Assert.True (Menu.MapView.activeSelf && !Menu.LiveView.activeSelf);
		Run ("key Escape");
		Assert.True (Menu.LiveView.activeSelf && !Menu.MapView.activeSelf);
		Run ("GUIEvents.MenuSettings_click");
		Assert.True (Menu.SettingsPanel.activeSelf && !Menu.LiveView.activeSelf);
		Run ("GUIEvents.MenuBackButton_Click", "key Escape");
		Assert.True (Menu.QuitPanel.activeSelf && !Menu.LiveView.activeSelf);
		Assert.False (PlaySound.Click.bgMusic.isPlaying);
		Run ("GUIEvents.MenuQuitNo_click");
		Assert.True (Menu.LiveView.activeSelf && !Menu.QuitPanel.activeSelf);
		Run ("GUIEvents.MenuQuitYes_click");
		Assert.True (Engine.quit);
	}

	[Fact]
	public void SoundAndMusicSettingsAreSavedAndApplied(){
		// The words false and true are converted to the handlers' bool parameter by Program's
		// Parse.
		Run ("GUIEvents.MenuSound_click false", "GUIEvents.MenuMusic_click false");
		Assert.Equal (0, PlayerPrefs.GetInt ("SFX"));
		Assert.Equal (0, PlayerPrefs.GetInt ("Music"));
		Assert.True (Menu.soundOff.activeSelf && Menu.musicOff.activeSelf);
		Assert.False (PlaySound.Click.bgMusic.isPlaying);
		Run ("GUIEvents.MenuSound_click true", "GUIEvents.MenuMusic_click true");
		Assert.Equal (1, PlayerPrefs.GetInt ("SFX"));
		Assert.Equal (1, PlayerPrefs.GetInt ("Music"));
		Assert.True (Menu.soundOn.activeSelf && Menu.musicOn.activeSelf);
		Assert.True (PlaySound.Click.bgMusic.isPlaying);
	}

	[Fact]
	public void LevelMapOpensClearedLevelsAndTheNextOne(){
		PlayerPrefs.SetInt ("currentLevel", 1);
		Program.Start ();
		Func<string> sprites = () => string.Join (",", GUIlevelManager.instance.levelButtons.Select (b => b.GetComponent<Image> ().sprite));
		Assert.Equal ("unlocked,current,locked", sprites ());
		// Selecting the still locked third level leaves the sprites as they were; selecting the
		// first moves the current mark to the first button.
		Run ("GUIlevelManager.selectLevel 3");
		Assert.Equal ("unlocked,current,locked", sprites ());
		Run ("GUIlevelManager.selectLevel 1");
		Assert.Equal ("current,unlocked,locked", sprites ());
		PlayerPrefs.SetInt ("currentLevel", 3);
		Program.Start ();
		Assert.Equal ("unlocked,unlocked,current", sprites ());
	}

	[Fact]
	public void PlayLoadsTheSelectedLevelBehindTheLoadingPanel(){
		PlayerPrefs.SetInt ("currentLevel", 1);
		Program.Start ();
		Run ("GUIEvents.MapPlay_click");
		Assert.True (Active ("LoadingPanel"));
		// The load's first frame sets progress to 0.9, which this assert reads from the menu's
		// slider.
		Assert.Equal (0.9f, Menu.LevelLoader.value);
		Run ("wait 0.1");
		// With currentLevel 1 the second button is current, and level 2 is scene 3; wait 0.1 gives
		// 3 frames, and the load builds its scene on its second frame.
		Assert.Equal (3, Application.loadedLevel);
	}

	[Fact]
	public void EscapeIsIgnoredWhileTheMenuLoadsALevel(){
		Run ("GUIEvents.MapPlay_click", "key Escape");
		// Escape arrives while the load is running, so the quit panel stays shut.
		Assert.True (Menu.LiveView.activeSelf && !Menu.QuitPanel.activeSelf);
	}

	[Fact]
	public void LevelStartsResumedWithControlsAndStartSoundOnlyWithSfx(){
		// Controls start locked and SFX on, so the level's start has to unlock them and play the
		// start sound for the asserts to pass.
		InputControl.lockControls = true;
		PlayerPrefs.SetInt ("SFX", 1);
		StartLevel ();
		Assert.Equal (GameStatus.Resume, LevelControl.instance.gameStatus);
		Assert.False (InputControl.lockControls);
		Assert.True (Active ("PlayDialog") && Active ("Joystick"));
		Assert.True (GameObject.Find ("GameStart").GetComponent<AudioSource> ().isPlaying);
		PlayerPrefs.SetInt ("SFX", 0);
		StartLevel ();
		Assert.False (GameObject.Find ("GameStart").GetComponent<AudioSource> ().isPlaying);
	}

	[Fact]
	public void PauseAndResumeByButtonAndByEscape(){
		StartLevel ();
		// The same checks run once with the pause and resume buttons and once with Escape in both
		// directions.
		foreach (var (pause, resume) in new[] { ("GUIEvents.Pause", "GUIEvents.Resume"), ("key Escape", "key Escape") }) {
			Run (pause);
			Assert.True (Active ("PauseDialog") && !Active ("Joystick"));
			Assert.Equal (0, Time.timeScale);
			Assert.True (AdsManager.bannerShown);
			Run (resume);
			Assert.True (!Active ("PauseDialog") && Active ("Joystick"));
			Assert.Equal (1, Time.timeScale);
			Assert.False (AdsManager.bannerShown);
		}
	}

	[Fact]
	public void StatusChangesAreDroppedWhenUnchangedOrWhileLoading(){
		StartLevel ();
		Run ("GUIEvents.Pause");
		// A second Pause, with the status already Pause, is dropped, which shows as no further
		// AdBuddiz ad.
		int ads = AdBuddizBinding.adsShown;
		Run ("GUIEvents.Pause");
		Assert.Equal (ads, AdBuddizBinding.adsShown);
		// Restart begins a reload, and the Clear issued while it loads is dropped: the status
		// stays defaultStatus and no progress is saved.
		Run ("GUIEvents.Restart", "LevelControl.GameStatusChange Clear");
		Assert.Equal (GameStatus.defaultStatus, LevelControl.instance.gameStatus);
		Assert.False (PlayerPrefs.HasKey ("currentLevel"));
	}

	[Fact]
	public void RestartReloadsTheSameLevel(){
		StartLevel (3);
		var old = LevelControl.instance;
		Run ("GUIEvents.Restart", "wait 0.1");
		Assert.Equal (3, Application.loadedLevel);
		Assert.NotSame (old, LevelControl.instance);
	}

	[Theory]
	[InlineData (true, "Level")]
	[InlineData (false, "Home")]
	public void GotoMenuOpensTheMapOrTheHomeView(bool map, string window){
		StartLevel ();
		var env = GameObject.Find ("Env");
		// The bool is printed as True or False and parsed back for GotoMenu. The level's Env
		// object is already gone after this command's frame, before the menu's load finishes.
		Run ("GUIEvents.GotoMenu " + map);
		Assert.Equal (window, PlayerPrefs.GetString ("MenuWindow"));
		Assert.False (env);
		Run ("wait 0.1");
		Assert.Equal (1, Application.loadedLevel);
		Assert.Equal (map, Menu.MapView.activeSelf);
		Assert.Equal (!map, Menu.LiveView.activeSelf);
	}

	[Fact]
	public void MapLocksControlsUntilATap(){
		StartLevel ();
		Run ("GUIEvents.ShowMap true");
		Assert.True (Active ("MapView") && !Active ("PlayDialog"));
		Assert.True (InputControl.lockControls);
		// A tap closes the map, unlocks the controls and returns the status to Resume.
		Run ("key Mouse0");
		Assert.True (!Active ("MapView") && Active ("PlayDialog"));
		Assert.False (InputControl.lockControls);
		Assert.Equal (GameStatus.Resume, LevelControl.instance.gameStatus);
	}

	[Fact]
	public void ClearShowsTheTimeAndSavesOnlyHigherProgress(){
		StartLevel (3);
		// After 2 s of play (60 frames) comes Clear; the dialog is still hidden 3 s later, is
		// shown by 3.2 s and gives 00:02 as the time.
		Run ("wait 2", "LevelControl.GameStatusChange Clear", "wait 3");
		Assert.False (Active ("ClearDialog"));
		Run ("wait 0.2");
		Assert.True (Active ("ClearDialog"));
		Assert.Equal ("00:02", Get<GameScores> ().completeTime.text);
		Assert.Equal (0, Time.timeScale);
		Assert.Equal (2, PlayerPrefs.GetInt ("currentLevel"));
		// Clearing leaves timeScale at 0, which makes every frame's deltaTime 0; without this
		// reset the next level's timers would never advance.
		Time.timeScale = 1;
		StartLevel (2);
		Run ("LevelControl.GameStatusChange Clear");
		// Clearing level 1 (scene 2) after level 2 leaves the saved 2, since only higher progress
		// is stored.
		Assert.Equal (2, PlayerPrefs.GetInt ("currentLevel"));
	}

	[Fact]
	public void FailedShowsAnInterstitialThenTheDialogWithTheTime(){
		StartLevel ();
		int interstitials = AdsManager.interstitialsShown;
		Run ("wait 1", "LevelControl.GameStatusChange Failed");
		Assert.Equal (interstitials + 1, AdsManager.interstitialsShown);
		Run ("wait 3");
		Assert.False (Active ("FailedDialog"));
		Run ("wait 0.2");
		Assert.True (Active ("FailedDialog"));
		Assert.Equal ("00:01", Get<GameScores> ().failedTime.text);
	}

	[Fact]
	public void EnemyShootsOnItsCadenceAndKillsThePlayerInItsWindow(){
		StartLevel ();
		var enemy = Get<EnemyAttack> ();
		var player = Get<FPSPlayer> ();
		// Fire is called before each of 69 frames; by then 2 bullets are spent and the player is
		// still untouched.
		Run ("wait 2.3 EnemyAttack.Fire false");
		Assert.Equal (28, enemy.bulletsLeft);
		Assert.Equal (100, player.hitPoints);
		Run ("wait 0.3 EnemyAttack.Fire false");
		// Another 0.3 s brings the player to 40 hit points, and a further second to 0 or below.
		Assert.Equal (40, player.hitPoints);
		Run ("wait 1 EnemyAttack.Fire false");
		Assert.True (player.hitPoints <= 0);
		// A Camera Parent object, which Program does not build, now holds the rig, and both the
		// rig's Animator and the camera's blur have been switched on.
		Assert.True (Active ("Camera Parent") && GameObject.Find ("CameraRig").transform.parent.name == "Camera Parent");
		Assert.True (GameObject.Find ("CameraRig").GetComponent<Animator> ().enabled);
		Assert.True (GameObject.Find ("MainCamera").GetComponent<MotionBlur> ().enabled);
		Assert.Equal (GameStatus.Failed, LevelControl.instance.gameStatus);
	}

	[Fact]
	public void EnemyReloadsWhenEmpty(){
		StartLevel ();
		var enemy = Get<EnemyAttack> ();
		// With a single bullet, the enemy empties its clip within 1 s and reloads. The controller
		// is locked, the count stays 0 for 2 s more and is back to 30 after another 0.3 s.
		Run ("set EnemyAttack.bulletsLeft 1", "wait 1 EnemyAttack.Fire false");
		Assert.True (Get<AnimationController> ().locked);
		Run ("wait 2 EnemyAttack.Fire false");
		Assert.Equal (0, enemy.bulletsLeft);
		Run ("wait 0.3 EnemyAttack.Fire false");
		Assert.Equal (30, enemy.bulletsLeft);
		Assert.False (Get<AnimationController> ().locked);
	}

	[Fact]
	public void JoystickMovesThePlayerUnlessControlsAreLocked(){
		StartLevel ();
		Run ("CNAbstractController.SetAxis Horizontal 0.5", "CNAbstractController.SetAxis Vertical -1");
		var input = Get<InputControl> ();
		Assert.Equal (0.5f, input.moveX);
		Assert.Equal (-1f, input.moveY);
		// Opening the map locks the controls, so the new axis value leaves moveX at 0.5.
		Run ("GUIEvents.ShowMap true", "CNAbstractController.SetAxis Horizontal -0.5");
		Assert.Equal (0.5f, input.moveX);
	}

	[Fact]
	public void ClimbMoreAndShareButtons(){
		CameraClimber.climbNow = false;
		StartLevel ();
		Run ("GUIEvents.ClimbNow");
		Assert.True (CameraClimber.climbNow);
		var output = new StringWriter ();
		var console = Console.Out;
		// Console output is captured so the test can read the URL that More_Click opens.
		Console.SetOut (output);
		Run ("GUIEvents.More_Click");
		Console.SetOut (console);
		Assert.Contains ("OpenURL https://store.example/apps/developer?id=sample-studio", output.ToString ());
		// The click source's flag is cleared, so the assert sees the click that Share_Click plays.
		PlaySound.Click.click.isPlaying = false;
		Run ("GUIEvents.Share_Click");
		Assert.True (PlaySound.Click.click.isPlaying);
	}
}
