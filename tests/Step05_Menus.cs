/*
 * Drives the main menu, the audio option panel, the pause context and the music and sound-effect
 * players, and checks what each flow visibly does. Each test either loads a real scene through
 * Load, which records each loaded scene's name in `loaded`, or builds a small object tree inside
 * Host.Build and lets a few frames run so the components start. Flows move forward through
 * Host.Frame, RunFrames, RunSeconds and RunUntil. Most tests end by asserting that Host.Errors is
 * empty, so a logged error fails a flow even when its state checks pass.
 */
using System;
using Object = UnityEngine.Object;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class Step05_Menus : GameTest
{
    /// <summary>
    /// Scene names in load order, added by the handler that Load attaches. xUnit creates a new
    /// instance for each test, so each test starts with an empty list. Tests compare it with exact
    /// sequences such as main menu, then loading, then the target, so an extra or repeated load
    /// fails them.
    /// </summary>
    readonly List<string> loaded = new List<string>();

    /// <summary>Registers the host's build list and loads one scene by name, as the engine would.</summary>
    void Load(string scene)
    {
        // The build list is registered before LoadScene so that the scene name passed to it can be
        // resolved.
        Scenes.Register();
        // The handler is attached before the load so that the scene being loaded is recorded too.
        // The menu-button theory relies on that entry being index 0 and the loading scene being
        // index 1.
        Host.SceneLoaded += s => loaded.Add(s.name);
        SceneManager.LoadScene(scene);
        // One frame lets the loaded scene's objects start before the test looks them up.
        Host.Frame();
    }

    /// <summary>
    /// GameObject.Find returns only an active object named Canvas, so this works only after the
    /// main menu scene has loaded.
    /// </summary>
    static GameButtons Menu() { return GameObject.Find("Canvas").GetComponent<GameButtons>(); }

    /// <summary>
    /// Polled by RunUntil to wait until a load has finished.
    /// </summary>
    static string Active() { return SceneManager.GetActiveScene().name; }

    // ---------------------------------------------------------------- J08

    [Fact]
    public void J08_MainMenu()
    {
        Load(Scenes.MainMenu);
        var menu = Menu();
        var panelAnim = menu.mainmenuPanel.GetComponent<Animator>();

        // Holding the left mouse button for one frame is the tap that starts the intro: Gulgor
        // starts moving, the camera starts its move and the tap prompt hides.
        Input.SetKey(KeyCode.Mouse0, true);
        Host.Frame();
        Input.SetKey(KeyCode.Mouse0, false);
        Assert.True(menu.gulgor.shouldMove);
        Assert.True(menu.mainCamera.move);
        Assert.False(menu.tapToContinue.gameObject.activeSelf);

        // After 2.5 s the first title has faded to zero alpha, the main title is fully opaque and
        // the camera has reached movepoint.
        Host.RunSeconds(2.5f);
        Assert.True(menu.firstTitle[0].color.a <= 0);
        Assert.Equal(1f, menu.mainTitle[0].color.a);
        Assert.Equal(menu.movepoint.position, menu.mainCamera.transform.position);

        // Gulgor's walk has no fixed length here, so the test waits up to 5 s for isReached. The
        // extra frame lets the panel animator's move flag and the downlight follow it.
        Assert.True(Host.RunUntil(() => menu.gulgor.isReached, 5f));
        Host.Frame();
        Assert.True(panelAnim.GetBool("move"));
        Assert.True(menu.gulgor.downlight.activeSelf);

        // OptionButton toggles. The first call opens the panel, slides the main panel left and
        // locks the main buttons. The second call closes the panel and unlocks them, but the
        // option button itself is expected to stay non-interactable.
        menu.OptionButton();
        Assert.True(menu.optionPanel.activeSelf);
        Assert.True(panelAnim.GetBool("moveLeft"));
        Assert.All(menu.mainbuttons, b => Assert.False(b.interactable));
        menu.OptionButton();
        Assert.False(menu.optionPanel.activeSelf);
        Assert.False(menu.optionButton.interactable);
        Assert.All(menu.mainbuttons, b => Assert.True(b.interactable));

        // No closes the exit prompt and gives the main buttons back. Yes is checked only through
        // the host's quit flag.
        menu.ExitButton();
        Assert.True(menu.exitPanel.activeSelf);
        menu.No();
        Assert.False(menu.exitPanel.activeSelf);
        Assert.All(menu.mainbuttons, b => Assert.True(b.interactable));
        menu.ExitButton();
        menu.Yes();
        Assert.True(Host.QuitRequested);

        // A non-empty saved path is stored first, so the test can see NewGame clear it to the
        // empty string.
        PlayerPrefs.SetString("dataPath", "somewhere/slot1_data.json");
        menu.NewGame();
        menu.PressedStartButton();
        // The start button goes through the loading scene on its way to the intro. Afterwards
        // SceneToLoad is expected to hold 3.
        Assert.True(Host.RunUntil(() => Active() == "scene_intro", 5f));
        Assert.Equal(new[] { Scenes.MainMenu, Scenes.Loading, "scene_intro" }, loaded);
        Assert.Equal("", PlayerPrefs.GetString("dataPath"));
        Assert.Equal(3, PlayerPrefs.GetInt("SceneToLoad"));
        Assert.Empty(Host.Errors);
    }

    /// <summary>
    /// Each row names a GameButtons method, the scene it should end up loading, and whether the
    /// main buttons stay interactable. nameof keeps the method names checked at compile time, while
    /// reflection calls them by name.
    /// </summary>
    [Theory]
    [InlineData(nameof(GameButtons.PressedStartEndlessButton), "scene_endless", false)]
    [InlineData(nameof(GameButtons.PressedCreditsButton), "scene_credits", false)]
    [InlineData(nameof(GameButtons.PressedTestButton), "scene_test", true)]
    [InlineData(nameof(GameButtons.ContinueFromLastSave), Scenes.Loading, false)]
    public void MenuButton_FadesOutAndSendsToItsScene(string button, string scene, bool buttonsStayOn)
    {
        Load(Scenes.MainMenu);
        var menu = Menu();
        // GetMethod with only a name searches public methods, so each row's method must be public.
        // Invoke with null passes no arguments.
        typeof(GameButtons).GetMethod(button).Invoke(menu, null);
        Host.Frame();
        Assert.True(menu.hasPressedPlay);
        // Only the test button leaves the first main button interactable. The other buttons lock
        // the menu as it fades out.
        Assert.Equal(buttonsStayOn, menu.mainbuttons[0].interactable);

        // For ContinueFromLastSave the target is the loading scene itself, so the wait ends as
        // soon as it loads. For every row, the loading scene must be loaded[1], straight after the
        // main menu at index 0.
        Assert.True(Host.RunUntil(() => loaded.Contains(scene), 5f));
        Assert.Equal(Scenes.Loading, loaded[1]);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TKey_OpensTheTestSceneOnce()
    {
        Load(Scenes.MainMenu);
        // The keys go press, release, press. The exact three-entry list checked afterwards expects
        // a single pass through the loading scene.
        Input.SetKey(KeyCode.T, true);
        Host.Frame();
        Input.SetKey(KeyCode.T, false);
        Host.Frame();
        Input.SetKey(KeyCode.T, true);
        Host.Frame();
        Assert.True(Host.RunUntil(() => Active() == "scene_test", 5f));
        Assert.Equal(new[] { Scenes.MainMenu, Scenes.Loading, "scene_test" }, loaded);
    }

    [Fact]
    public void MainMenuButtonDisabler_LocksEveryButton()
    {
        Load(Scenes.MainMenu);
        // ButtonDisabler is called directly on the Canvas's MainMenuButtonDisabler, and every main
        // button must then report non-interactable.
        GameObject.Find("Canvas").GetComponent<MainMenuButtonDisabler>().ButtonDisabler();
        Assert.All(Menu().mainbuttons, b => Assert.False(b.interactable));
    }

    // ---------------------------------------------------------------- J09

    class Settings
    {
        /// <summary>
        /// Handles that BuildSettingsScene returns: the two data handlers, each slider with its
        /// mute toggle, one sound-effect source and one music source to watch.
        /// </summary>
        public DataHandler data;
        public UserDataHandler user;
        public Slider sfxSlider, bgmSlider;
        public Toggle sfxMute, bgmMute;
        public AudioSource shot, music;
    }

    /// <summary>A level's audio objects: the handlers, the in-game option panel and two players.</summary>
    static Settings BuildSettingsScene()
    {
        // The build lambda fills the fields of `s`, so `s` is created before Build and returned
        // only after the components have run.
        var s = new Settings();
        Host.Build(() =>
        {
            var user = Make("UserDataHandler");
            user.tag = "UserDataHandler";
            s.user = user.AddComponent<UserDataHandler>();
            var data = Make("DataHandler");
            data.tag = "DataHandler";
            s.data = data.AddComponent<DataHandler>();

            // The option panel lives under the in-game canvas, with a Sound child holding the BGM
            // and SFX holders. J09 walks three parents up from the SFX slider to reach this panel.
            var ui = Make("Canvas_InGameUI");
            ui.tag = "Canvas_InGameUI";
            var panel = Make("OptionPanel", ui);
            panel.AddComponent<OptionPanel>();
            var sound = Make("Sound", panel);
            s.bgmSlider = VolumeSlider(Make("BGMHolder", sound), out s.bgmMute);
            s.sfxSlider = VolumeSlider(Make("SFXHolder", sound), out s.sfxMute);

            // SlimeTokenAudio is given a token instantiator and a pickup list. The token behaviour
            // is disabled so its per-frame update does not run, and the empty pickup array gives
            // it no pickups.
            var tokens = Make("SlimeTokens").AddComponent<SlimeTokenBehavior>();
            tokens.enabled = false;
            var tokenAudio = Make("SlimeTokenAudio");
            tokenAudio.AddComponent<AudioSource>();
            var audio = tokenAudio.AddComponent<SlimeTokenAudio>();
            audio.instantiator = tokens;
            audio.slimePickUpBehavior = new SlimeTokenPickupBehavior[0];

            // A bullet with a ProjectileSoundController provides the sound-effect source whose
            // volume and mute the test expects to follow the SFX slider and toggle.
            var bullet = Make("Bullet");
            s.shot = bullet.AddComponent<AudioSource>();
            bullet.AddComponent<ProjectileSoundController>();

            // The music source is a child of the BackgroundHandler object, and it is the one
            // expected to follow the BGM slider and toggle.
            var handler = Make("OptionSoundHandler");
            handler.AddComponent<BackgroundHandler>();
            s.music = Make("Music", handler).AddComponent<AudioSource>();
        });
        // Two frames let each component's start-up and first update run before the caller asserts
        // on the loaded settings.
        Host.RunFrames(2);
        return s;
    }

    /// <summary>A holder's slider, with its mute toggle as the slider's child 3.</summary>
    static Slider VolumeSlider(GameObject holder, out Toggle mute)
    {
        // Three placeholder children are made first so that the mute toggle becomes child index 3:
        // Part0, Part1 and Part2 take indices 0 to 2, and Mute takes 3.
        var slider = Make("Slider", holder).AddComponent<Slider>();
        for (int i = 0; i < 3; i++) Make("Part" + i, slider.gameObject);
        mute = Make("Mute", slider.gameObject).AddComponent<Toggle>();
        return slider;
    }

    [Fact]
    public void J09_AudioSettings()
    {
        // Stored before the build: BGM at 0.25 and muted. SFX has nothing stored, and its slider
        // starts at 1.
        PlayerPrefs.SetFloat("BGMvolume", 0.25f);
        PlayerPrefs.SetInt("BGMmute", 1);
        var s = BuildSettingsScene();
        Assert.Equal(1f, s.sfxSlider.value);
        Assert.True(s.bgmMute.isOn);
        Assert.True(s.music.mute);
        // Three parents up from the SFX slider (SFXHolder, then Sound, then OptionPanel) is the
        // option panel, which is expected to start hidden.
        Assert.False(s.sfxSlider.transform.parent.parent.parent.gameObject.activeSelf);

        // Unmuting gives back the stored music volume; the sliders then set the volumes.
        s.bgmMute.isOn = false;
        Host.Frame();
        Assert.False(s.music.mute);
        Assert.Equal(0.25f, s.music.volume);
        // Two frames after the sliders move, each source and the UserDataHandler are expected to
        // carry the new values.
        s.bgmSlider.value = 0.3f;
        s.sfxSlider.value = 0.4f;
        Host.RunFrames(2);
        Assert.Equal(0.3f, s.music.volume);
        Assert.Equal(0.3f, s.user.bgmVolume);
        Assert.Equal(0.4f, s.shot.volume);
        Assert.Equal(0.4f, s.user.sfxVolume);
        // Muting both drops each slider to 0 and locks it, while the volume from before the mute
        // is kept for later.
        s.bgmMute.isOn = true;
        s.sfxMute.isOn = true;
        Host.RunFrames(3);
        Assert.True(s.music.mute);
        Assert.True(s.user.bgmMute);
        Assert.Equal(0f, s.bgmSlider.value);
        Assert.False(s.bgmSlider.interactable);
        Assert.True(s.shot.mute);
        Assert.True(s.user.sfxMute);
        Assert.Equal(0f, s.sfxSlider.value);
        Assert.Empty(Host.Errors);

        // Quit: the scene's objects are destroyed; the next launch starts from what was stored.
        Host.Reset(DataPath);
        s = BuildSettingsScene();
        // The stored SFX volume is the 0.4 set before muting, not the slider's 0 while muted.
        // Unmuting BGM further down gives back 0.3 in the same way.
        Assert.Equal(0.4f, s.data.storedSFXvolume);
        Assert.True(s.data.storedSFXmuteValue);
        Assert.True(s.sfxMute.isOn);
        Assert.True(s.shot.mute);
        Assert.Equal(0.4f, s.user.sfxVolume);
        Assert.Equal(0.3f, s.data.storedBGMvolume);
        Assert.True(s.bgmMute.isOn);
        Assert.True(s.music.mute);
        s.bgmMute.isOn = false;
        Host.Frame();
        Assert.Equal(0.3f, s.music.volume);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void Unmute_GivesBackTheVolumeBeforeMute()
    {
        var s = BuildSettingsScene();
        s.sfxSlider.value = 0.7f;
        Host.Frame();
        // 0.7 is applied one frame before muting, so it is the value that gets stored. Three
        // frames let the mute reach the slider, the source and the stored data.
        s.sfxMute.isOn = true;
        Host.RunFrames(3);
        Assert.Equal(0.7f, s.data.storedSFXvolume);
        Assert.False(s.sfxSlider.interactable);

        // Unmuting puts 0.7 back on the slider, unlocks the slider and unmutes the source at that
        // volume, all within one frame.
        s.sfxMute.isOn = false;
        Host.Frame();
        Assert.Equal(0.7f, s.sfxSlider.value);
        Assert.True(s.sfxSlider.interactable);
        Assert.False(s.shot.mute);
        Assert.Equal(0.7f, s.shot.volume);
    }

    [Theory]
    [InlineData(0, true)]
    [InlineData(1, false)]
    [InlineData(2, true)]
    public void SkipButton_HiddenOnlyForTheFirstNewGame(int newGames, bool shown)
    {
        // No file is written for zero new games. For a count of 1, UserData.json under DataPath
        // holds the encrypted text {"numberOfNewGame":1}. The rows expect the skip button hidden
        // only when the count is exactly 1.
        if (newGames > 0)
        {
            System.IO.Directory.CreateDirectory(DataPath);
            System.IO.File.WriteAllBytes(DataPath + "/UserData.json", Encryption.Encrypt("{\"numberOfNewGame\":" + newGames + "}"));
        }
        GameObject skip = null;
        Host.Build(() =>
        {
            var user = Make("UserDataHandler");
            user.tag = "UserDataHandler";
            user.AddComponent<UserDataHandler>();
            // Skip starts active. DataHandler gets it as skipButton and is the only component that
            // can hide it during the frame that follows.
            skip = Make("Skip");
            Make("DataHandler").AddComponent<DataHandler>().skipButton = skip;
        });
        Host.Frame();
        Assert.Equal(shown, skip.activeSelf);
    }

    // ---------------------------------------------------------------- J10

    class PauseMenu
    {
        /// <summary>
        /// References that BuildPauseMenu returns: the context changer under test, the pause
        /// panel's button disabler, the two panels whose visibility swaps, and a music source the
        /// context can fade.
        /// </summary>
        public ContextChanger context;
        public ButtonDisabler disabler;
        public GameObject gameUI, pauseUI;
        public AudioSource music;
    }

    static PauseMenu BuildPauseMenu()
    {
        var p = new PauseMenu();
        Host.Build(() =>
        {
            var ui = Make("Canvas_InGameUI");
            p.gameUI = Make("Controls", ui);
            var gameWidget = p.gameUI.AddComponent<CanvasRenderer>();
            p.pauseUI = Make("PausePanel", ui);
            var pauseWidget = p.pauseUI.AddComponent<CanvasRenderer>();
            p.pauseUI.SetActive(false);
            p.music = Make("Music").AddComponent<AudioSource>();
            // The context hides the game controls' renderer and shows the pause panel's renderer.
            // Its canvas lists are empty arrays rather than null, and its fade target is a
            // CanvasGroup on the same canvas.
            p.context = ui.AddComponent<ContextChanger>();
            p.context.widgetsToHide = new[] { gameWidget };
            p.context.widgetsToShow = new[] { pauseWidget };
            p.context.canvasesToHide = new Canvas[0];
            p.context.canvasesToShow = new Canvas[0];
            p.context.toFade = ui.AddComponent<CanvasGroup>();
            // The music source is the only entry in gameAudioSources, so it is the source
            // ReturnToMainMenu fades out.
            p.context.gameAudioSources = new[] { p.music };
            p.context.fadeSpeed = 2;
            p.disabler = p.pauseUI.AddComponent<ButtonDisabler>();
            // Restart and Home are the two buttons that DisableButtons locks.
            p.disabler.buttonToBeDisable = new[] { Make("Restart", p.pauseUI).AddComponent<Button>(), Make("Home", p.pauseUI).AddComponent<Button>() };
        });
        return p;
    }

    [Fact]
    public void J10_PauseMenu()
    {
        // The level is loaded first so that it becomes loaded[0], and Restart is expected to load
        // it again after the loading scene.
        Load("scene_level1");
        var p = BuildPauseMenu();
        Host.Frame();
        float before = Time.time;

        // Pause freezes scaled time: 30 frames later Time.time has not moved, and the context swap
        // has hidden the controls and shown the pause panel.
        p.context.Pause();
        p.context.ChangeToThisContext();
        Host.RunFrames(30);
        Assert.Equal(before, Time.time);
        Assert.False(p.gameUI.activeSelf);
        Assert.True(p.pauseUI.activeSelf);

        // After Play, 30 frames advance Time.time by 0.5 s. The assert therefore implies a host
        // frame of 1/60 s of scaled time (30 × 1/60 = 0.5).
        p.context.Play();
        p.context.ChangeToOppositeContext();
        Host.RunFrames(30);
        Assert.Equal(before + 0.5f, Time.time, 3);
        Assert.True(p.gameUI.activeSelf);
        Assert.False(p.pauseUI.activeSelf);

        // Restart is called while paused, so the asserts check that the pause is undone (time
        // scale 1 and the static noTransition flag false). They also check the autosave path and
        // scene index 4 handed on for the loading scene.
        p.context.Pause();
        p.context.Restart();
        Assert.True(Host.RunUntil(() => loaded.Count == 3, 5f));
        Assert.Equal(new[] { "scene_level1", Scenes.Loading, "scene_level1" }, loaded);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(DataPath + "/SavedGames/autosave_data.json", PlayerPrefs.GetString("dataPath"));
        Assert.Equal(4, PlayerPrefs.GetInt("SceneToLoad"));
        Assert.False(ContextChanger.noTransition);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ReturnToMainMenu_FromPause_ShowsTheMenuWithoutTheIntro()
    {
        Load("scene_level1");
        var p = BuildPauseMenu();
        // Music starts at full volume so the fade can be seen. 0.3 s after
        // ReturnToMainMenu(false), the volume is at or below zero and the time scale is back at 1
        // despite the pause.
        p.music.volume = 1f;
        p.context.Pause();
        p.disabler.DisableButtons();
        p.context.ReturnToMainMenu(false);
        Host.RunSeconds(0.3f);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(p.music.volume <= 0);
        Assert.All(p.disabler.buttonToBeDisable, b => Assert.False(b.interactable));

        Assert.True(Host.RunUntil(() => Active() == Scenes.MainMenu, 5f));
        // After this return, SceneToLoad holds 2, and two frames after the menu becomes active it
        // skips its intro. The camera is already at movepoint, the first title is hidden, and the
        // panel uses move_ver2 instead of move.
        Assert.Equal(2, PlayerPrefs.GetInt("SceneToLoad"));
        Host.Frame();
        Host.Frame();
        var menu = Menu();
        Assert.Equal(menu.movepoint.position, menu.mainCamera.transform.position);
        Assert.True(menu.gulgor.shouldMove);
        Assert.Equal(1f, menu.mainTitle[0].color.a);
        Assert.False(menu.firstTitle[0].gameObject.activeSelf);
        Assert.True(menu.mainmenuPanel.GetComponent<Animator>().GetBool("move_ver2"));
        Assert.Empty(Host.Errors);
    }

    // ---------------------------------------------------------------- J11

    class Boss : MonoBehaviour, IHealth
    {
        /// <summary>
        /// A minimal IHealth at 10 of 10 health. Setting CurrentHealth to 0 is how J11 ends the
        /// boss fight.
        /// </summary>
        public float CurrentHealth { get; set; } = 10;
        public float MaxHealth { get { return 10; } }
        public bool IsEnergyImmune { get { return false; } }
    }

    [Fact]
    public void J11_MusicAndAmbience()
    {
        // Level clips are 60 s long, so they are still playing at every check. Each accent clip
        // lasts 0.5 s.
        AudioClip lab = new AudioClip("lab", 60), saveLoad = new AudioClip("saveLoad", 60), over = new AudioClip("gameOver", 60);
        AudioClip d1 = new AudioClip("domain1", 60), d2 = new AudioClip("domain2", 60), fight = new AudioClip("boss", 60);
        AudioClip accent1 = new AudioClip("drip", 0.5f), accent2 = new AudioClip("howl", 0.5f);
        LevelHandler levels = null;
        BackgroundController bg = null;
        AudioSource accent = null;
        Boss boss = null;
        Animator death = null;
        GameObject saveLoadPanel = null;
        Host.Build(() =>
        {
            var camera = Make("Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            Make("Player_Gulgor");
            var handler = Make("LevelHandler");
            handler.tag = "levelHandler";
            levels = handler.AddComponent<LevelHandler>();
            // Four levels, each with a StageLimit holding LeftEnd and RightEnd. The boss goes
            // under level 2, and the handler is disabled so the test can set activeLevel by hand.
            levels.targetsToTrack = new List<Transform>();
            levels.levels = new GameObject[4];
            for (int i = 0; i < 4; i++)
            {
                levels.levels[i] = Make("Level" + i, handler);
                var limit = Make("StageLimit", levels.levels[i]);
                Make("LeftEnd", limit);
                Make("RightEnd", limit);
            }
            boss = Make("Boss", levels.levels[2]).AddComponent<Boss>();
            levels.enabled = false;
            death = Make("Panel_blackscreen").AddComponent<Animator>();
            saveLoadPanel = Make("SaveLoadPanel");
            saveLoadPanel.SetActive(false);

            var music = Make("Music");
            var accentObject = Make("AccentAudio", music);
            accent = accentObject.AddComponent<AudioSource>();
            var accents = accentObject.AddComponent<AccentAudio>();
            accents.accentClips = new[] { accent1, accent2 };
            accents.waitTime = 2f;
            var bgObject = Make("BackgroundMusic", music);
            bgObject.AddComponent<AudioSource>();
            bg = bgObject.AddComponent<BackgroundController>();
            bg.hasAccentAudio = true;
            bg.laboratoryClip = lab;
            bg.saveLoadClip = saveLoad;
            bg.gameOverClip = over;
            // Levels 1 and 3 are domain stages with clips d1 and d2, and level 2 is a boss stage.
            // Level 0 is expected to play the laboratory clip. A boss clip waits playDelay (0.5 s)
            // before it plays.
            bg.domainStageNumber = new List<int> { 1, 3 };
            bg.domainClips = new List<AudioClip> { d1, d2 };
            bg.bossStageNumber = new List<int> { 2 };
            bg.bossFightClips = new List<AudioClip> { fight };
            bg.playDelay = 0.5f;
            bg.saveLoadPanel = saveLoadPanel;
        });
        var source = bg.GetComponent<AudioSource>();
        // Returns the clip only while the source is playing, so Assert.Same fails when the
        // expected clip is set but stopped.
        Func<AudioClip> playing = () => source.isPlaying ? source.clip : null;

        levels.activeLevel = 0;
        Host.RunFrames(2);
        Assert.Same(lab, playing());
        Assert.False(accent.gameObject.activeSelf);
        // Opening the save/load panel switches the music to its clip within 0.3 s.
        saveLoadPanel.SetActive(true);
        Host.RunSeconds(0.3f);
        Assert.Same(saveLoad, playing());
        saveLoadPanel.SetActive(false);

        levels.activeLevel = 1;
        Host.RunFrames(2);
        Assert.Same(d1, playing());
        Assert.True(accent.gameObject.activeSelf);

        levels.activeLevel = 2;
        // 0.6 s covers the 0.5 s playDelay before the boss clip starts. Once the boss's health
        // reaches 0, the previous domain clip comes back within one frame.
        Host.RunSeconds(0.6f);
        Assert.Same(fight, playing());
        boss.CurrentHealth = 0;
        Host.Frame();
        Assert.Same(d1, playing());

        levels.activeLevel = 3;
        Host.RunFrames(2);
        Assert.Same(d2, playing());
        // currentDomain indexes domainClips: 1 on level 3 (d2), and 0 again on level 1 (d1). The
        // accent object is off on level 3 but on for level 1.
        Assert.Equal(1, bg.currentDomain);
        Assert.False(accent.gameObject.activeSelf);

        levels.activeLevel = 1;
        Host.Frame();
        Assert.Same(d1, playing());
        Assert.Equal(0, bg.currentDomain);

        // The accent waits its delay after each clip, in real time, then plays one of its clips.
        Time.timeScale = 0;
        // With the time scale at 0, only real time passes. At 1.9 s the 2 s waitTime has not run
        // out; at 2.1 s it has. The time scale is set back to 1 afterwards so the death step runs
        // normally.
        Host.RunSeconds(1.9f);
        Assert.False(accent.isPlaying);
        Host.RunSeconds(0.2f);
        Assert.True(accent.isPlaying);
        Assert.Contains(accent.clip, new[] { accent1, accent2 });
        Time.timeScale = 1;

        // Playing the blackscreen's death-dim animation switches the music to the game-over clip
        // within a second.
        death.Play("anim_deathDim");
        Host.RunSeconds(1f);
        Assert.True(bg.playGameOver);
        Assert.Same(over, playing());
        Assert.Empty(Host.Errors);
    }

    /// <summary>
    /// Builds one object named after T, with an AudioSource and a T. The out parameter is set after
    /// Build through the local `s`, because a lambda cannot assign an out parameter.
    /// </summary>
    static T Player<T>(out AudioSource source) where T : MonoBehaviour
    {
        T player = null;
        AudioSource s = null;
        Host.Build(() =>
        {
            var go = Make(typeof(T).Name);
            s = go.AddComponent<AudioSource>();
            player = go.AddComponent<T>();
        });
        source = s;
        return player;
    }

    [Fact]
    public void SoundPlayers_PlayTheirClipOnTheirEvent()
    {
        // Thirteen distinct clips, so each player's one-shot list shows which index it picked.
        // oneShots lists the clips in call order.
        var clips = Enumerable.Range(0, 13).Select(i => new AudioClip("clip" + i)).ToArray();

        var door = Player<DoorAudio>(out var doorSource);
        door.doorClip = clips[0];
        door.DoorSound();
        Assert.Equal(new[] { clips[0] }, doorSource.oneShots);

        var steam = Player<SteamSound>(out var steamSource);
        steam.steamClips = clips;
        // currentClip 2 selects steamClips[2] as the clip that PlaySteam plays.
        steam.currentClip = 2;
        steam.PlaySteam();
        Assert.Equal(new[] { clips[2] }, steamSource.oneShots);

        var spider = Player<SpiderBossSounds>(out var spiderSource);
        spider.spiderClips = clips;
        // Spider idle sets clips[0] as the source's own clip and plays it, while biting layers
        // clips[2] as a one-shot.
        spider.IdleSound();
        Assert.Same(clips[0], spiderSource.clip);
        Assert.True(spiderSource.isPlaying);
        spider.BitingSound();
        Assert.Equal(new[] { clips[2] }, spiderSource.oneShots);

        var mosquito = Player<MosquitoSounds>(out var mosquitoSource);
        mosquito.poopClip = clips[3];
        mosquito.PoopSound(true);
        Assert.Equal(new[] { clips[3] }, mosquitoSource.oneShots);

        var button = Player<ButtonAudio>(out var buttonSource);
        button.powerUpSelectClip = clips[4];
        button.OnPowerUpSelect();
        Assert.Equal(new[] { clips[4] }, buttonSource.oneShots);
        Assert.Empty(Host.Errors);
    }

    /// <summary>
    /// Same as Player but without its own Build, so several can be made inside one Build callback.
    /// </summary>
    static T Sound<T>() where T : MonoBehaviour
    {
        var go = Make(typeof(T).Name);
        go.AddComponent<AudioSource>();
        return go.AddComponent<T>();
    }

    // The creatures' and props' players, each with what it looks up, driven by their animation events.
    [Fact]
    public void AnimationEventPlayers_PlayTheirClips()
    {
        var c = Enumerable.Range(0, 14).Select(i => new AudioClip("clip" + i)).ToArray();
        // SFX stored at 0.3 and muted before the build. The shot's and the sludgeketon's sources
        // are expected to take these values once they start.
        PlayerPrefs.SetFloat("SFXvolume", 0.3f);
        PlayerPrefs.SetInt("SFXmute", 1);
        MonoBehaviour[] simple = null;
        ProjectileSound shot = null;
        CockroachSounds roach = null;
        SludgeketonSounds sludge = null;
        SpiderAudio spider = null;
        SkeletonMusic skeleton = null;
        Host.Build(() =>
        {
            // Setting tag on the returned component sets it on the component's object.
            Make("UserDataHandler").AddComponent<UserDataHandler>().tag = "UserDataHandler";
            Make("DataHandler").AddComponent<DataHandler>().tag = "DataHandler";
            Make("Player_Gulgor");
            var tp = Sound<GulgorTeleportAudio>();
            tp.tpClip = c[0];
            var pipe = Sound<PipeAudio>();
            pipe.pipeClip = c[1];
            var upgrade = Sound<UpgradeApparatusAudio>();
            upgrade.upgradeClip = c[2];
            var drip = Sound<WaterDripAudio>();
            drip.waterDrip = c[3];
            var projectile = Make("Projectile");
            shot = projectile.AddComponent<ProjectileSound>();
            shot.clip = c[4];
            projectile.AddComponent<ProjectileSoundController>();
            simple = new MonoBehaviour[] { tp, pipe, upgrade, drip, shot };
            (roach = Sound<CockroachSounds>()).cockroachSounds = c;
            (sludge = Sound<SludgeketonSounds>()).sludgeClip = c;
            spider = Sound<SpiderAudio>();
            spider.spiderSound = c;
            // EnemyAttack is present but disabled, so it does not update. Only its
            // playHittingSound flag matters, and AttackSound clears it.
            spider.gameObject.AddComponent<EnemyAttack>().enabled = false;
            (skeleton = Sound<SkeletonMusic>()).skeletonClips = c;
        });
        // One frame starts the components so they pick up the stored SFX settings.
        Host.Frame();

        ((GulgorTeleportAudio)simple[0]).GulgorTeleport();
        ((PipeAudio)simple[1]).PlayPipeSound();
        ((UpgradeApparatusAudio)simple[2]).EnterAppartus();
        ((WaterDripAudio)simple[3]).PlayDrip();
        shot.PlayOneShotSound();
        // simple[i] was given clip c[i] when it was built, so this loop checks that each player
        // made exactly one one-shot, of its own clip.
        for (int i = 0; i < simple.Length; i++)
            Assert.Equal(new[] { c[i] }, simple[i].GetComponent<AudioSource>().oneShots);
        var shotSource = shot.GetComponent<AudioSource>();
        Assert.Equal(0.3f, shotSource.volume);
        Assert.True(shotSource.mute);

        // Sludgketon: every event but the laser layers its clip; the laser restarts the source,
        // and idle stays quiet while anything plays.
        var s = sludge.GetComponent<AudioSource>();
        foreach (var e in new[] { "IdleSound", "GlowSound", "MediumGlowSound", "PunchSound", "CommandSound", "StompSound",
            "FastLaserSound", "SpitSound", "SpitTravel", "SpitHit", "SwordSwingSound", "ShutdownSound", "TelekinesisSound" })
            typeof(SludgeketonSounds).GetMethod(e).Invoke(sludge, null);
        // The thirteen events map in order onto c[0..3] and c[5..13]. c[4] is skipped because it
        // belongs to the laser.
        Assert.Equal(c.Where((_, i) => i != 4), s.oneShots);
        // LaserSound sets c[4] as the clip and plays it. The idle call after it adds nothing, so
        // the count stays at 13, and the source keeps the stored 0.3 and mute.
        sludge.LaserSound();
        Assert.True(s.isPlaying);
        Assert.Same(c[4], s.clip);
        sludge.IdleSound();
        Assert.Equal(13, s.oneShots.Count);
        Assert.Equal(0.3f, s.volume);
        Assert.True(s.mute);

        // The spider crawls only into silence; its attack clears the attack's hitting flag.
        var sp = spider.GetComponent<AudioSource>();
        var attack = spider.GetComponent<EnemyAttack>();
        // Crawling, walking and attack layer c[0], c[1] and c[2]. Then, with c[5] playing as the
        // source's clip, the next crawl adds nothing and the count stays at three.
        spider.CrawlingSound();
        spider.WalkingSound();
        attack.playHittingSound = true;
        spider.AttackSound();
        Assert.Equal(new[] { c[0], c[1], c[2] }, sp.oneShots);
        Assert.False(attack.playHittingSound);
        sp.clip = c[5];
        sp.Play();
        spider.CrawlingSound();
        Assert.Equal(3, sp.oneShots.Count);

        // The cockroach's flight restarts its clip; idle waits for silence; the bite layers.
        var r = roach.GetComponent<AudioSource>();
        // Flying plays c[1] as the clip, so the idle called straight after finds the source busy.
        // After 1.1 s the source is expected to be quiet: idle then layers c[0], and bite layers
        // c[2].
        roach.FlyingSound();
        Assert.True(r.isPlaying);
        Assert.Same(c[1], r.clip);
        roach.IdleSound();
        Assert.Empty(r.oneShots);
        Host.RunSeconds(1.1f);
        roach.IdleSound();
        roach.BiteSound();
        Assert.Equal(new[] { c[0], c[2] }, r.oneShots);

        // The skeleton's idle starts half a second late; running waits for silence.
        var k = skeleton.GetComponent<AudioSource>();
        // After the delayed idle has started c[0], running adds nothing while it plays, but
        // explosion still layers c[2]. After 1.1 s more, running adds c[1].
        skeleton.IdleSound();
        Host.RunSeconds(0.6f);
        Assert.True(k.isPlaying);
        Assert.Same(c[0], k.clip);
        skeleton.RunningSound();
        skeleton.ExplosionSound();
        Assert.Equal(new[] { c[2] }, k.oneShots);
        Host.RunSeconds(1.1f);
        skeleton.RunningSound();
        Assert.Equal(new[] { c[2], c[1] }, k.oneShots);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SoundEffectHandler_SilencesWhileTeleportingAndGivesBackEachMute()
    {
        SoundEffectHandler handler = null;
        AudioSource on = null, off = null;
        Host.Build(() =>
        {
            var go = Make("SoundEffectHandler");
            handler = go.AddComponent<SoundEffectHandler>();
            on = Make("Steps", go).AddComponent<AudioSource>();
            off = Make("Drips", go).AddComponent<AudioSource>();
            off.mute = true;
        });
        // Steps starts unmuted and Drips starts muted. Both must be muted while the flag is set,
        // and each must return to its own earlier state when the flag clears, not simply become
        // unmuted.
        handler.temporaryTurnOffAudio = true;
        Host.Frame();
        Assert.True(on.mute && off.mute);
        handler.temporaryTurnOffAudio = false;
        Host.Frame();
        Assert.False(on.mute);
        Assert.True(off.mute);
    }
}
