/*
 * Runs the scenes the start program builds, through Engine.Load and Host.Do, and checks which
 * objects are active, texts, fills, saved counts, scene names and printed ad and URL lines. The
 * constructor puts back static state an earlier test may have changed and captures console output
 * so Asked can search it. Time moves in 0.05-second frames, so 'wait 1' runs 20 frames and every
 * other command runs one. Shows finds objects by name, so a missing or destroyed object counts as
 * hidden, never as shown.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One test a job of shared/JOBS.md, through the scenes the start program builds, then the rules they rest on.</summary>
public class JobTests
{
    /// <summary>
    /// Build index of 1-Menu: the splash is 0 and the ten levels are 1 to 10.
    /// </summary>
    const int Menu = 11;
    readonly StringWriter output = new StringWriter();

    public JobTests()
    {
        Console.SetOut(output);
        Time.timeScale = 1;
        Engine.Quitting = false;
        GameManager.MenuScreen = string.Empty;
        GameManager.Level_Complete = GameManager.Level_Failed = GameManager.Move_Army_Partner = false;
        foreach (var key in new[] { "WoodCount", "FoodCount", "StoneCount" }) PlayerPrefs.SetInt(key, 0);
        PlayerPrefs.SetInt("LevelsUnlocked", 1);
        Host.Register();
    }

    static void Do(params string[] lines) { foreach (var line in lines) Host.Do(line); }
    static string TextOf(string name) => Host.Find(name).GetComponent<Text>().text;
    static float Fill(string name) => Host.Find(name).GetComponent<Image>().fillAmount;
    static string Scene => SceneManager.GetActiveScene().name;
    /// <summary>
    /// Searches everything printed since this test began, so an ad line asked earlier in the test
    /// still counts.
    /// </summary>
    void Asked(string ad) => Assert.Contains(ad, output.ToString());

    static void Shows(string shown, string hidden = "")
    {
        foreach (var name in shown.Split(' ', StringSplitOptions.RemoveEmptyEntries)) Assert.True(Host.Find(name)?.activeInHierarchy, name);
        foreach (var name in hidden.Split(' ', StringSplitOptions.RemoveEmptyEntries)) Assert.False(Host.Find(name)?.activeInHierarchy == true, name);
    }

    [Fact]
    public void Splash_fades_then_loads_the_menu()
    {
        Engine.Load(0);
        // 200 frames reach the fade; two more seconds finish it and load the menu.
        Do("wait 10");
        Shows("Fade");
        Do("wait 2");
        Assert.Equal("1-Menu", Scene);
    }

    [Fact]
    public void Menu_entry_opens_on_the_loading_panel_and_asks_for_ads()
    {
        Engine.Load(Menu);
        // Checked straight after Engine.Load with no frame run, so only Awake and OnEnable have
        // acted.
        Shows("LoadingPanel", "Fade");
        Asked("interstitial 0");
        Asked("banner 8");
    }

    [Fact]
    public void MenuScreen_names_the_panel_and_is_cleared()
    {
        // Each case sets MenuScreen, loads the menu and expects the named panel, plus MenuScreen
        // back to empty.
        foreach (var (screen, shown, hidden) in new[] { ("MainMenu", "LoadingPanel", "LevelSelectPanel"), ("LevelSelect", "LevelSelectPanel", "LoadingPanel") })
        {
            GameManager.MenuScreen = screen;
            Engine.Load(Menu);
            Shows(shown, hidden);
            Assert.Equal(string.Empty, GameManager.MenuScreen);
        }
    }

    [Fact]
    public void Loading_panel_goes_to_the_main_menu()
    {
        Engine.Load(Menu);
        Do("wait 10");
        Shows("Fade");
        Do("wait 1");
        Shows("MainMenuPanel Title", "LoadingPanel Fade");
    }

    [Fact]
    public void Play_closes_the_menu_and_opens_level_select()
    {
        Engine.Load(Menu);
        // Eleven seconds let the loading panel hand over to the main menu before Play is clicked;
        // Title is closed once the click's frame has run.
        Do("wait 11", "click BtnPlay");
        Assert.False(Host.Find("Title").activeSelf);
        Asked("interstitial 1");
        Do("wait 1");
        Shows("Fade");
        Do("wait 1");
        Shows("LevelSelectPanel", "MainMenuPanel");
    }

    [Fact]
    public void Back_returns_through_the_loading_panel()
    {
        GameManager.MenuScreen = "LevelSelect";
        Engine.Load(Menu);
        Do("click BtnBack", "wait 1");
        Shows("LoadingPanel", "LevelSelectPanel");
        Do("wait 11");
        Shows("MainMenuPanel");
    }

    [Fact]
    public void Level_loader_shows_progress_then_opens_the_level()
    {
        GameManager.MenuScreen = "LevelSelect";
        Engine.Load(Menu);
        // The click, then one frame: the pending load has 0.3, shown as 30% and a 0.3 fill. The
        // two frames of 'wait 0.1' bring it to 0.9, which loads index 3.
        Do("click LevelLoader 3");
        Shows("LevelLoadPanel", "LevelSelectPanel");
        Assert.Equal("30%", TextOf("Progress"));
        Assert.Equal(0.3f, Fill("ProgressBar"), 3);
        Asked("interstitial 2");
        Asked("banner hidden");
        Do("wait 0.1");
        Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void Rate_more_games_and_policy_open_their_urls()
    {
        Engine.Load(Menu);
        Do("click Rateus", "click Moregames", "click Policy_Btn");
        Asked("open https://play.google.com/store/apps/details?id=");
        Asked("open https://play.google.com/store/apps/developer?id=");
        Asked("open http://studio.example/privacy.html");
    }

    [Fact]
    public void Quit_ends_the_game_through_exit()
    {
        Engine.Load(Menu);
        Do("click Quit");
        Assert.True(Engine.Quitting);
    }

    [Fact]
    public void Level_opens_with_saved_counts_and_its_texts()
    {
        PlayerPrefs.SetInt("WoodCount", 4);
        // A stale kill count from an earlier level; the test expects it reset to 0, and 4 enemies
        // to kill for level 2 (2 + 2).
        GameManager.EnemiesKilled = 9;
        Engine.Load(2);
        Do("wait 0.05");
        Assert.Equal("4", TextOf("Wood"));
        Assert.Equal("Chapter 2", TextOf("Chapter"));
        Assert.Equal("Level 2", TextOf("SplashText"));
        Assert.Equal("Reach the camp", TextOf("Instruction"));
        Assert.Equal(4, GameManager.EnemiesToKill);
        Assert.Equal(0, GameManager.EnemiesKilled);
    }

    [Fact]
    public void Description_appears_one_letter_each_twentieth_of_a_second()
    {
        Engine.Load(1);
        // The click's frame and two more frames are expected to show four letters; a further 20
        // frames finish all twelve.
        Do("click Play_Text", "wait 0.1");
        Assert.Equal("Nigh", TextOf("Description"));
        Do("wait 1");
        Assert.Equal("Night falls.", TextOf("Description"));
    }

    [Fact]
    public void Return_starts_the_level()
    {
        Engine.Load(1);
        // Time starts frozen, and each Return is held for its own frame.
        Time.timeScale = 0;
        Do("key Return", "key Return");
        Assert.Equal(1, Time.timeScale);
        Shows("StartPanel", "Panel_Anim");
        Do("wait 1");
        Shows("Gameplay", "StartPanel Intro");
        Do("click Btn_Pause", "key Return");
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void Pause_freezes_time_and_resume_restores_it()
    {
        Engine.Load(1);
        Do("click Btn_Pause");
        Assert.Equal(0, Time.timeScale);
        Shows("PausePanel", "PauseButton");
        Asked("interstitial 3");
        Do("click Btn_Resume");
        Shows("PausePanel");
        Do("wait 0.5");
        Shows("PauseButton", "PausePanel");
    }

    [Fact]
    public void Pause_holds_the_level_complete_wait()
    {
        Engine.Load(1);
        GameManager.Level_Complete = true;
        // With timeScale 0, each frame adds nothing to Engine.Now, so the level-complete wait
        // cannot end during these 40 frames.
        Do("click Btn_Pause", "wait 2");
        Shows("", "CompletePanel");
        Do("click Btn_Resume", "wait 1");
        Shows("CompletePanel");
    }

    [Fact]
    public void Resources_are_counted_saved_and_shown_in_the_next_scene()
    {
        Engine.Load(1);
        // Each word goes to a public member named Wood, Stone or Food.
        Do("click Wood 5", "click Stone 2", "click Food 3");
        Assert.Equal("5", TextOf("Wood"));
        Assert.Equal(5, PlayerPrefs.GetInt("WoodCount", 0));
        // Texts are checked with no frame run, so the new level already shows the saved counts at
        // load.
        Engine.Load(2);
        Assert.Equal("5", TextOf("Wood"));
        Assert.Equal("2", TextOf("Stone"));
        Assert.Equal("3", TextOf("Food"));
    }

    [Fact]
    public void Health_bar_fills_on_the_next_frame()
    {
        Engine.Load(1);
        GameManager.UpdateHealthBar(40);
        // No frame has run yet, so the bar is still empty; one frame later, 40 shows as 0.4.
        Assert.Equal(0, Fill("HealthBar"));
        Do("wait 0.05");
        Assert.Equal(0.4f, Fill("HealthBar"), 3);
    }

    [Fact]
    public void Trigger_counts_only_its_tag_and_swaps_objects()
    {
        Engine.Load(1);
        Do("enter Enemy Trigger");
        Shows("Path", "CutScene");
        Do("enter Player Trigger");
        Shows("CutScene", "Path");
    }

    [Fact]
    public void Win_trigger_completes_and_is_destroyed_lose_trigger_fails()
    {
        Engine.Load(1);
        Do("enter Player WinTrigger");
        // The win trigger destroys itself and hides Enemies at once; the complete panel follows a
        // second later.
        Shows("", "Enemies WinTrigger");
        Do("wait 1");
        Shows("CompletePanel");
        Engine.Load(1);
        Do("enter Player LoseTrigger", "wait 1");
        Shows("FailPanel Enemies LoseTrigger");
    }

    [Fact]
    public void Fade_cut_scene_plays_and_replays()
    {
        Engine.Load(1);
        // After entry, FadeIn is shown by 1 s. By 3 s, FadeOut and Camp are shown and FadeIn and
        // Forest are hidden. By 5 s, the whole cut scene is hidden, and a second entry starts it
        // over.
        Do("enter Player Trigger", "wait 1");
        Shows("FadeIn");
        Do("wait 2");
        Shows("FadeOut Camp", "FadeIn Forest");
        Do("wait 2");
        Shows("", "CutScene");
        Do("enter Player Trigger", "wait 1");
        Shows("FadeIn", "FadeOut");
    }

    [Fact]
    public void Fade_with_win_completes_the_level_instead_of_swapping()
    {
        Engine.Load(1);
        Host.Find("CutScene").GetComponent<Fade>().Win = true;
        // With Win set, 4.1 s ends on the complete panel, and Forest is never swapped for Camp.
        Do("enter Player Trigger", "wait 4.1");
        Shows("CompletePanel Forest", "Camp");
    }

    [Fact]
    public void Level_complete_unlocks_the_next_level_after_a_second()
    {
        PlayerPrefs.SetInt("LevelsUnlocked", 3);
        Engine.Load(3);
        GameManager.Level_Complete = true;
        // 0.95 s rounds to 19 frames, short of the one-second wait; two more frames reach 1.05 s.
        Do("wait 0.95");
        Shows("", "CompletePanel");
        Do("wait 0.1");
        Shows("CompletePanel");
        Assert.Equal(4, PlayerPrefs.GetInt("LevelsUnlocked", 1));
        Asked("interstitial 4");
    }

    [Fact]
    public void Only_the_highest_level_unlocks_and_level_ten_shows_the_last_panel()
    {
        // Finishing level 2 with 5 unlocked leaves 5; level 10 shows LastPanel instead of
        // CompletePanel and leaves 10.
        foreach (var (unlocked, level, shown, hidden) in new[] { (5, 2, "CompletePanel", "LastPanel"), (10, 10, "LastPanel", "CompletePanel") })
        {
            PlayerPrefs.SetInt("LevelsUnlocked", unlocked);
            Engine.Load(level);
            GameManager.Level_Complete = true;
            Do("wait 1.05");
            Shows(shown, hidden);
            Assert.Equal(unlocked, PlayerPrefs.GetInt("LevelsUnlocked", 1));
        }
    }

    [Fact]
    public void Level_failed_turns_the_level_off_and_shows_the_fail_panel()
    {
        Engine.Load(1);
        GameManager.Level_Failed = true;
        Do("wait 1.05");
        Shows("FailPanel", "Intro");
        Asked("interstitial 5");
    }

    [Fact]
    public void Restart_next_level_select_and_main_menu_load_their_scene()
    {
        Engine.Load(4);
        Do("click Btn_Restart");
        // Restart shows load progress after its click frame and reloads Level4 two frames later,
        // where the new LoadPanel starts hidden.
        Assert.Equal("30%", TextOf("Progress"));
        Do("wait 0.1");
        Assert.Equal("Level4", Scene);
        Shows("", "LoadPanel");
        foreach (var (button, panel) in new[] { ("Btn_Next", "LevelSelectPanel"), ("Btn_LevelSelect", "LevelSelectPanel"), ("Btn_MainMenu", "LoadingPanel") })
        {
            Engine.Load(4);
            Do("click " + button, "wait 0.1");
            Assert.Equal("1-Menu", Scene);
            Shows(panel);
        }
    }

    [Fact]
    public void Army_partners_walk_once_the_flag_is_set()
    {
        Engine.Load(1);
        // The click sets the static flag. The test expects it cleared and each partner at z 2.1:
        // 21 frames of 0.1 (Speed 2 times 0.05 s), the click's frame plus the 20 of 'wait 1'.
        Do("click Move_Army_Partner true", "wait 1");
        Assert.False(GameManager.Move_Army_Partner);
        Assert.Equal(2.1, Host.Find("Partner1").transform.position.z, 2);
        Assert.Equal(2.1, Host.Find("Partner2").transform.position.z, 2);
    }
}
