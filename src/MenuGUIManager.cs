/*
 * Drives the menu and the in-level screens of a level-based game. On the menu side,
 * GUIlevelManager reads the saved "currentLevel" key to decide which level buttons are open,
 * highlights one chosen level and loads its scene asynchronously. On the level side, LevelControl
 * runs a status machine that swaps dialogs, time scale, music and ads.
 * LevelControl.GameStatusChange is the single entry for status moves, and after each accepted move
 * it writes the highest cleared level back to PlayerPrefs, where the menu finds it on its next
 * start. Static instance fields are set in Start or Awake, so callers must run after those. A
 * "MenuWindow" key left by the level tells the menu whether to reopen on the level map.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

/// <summary>
/// Levels are 1-based in this API; levelOffset of -1 maps level n to slot n-1 of levelButtons,
/// unlocked and current, so the two sprite arrays need at least as many entries as there are
/// buttons.
/// </summary>
public class GUIlevelManager : MonoBehaviour
{
    public GameObject[] levelButtons;
    public Sprite[] unlocked;
    public Sprite[] current;
    /// <summary>
    /// Set in Start, so MenuGUIManager.MapLoadLevel only works after this object's Start has run.
    /// </summary>
    public static GUIlevelManager instance;
    /// <summary>
    /// Non-null once loadSelectedLevel has started a scene load; Update then copies its progress
    /// into levelSlider every frame.
    /// </summary>
    private AsyncOperation level;
    public Slider levelSlider;
    public bool yes1;
    [HideInInspector]
    public int selectedLevelIndex = -1;
    private int levelOffset = -1;
    /// <summary>
    /// Holds -1 until Start reads the saved progress; selectLevel refuses any index above it.
    /// </summary>
    private int unlockedLevels = -1;
    private void Start()
    {
        instance = this;
        if (PlayerPrefs.HasKey("currentLevel"))
        {
            // The stored value is the highest cleared level, so one more is playable, up to the last
            // level button. With no key, only level 1 is open.
            unlockedLevels = Mathf.Min(PlayerPrefs.GetInt("currentLevel") + 1, levelButtons.Length);
        }
        else
        {
            unlockedLevels = 1;
        }
        
        // The loop is 1-based to match the offset: a saved currentLevel of 2 with 10 buttons gives
        // unlockedLevels 3, so slots 0 to 2 get unlocked sprites, and selectLevel(3) then marks
        // slot 2 as current.
        for (int i = 1; i <= unlockedLevels; i++)
        {
            unLockLevel(i);
        }
        selectLevel(unlockedLevels);
    }
    private void Update() {
        if (level!=null)
        {
            levelSlider.value = level.progress;
        }
    }
    private void unLockLevel(int index)
    {
        levelButtons[index + levelOffset].GetComponent<Image>().sprite = unlocked[index + levelOffset];
    }

    public void selectLevel(int index)
    {
        print(index);
        print(unlockedLevels);
        // A locked level is ignored, so clicking a locked button leaves the current highlight
        // unchanged.
        if (index > unlockedLevels)
        {
            return;
        }
       
        // The first selection only paints the new button. Later selections first return the old
        // button to its unlocked sprite, so only one button shows a current sprite.
        if (selectedLevelIndex == -1)
        {
            selectedLevelIndex = index;
            levelButtons[index + levelOffset].GetComponent<Image>().sprite = current[index + levelOffset];

        }
        else
        {
            levelButtons[selectedLevelIndex + levelOffset].GetComponent<Image>().sprite = unlocked[selectedLevelIndex + levelOffset];
            selectedLevelIndex = index;
            levelButtons[index + levelOffset].GetComponent<Image>().sprite = current[index + levelOffset];
        }
    }
    public AsyncOperation loadSelectedLevel()
    {
        // Level n is scene build index n+1, so level 1 loads scene 2. LevelControl.UpdatePrefs
        // subtracts 1 from the loaded scene index to get back the level number.
        level = Application.LoadLevelAsync(selectedLevelIndex + 1);
        return level;
    }
}
/// <summary>
/// On scene start, activates gameplay and pushes LevelControl to Playing and then Resume with
/// controls unlocked; it needs LevelControl.instance, which is assigned in Awake.
/// </summary>
public class GameStartManger : MonoBehaviour
{
    public Animator anim;
    public GameObject menu;
    public GameObject gamePlay;
    void Awake()
    {
        // Plays only when an AudioSource is attached and the SFX pref is 1; a missing key reads as
        // 0, so the sound stays off.
        if (GetComponent<AudioSource>() && PlayerPrefs.GetInt("SFX") == 1)
        {
            GetComponent<AudioSource>().Play();
        }
    }
    void Start()
    {
        gamePlay.SetActive(true);
        // Both calls pass through the guards in GameStatusChange, so they are dropped while a
        // scene load is pending or locked is true.
        LevelControl.instance.GameStatusChange(GameStatus.Playing);
        GHQCommunication.instance.UnLockControls();
        LevelControl.instance.GameStatusChange(GameStatus.Resume);
    }
}
/// <summary>
/// Copies the virtual joystick axes into InputControl each frame, on Android only. While
/// lockControls is set (for example while the map is shown) it stops writing, and the last values
/// stay in place.
/// </summary>
public class JoystickControlsNew : MonoBehaviour
{
    public CNAbstractController MovementJoystick;
    public InputControl inputControl;
    void Start()
    {

    }
    void Update()
    {
        if (Application.platform == RuntimePlatform.Android && !InputControl.lockControls)
        {
            inputControl.moveX = MovementJoystick.GetAxis("Horizontal");
            inputControl.moveY = MovementJoystick.GetAxis("Vertical");
        }
    }
}
/// <summary>
/// Owns in-level game status: GameStatusChange updates gameStatus and the sound and ad calls, then
/// ChangeDialogStatus makes the dialogs, joystick and time scale match.
/// </summary>
public class LevelControl : MonoBehaviour {
    public GameStatus gameStatus;
    public GameObject playDialog;
    public GameObject joystick;
    public GameObject pauseDialog;
    public GameObject clearDialog;
    public GameObject failedDialog;
    public GameObject levelLoadingObj;
    public GameObject Radar;
    public GameObject Map;

    /// <summary>
    /// The time scale to restore on unpause; it is captured at Start and again each time
    /// PauseTimeScaleToggle actually pauses.
    /// </summary>
    private float pausedTime;
    /// <summary>
    /// Set by LevelLoader; once non-null it blocks every further status change and drives the
    /// loading slider.
    /// </summary>
    private AsyncOperation level;
    public static LevelControl instance;
    /// <summary>
    /// While locked is true, GameStatusChange ignores every request.
    /// </summary>
    public bool locked = false, yes = false;

    void Awake()
    {
        // Assigned in Awake so that other scripts' Start methods, such as GameStartManger's, can
        // reach it.
        instance = this;
    }

    void Start () {
        pausedTime = Time.timeScale;
        // The argument is the status before the increment, while the field already holds the next
        // enum member when the call runs, so the equality guard compares the two and the switch
        // acts on the old value.
        GameStatusChange(gameStatus++);
        // Invoke counts scaled time, so the play dialog and joystick appear after half a second of
        // unpaused time.
        Invoke("ShowPlayDialog", .5f);
        UnityEngine.Advertisements.Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", true);
         AdsManager.HideBanner();
    }
    void ShowPlayDialog()
    {
        playDialog.SetActive(true);
        joystick.SetActive(true);
    }
	void Update () {
        // Escape toggles pause only in Playing, Resume or Pause, picking the direction from
        // whether the pause dialog is shown.
        if (gameStatus == GameStatus.Playing || gameStatus == GameStatus.Resume || gameStatus == GameStatus.Pause)
        {
            if (!pauseDialog.activeInHierarchy && Input.GetKeyDown(KeyCode.Escape))
            {
                GameStatusChange(GameStatus.Pause);
            }
            else if (pauseDialog.activeInHierarchy && Input.GetKeyDown(KeyCode.Escape))
            {
                GameStatusChange(GameStatus.Resume);
            }
        }
        // While the map overlay is up, a click or Escape closes it and resumes play through
        // MapButton_Click(false).
        if (IndicatorDistance.isShowingMap)
        {
            if (Input.GetKeyDown(KeyCode.Mouse0) || Input.GetKeyDown(KeyCode.Escape))
            {
                IndicatorDistance.isShowingMap = false;
                MapButton_Click(false);
            }
        }
        if (level!=null)
        {
            // The slider is looked up among levelLoadingObj's children on every frame of the load.
            levelLoadingObj.GetComponentInChildren<Slider>().value = level.progress;   
        }
    }
    public string GetTimeString(float levelTimer)
    {
        if (levelTimer <= 0)
        {
            return "00:00";
        }

        // Example: 125.7 seconds gives m = 2 and s = 5, shown as 02:05. Minutes have no cap, so
        // 6000 seconds shows as 100:00.
        float m = Mathf.Floor(levelTimer/ 60);
        float s = Mathf.Floor(levelTimer % 60);
        return (m<10? "0":string.Empty) + m + ":" + (s<10? "0":string.Empty) + s;
    }
    /// <summary>
    /// Showing the map locks joystick input and drops to defaultStatus, which hides every dialog
    /// but leaves the time scale alone; hiding the map unlocks input and resumes.
    /// </summary>
    public void MapButton_Click(bool show)
    {
        if (show)
        {
            Map.SetActive(true);
            InputControl.lockControls = true;
            GameStatusChange(GameStatus.defaultStatus);
        }
        else
        {
            Map.SetActive(false);
            InputControl.lockControls = false;
            GameStatusChange(GameStatus.Resume);
        }
    }
    /// <summary>
    /// The MenuWindow string tells MenuGUIManager.Start whether to open the level map or the home
    /// view.
    /// </summary>
    public void MenuButton_Click(bool levelMap)
    {
        GameStatusChange(GameStatus.defaultStatus);
        if(levelMap)
            PlayerPrefs.SetString("MenuWindow", "Level");
        else
            PlayerPrefs.SetString("MenuWindow", "Home");

        GameObject envGo = GameObject.Find("Env");
        if (envGo)
            Destroy(envGo);
        LevelLoader(1);
    }
    public void GameStatusChange(GameStatus gs)
    {
        // A repeat of the current status, a pending scene load or locked makes the call a no-op,
        // and UpdatePrefs is skipped as well.
        if (gs == gameStatus || level != null || locked)
            return;
        switch (gs)
        {
            case GameStatus.defaultStatus:
                gameStatus = GameStatus.defaultStatus;
                PlaySound.BgMusicCheck();
                ChangeDialogStatus();
                break;
            case GameStatus.Resume:
                AdsManager.HideBanner();
                gameStatus = GameStatus.Resume;
                PlaySound.BgMusicCheck();
                ChangeDialogStatus();
                break;
            case GameStatus.Playing:
                AdsManager.HideBanner();
                gameStatus = GameStatus.Playing;
                PlaySound.BgMusicCheck();
                ChangeDialogStatus();
                break;
            case GameStatus.Pause:
                AdsManager.ShowBanner();
                AdBuddizBinding.ShowAd();
                gameStatus = GameStatus.Pause;
                PlaySound.PauseBgMusic();
                ChangeDialogStatus();
                break;
            case GameStatus.Restart:
                AdsManager.HideBanner();
                gameStatus = GameStatus.Restart;
                PlaySound.PauseBgMusic();
                // Trace: LevelLoader's inner defaultStatus request passes the guards (status is
                // Restart and no load has started yet), so gameStatus ends as defaultStatus, and
                // the ChangeDialogStatus below runs the defaultStatus branch.
                LevelLoader(Application.loadedLevel);
                ChangeDialogStatus();
                break;
            case GameStatus.Failed:
                AdsManager.ShowAdmobInterstitial();
                AdsManager.ShowBanner();
                gameStatus = GameStatus.Failed;
                PlaySound.PauseBgMusic();
                GameScores.instance.UpdateFailed();
                // The dialog appears 3.1 seconds of scaled time later and reflects whatever
                // gameStatus holds at that moment; time only freezes when it fires.
                Invoke("ChangeDialogStatus", 3.1f);
                break;
            case GameStatus.Clear:
                AdsManager.ShowBanner();
                gameStatus = GameStatus.Clear;
                PlaySound.PauseBgMusic();
                GameScores.instance.UpdateComplete();
                Invoke("ChangeDialogStatus", 3.1f);
                break;
            default:
                print("Nothing Changed in GameStatus");
                break;
        }
        // Runs after every accepted change, but only the Clear status writes prefs.
        UpdatePrefs();
    }
    private void UpdateScoreOnGUI()
    {
        switch (gameStatus)
        {
            case GameStatus.Clear:
                break;
            case GameStatus.Failed:
                break;
            default:
                print("Nothing Changed in scores");
                break;
        }
    }
    private void UpdatePrefs()
    {
        switch (gameStatus)
        {
            case GameStatus.Clear:
                // The scene index minus one is the level number: clearing scene 4 stores 3 unless
                // a higher value is already saved, so this path only ever raises the stored
                // progress.
                int cLevel = Application.loadedLevel-1;
                if (!PlayerPrefs.HasKey("currentLevel")) //Save completed level in prefs
                {
                    PlayerPrefs.SetInt("currentLevel", cLevel);
                }
                else if (cLevel > PlayerPrefs.GetInt("currentLevel"))
                {
                    PlayerPrefs.SetInt("currentLevel", cLevel);
                }
                break;
            case GameStatus.Failed:
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Time.timeScale persists across scene loads, so a value below 1 left by a pause or an end
    /// dialog is reset to 1 before the new scene runs.
    /// </summary>
    private void LevelLoader(int levelIndex)
    {
        // This must run before level is assigned, because a non-null level makes GameStatusChange
        // return early. It does nothing if status is already defaultStatus.
        GameStatusChange(GameStatus.defaultStatus);
        levelLoadingObj.SetActive(true);
        level = Application.LoadLevelAsync(levelIndex);
        if (Time.timeScale<1.0f)
        {
            Time.timeScale = 1.0f;
        }
    }
    /// <summary>
    /// Inserts a new "Camera Parent" above the main camera's parent object, copying its world
    /// position and rotation, then enables that object's Animator and a MotionBlur on its first
    /// child.
    /// </summary>
    private void PlayerIsDead() {
        GameObject camera = Camera.main.transform.parent.gameObject;
        GameObject cameraParent = new GameObject("Camera Parent");
        camera.transform.parent = null;
        cameraParent.transform.position = camera.transform.position;
        cameraParent.transform.rotation = camera.transform.rotation;
        // The rig was detached above, so its parent is null here and Camera Parent is placed at
        // the scene root.
        cameraParent.transform.parent = camera.transform.parent;

        camera.transform.parent = cameraParent.transform;
        camera.GetComponent<Animator>().enabled = true;
        camera.transform.GetChild(0).gameObject.GetComponent<MotionBlur>().enabled = true;
    }
    private void UpdateAdsStatus()
    {
        switch (gameStatus)
        {
            case GameStatus.Playing:
            case GameStatus.defaultStatus:
            case GameStatus.Resume:
                break;
            case GameStatus.Clear:
                break;
            case GameStatus.Failed:
                break;
            case GameStatus.Pause:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Every branch sets all five objects (four dialogs and the joystick), so no earlier state
    /// carries over. Pause, Clear and Failed freeze time, Playing and Resume restore it, and
    /// defaultStatus and Restart leave the time scale alone.
    /// </summary>
    private void ChangeDialogStatus()
    {
        switch (gameStatus)
        {
            case GameStatus.defaultStatus:
                clearDialog.SetActive(false);
                playDialog.SetActive(false);
                joystick.SetActive(false);
                pauseDialog.SetActive(false);
                failedDialog.SetActive(false);
                break;
            case GameStatus.Playing:
                playDialog.SetActive(true);
                joystick.SetActive(true);
                pauseDialog.SetActive(false);
                clearDialog.SetActive(false);
                failedDialog.SetActive(false);
                PauseTimeScaleToggle(false);
                break;
            case GameStatus.Pause:
                pauseDialog.SetActive(true);
                joystick.SetActive(false);
                clearDialog.SetActive(false);
                failedDialog.SetActive(false);
                playDialog.SetActive(false);
                PauseTimeScaleToggle(true);
                break;
            case GameStatus.Resume:
                playDialog.SetActive(true);
                joystick.SetActive(true);
                pauseDialog.SetActive(false);
                clearDialog.SetActive(false);
                failedDialog.SetActive(false);
                PauseTimeScaleToggle(false);
                break;
            case GameStatus.Restart:
                pauseDialog.SetActive(false);
                joystick.SetActive(false);
                clearDialog.SetActive(false);
                failedDialog.SetActive(false);
                playDialog.SetActive(false);
                break;
            case GameStatus.Clear:
                clearDialog.SetActive(true);
                joystick.SetActive(false);
                pauseDialog.SetActive(false);
                failedDialog.SetActive(false);
                playDialog.SetActive(false);
                PauseTimeScaleToggle(true);
                break;
            case GameStatus.Failed:
                failedDialog.SetActive(true);
                joystick.SetActive(false);
                pauseDialog.SetActive(false);
                clearDialog.SetActive(false);
                playDialog.SetActive(false);
                PauseTimeScaleToggle(true);
                break;
            default:
                print("Nothing Changed in Dialog");
                break;
        }
        UpdateAdsStatus();
    }

    /// <summary>
    /// Pausing saves the scale and sets 0 only if time is running; every other call restores
    /// pausedTime, including a pause request made while already at 0. Example: scale 1, pause gives
    /// pausedTime 1 and scale 0, then resume gives scale 1.
    /// </summary>
    private void PauseTimeScaleToggle(bool pause)
    {
        GHQCommunication.instance.PauseGHQ(pause);
	   	if(Time.timeScale>0 && pause)
        {
	   		pausedTime = Time.timeScale;
	   		Time.timeScale = 0;
	   	}
	   	else {
	   		Time.timeScale = pausedTime;
	   	}
	}
    /// <summary>
    /// Polls once per frame until Unity Ads reports ready, then shows an ad; it has to be run
    /// through StartCoroutine.
    /// </summary>
    IEnumerator ShowAdWhenReady()
    {
        while (!UnityEngine.Advertisements.Advertisement.isReady())
            yield return null;
        UnityEngine.Advertisements.Advertisement.Show();
    }
}

/// <summary>
/// Switches among the home (LiveView), level map, settings and quit panels. Start syncs the sound
/// icons with MyAudioSettings and honours the MenuWindow key, deleting it so it applies only once.
/// </summary>
public class MenuGUIManager : MonoBehaviour {
    public GameObject LiveView, MapView, SettingsPanel, QuitPanel, musicOn, musicOff, soundOn, soundOff;
    AsyncOperation Level;
    public Slider LevelLoader;
    public static MenuGUIManager instance;
    public GUIlevelManager instance1;
    void Start()
    {
        instance = this;
        // A setting of 1 shows the on icon; any other value shows the off icon.
        bool value = MyAudioSettings.soundEffects == 1;
        soundOff.SetActive(!value);
        soundOn.SetActive(value);
        value = MyAudioSettings.background == 1;
        musicOff.SetActive(!value);
        musicOn.SetActive(value);
        if (PlayerPrefs.HasKey("MenuWindow"))
        {
            if (PlayerPrefs.GetString("MenuWindow") == "Level")
            {
                MenuStartButton_Click();
            }
            PlayerPrefs.DeleteKey("MenuWindow");
        }
    }
    void Update()
    {
        // Escape is ignored once a level load has begun. On the home view it opens the quit panel;
        // on any other panel it goes back home.
        if (Input.GetKeyDown(KeyCode.Escape) && Level==null)
        {
            if (LiveView.activeInHierarchy)
            {
                MenuQuitButton_Click();
            }
            else if(MapView.activeInHierarchy || SettingsPanel.activeInHierarchy || QuitPanel.activeInHierarchy)
            {
                MenuBackButton_Click();
            }
        }
        if (Level != null)
        {
            LevelLoader.value = Level.progress;
        }
    }
    public void MenuStartButton_Click()
    {
        LiveView.SetActive(false);
        MapView.SetActive(true);
    }

    /// <summary>
    /// All three branches restore the home view; nothing changes if none of the map, settings or
    /// quit panels is active.
    /// </summary>
    public void MenuBackButton_Click()
    {
        PlaySound.BgMusicCheck();
        if (MapView.activeInHierarchy)
        {
            LiveView.SetActive(true);
            MapView.SetActive(false);
            SettingsPanel.SetActive(false);
            QuitPanel.SetActive(false);
        }
        else if (SettingsPanel.activeInHierarchy)
        {
            LiveView.SetActive(true);
            MapView.SetActive(false);
            SettingsPanel.SetActive(false);
            QuitPanel.SetActive(false);
        }
        else if (QuitPanel.activeInHierarchy)
        {
            LiveView.SetActive(true);
            MapView.SetActive(false);
            SettingsPanel.SetActive(false);
            QuitPanel.SetActive(false);
        }
    }
    public void MenuQuitButton_Click()
    {
        PlaySound.PauseBgMusic();
        QuitPanel.SetActive(true);
        LiveView.SetActive(false);
        MapView.SetActive(false);
        SettingsPanel.SetActive(false);
    }
    public void MenuSettingsButton_Click()
    {

        SettingsPanel.SetActive(true);
        QuitPanel.SetActive(false);
        LiveView.SetActive(false);
        MapView.SetActive(false);
    }

    public void MapLoadLevel()
    {
        // Uses the level chosen in GUIlevelManager; the returned operation drives the LevelLoader
        // slider in Update and disables Escape handling. The slider's parent object serves as the
        // loading panel.
        Level = GUIlevelManager.instance.loadSelectedLevel();
        LevelLoader.transform.parent.gameObject.SetActive(true);

    }
    /// <summary>
    /// status true shows the on icon, which Start pairs with a value of 1, yet the field is set to
    /// 0 before the toggle call, and the call's return becomes the final value.
    /// </summary>
    public void MenuSound_click(bool status)
    {
        soundOff.SetActive(!status);
        soundOn.SetActive(status);
        if (status)
        {
            MyAudioSettings.soundEffects = 0;
            MyAudioSettings.soundEffects = MyAudioSettings.ToggleSaveSoundEffectsSettings();
        }
        else
        {
            MyAudioSettings.soundEffects = 1;
            MyAudioSettings.soundEffects = MyAudioSettings.ToggleSaveSoundEffectsSettings();
        }
        print(status + "" + MyAudioSettings.soundEffects);
    }
    /// <summary>
    /// Same pattern as MenuSound_click, applied to background music, followed by
    /// PlaySound.BgMusicCheck.
    /// </summary>
    public void MenuMusic_click(bool status)
    {
        musicOff.SetActive(!status);
        musicOn.SetActive(status);
        if (status)
        {
            MyAudioSettings.background = 0;
            MyAudioSettings.background = MyAudioSettings.ToggleSaveBackgroundSoundSettings();
        }
        else
        {
            MyAudioSettings.background = 1;
            MyAudioSettings.background = MyAudioSettings.ToggleSaveBackgroundSoundSettings();
        }
        print(status + "" + MyAudioSettings.background);

        PlaySound.BgMusicCheck();
    }
}
