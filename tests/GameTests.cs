// Runs the scripts of src/ as the game joins them: through the example's scenes and typed lines and
// the engine stand-in's frame loop, reading what the player is shown.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets a new instance, so the constructor resets the engine and captures output before
/// every test; the assembly attribute keeps tests from overlapping, since engine, prefs and time
/// are static.
/// </summary>
public class GameTests
{
    const string StoreLink = "open https://play.google.com/store/apps/details?id=com.example.shooter";
    readonly StringWriter output = new StringWriter();

    public GameTests()
    {
        Console.SetOut(output);
        // Engine.Start clears objects and prefs but no static field of the scripts, so the ads
        // manager's instance is dropped by hand.
        AppodealAdsManager.instance = null;
        Game.Start();
    }

    void Play(params string[] lines)
    {
        foreach (var line in lines) Game.Do(line);
    }

    /// <summary>Opens a level from the level selection, with levels up to unlocked open.</summary>
    void Enter(int level, int unlocked)
    {
        PlayerPrefs.SetInt("Level", unlocked);
        Play("Play LevelSelection", "OpenLevel " + level);
    }

    /// <summary>Starts the open level, kills its 2 + level % 3 enemies and waits out the 3 s.</summary>
    void Clear(int level)
    {
        Play("StartGame");
        for (int e = 0; e < 2 + level % 3; e++) Play("EnemyDie");
        Play("wait 3");
    }

    /// <summary>
    /// TrimEnd removes the final newline, so the check is on the tail of everything printed so far.
    /// </summary>
    void AssertLast(string line) => Assert.EndsWith(line, output.ToString().TrimEnd());
    /// <summary>
    /// Counts whole lines equal to the text across all output since this test began.
    /// </summary>
    int Count(string line) => output.ToString().Split('\n').Count(l => l == line);
    /// <summary>
    /// The first object with that name in creation order; throws when there is none.
    /// </summary>
    static GameObject Find(string name) => Engine.Objects.First(o => o.name == name);
    /// <summary>
    /// Reads activeSelf, so an object under a hidden parent still counts as shown if its own flag
    /// is set.
    /// </summary>
    static bool Shown(string name) => Find(name).activeSelf;
    static string Label(string name) => Find(name).GetComponent<Text>().text;
    static int Scene => SceneManager.GetActiveScene().buildIndex;

    [Fact]
    public void OneAdsManagerSetsUpTheSdkOnceAndTheBannerFollowsTheScreen()
    {
        // The stand-in loads the banner a second after setup; the menu shows it once it has.
        Play("wait 1");
        AssertLast("ads: show banner at top");
        Play("Play LevelSelection");
        AssertLast("ads: show banner at bottom");
        Play("Back");
        AssertLast("ads: show banner at top");
        Play("Play GamePlay");
        AssertLast("ads: show banner at bottom");
        // The menu has been visited twice, yet setup printed once and only one object carries the
        // manager.
        Assert.Equal(1, Count("ads: initialize example-app-key in test mode"));
        Assert.Single(Engine.Objects, o => o.GetComponent<AppodealAdsManager>() != null);
    }

    [Fact]
    public void BannerLoadedDuringGameplayShowsAndInterstitialShowsOnTheNthTryThenCountsAgain()
    {
        Enter(0, 0);
        Play("wait 1");
        AssertLast("ads: show banner at bottom");
        Play("StartGame");
        // No interstitial on starting play; then the first Pause shows one, the second does not
        // and the third does.
        Assert.Equal(0, Count("ads: show interstitial"));
        Play("Pause");
        Assert.Equal(1, Count("ads: show interstitial"));
        Play("Resume", "Pause");
        Assert.Equal(1, Count("ads: show interstitial"));
        Play("Resume", "Pause");
        Assert.Equal(2, Count("ads: show interstitial"));
    }

    [Fact]
    public void SoundButtonFlipsAndTheMenuTurnsSoundBackOn()
    {
        // Sound_ is the tapped method's name; the first tap mutes, the second unmutes.
        Play("Sound_");
        AssertLast("SoundButton shows Sound_Off");
        Assert.Equal(0, PlayerPrefs.GetInt("sound"));
        Assert.True(AudioListener.pause);
        Play("Sound_");
        AssertLast("SoundButton shows Sound_On");
        Assert.Equal(1, PlayerPrefs.GetInt("sound"));
        Assert.False(AudioListener.pause);
        // Muted again, then a trip to the level selection and back leaves sound on.
        Play("Sound_", "Play LevelSelection", "Back");
        Assert.Equal(1, PlayerPrefs.GetInt("sound"));
        Assert.False(AudioListener.pause);
    }

    [Fact]
    public void EscapeOrExitOpensTheExitDialogueNoClosesItYesQuits()
    {
        Play("escape");
        Assert.True(Shown("ExitDialogue"));
        Play("No");
        Assert.False(Shown("ExitDialogue"));
        // The Exit button opens the same dialogue as Escape.
        Play("Exit", "No", "escape");
        Assert.True(Shown("ExitDialogue"));
        Play("Yes");
        AssertLast("quit");
    }

    [Fact]
    public void MenuOpensStoreLinksAndPlayLoadsTheNamedScene()
    {
        Play("MoreGames");
        AssertLast("open https://play.google.com/store/apps/dev?id=DEVELOPER_ID&hl=en");
        Play("RateUs");
        AssertLast(StoreLink);
        Play("Play LevelSelection");
        Assert.Equal(1, Scene);
    }

    [Fact]
    public void LevelSelectionUnlocksUpToLevelAndOpensOnlyUnlockedLevels()
    {
        PlayerPrefs.SetInt("Level", 2);
        Play("Play LevelSelection");
        // With Level at 2, levels 0 to 2 are enabled, only level 2 shines, and locks show on 3 to
        // 9.
        for (int i = 0; i < 10; i++)
        {
            Assert.Equal(i <= 2, Find("LevelButton" + i).GetComponent<Button>().enabled);
            Assert.Equal(i == 2, Find("LevelButton" + i).GetComponent<_2dxFX_Shiny_Reflect>().enabled);
            Assert.Equal(i > 2, Shown("Lock" + i));
        }
        // Level 3 is locked, so the tap leaves both the scene and levelConditions unchanged.
        Play("OpenLevel 3");
        Assert.Equal(1, Scene);
        Assert.Equal(0, PlayerPrefs.GetInt("levelConditions"));
        Play("Back");
        Assert.Equal(0, Scene);
        Play("Play LevelSelection", "OpenLevel 2");
        // Within one line the selection UI hides and the loading screen shows before the gameplay
        // scene loads, in that order.
        Assert.Contains("UI hidden\nLoadingScreen shown\nscene GamePlay loaded", output.ToString());
        Assert.Equal(2, PlayerPrefs.GetInt("levelConditions"));
    }

    [Fact]
    public void StartGameShowsTheLevelAndMovesThePlayerFromLevelThreeOn()
    {
        Enter(0, 0);
        Assert.Equal("Kill all Ogres and Clear the Area", Label("Level_Story"));
        Play("StartGame");
        Assert.False(Shown("ObjectiveDialogue"));
        foreach (var name in new[] { "Level0", "HealthBar0", "GamePlay_UI", "Mini_map", "Player" })
            Assert.True(Shown(name));
        Assert.Equal("2", Label("Total_Enemy"));
        Assert.DoesNotContain("Player moved", output.ToString());
        Play("Main_Menu");
        // Level 5 has 2 + 5 % 3 = 4 enemies and moves the player to its start point.
        Enter(5, 5);
        Play("StartGame");
        Assert.True(Shown("Level5"));
        Assert.Equal("4", Label("Total_Enemy"));
        Assert.Equal(new Vector3(251.3f, 4.012f, 150.11f), Find("Player").transform.position);
    }

    [Fact]
    public void LastEnemyCompletesTheLevelAfterThreeSecondsAndUnlocksOnlyFromTheNewest()
    {
        Enter(0, 0);
        // Time runs from the second EnemyDie: its own frame plus wait 2.9's 186 frames is 187 ×
        // 1/64 ≈ 2.92 s, and wait 0.1 adds 7 frames to pass 3 s.
        Play("StartGame", "EnemyDie", "wait 3", "EnemyDie", "wait 2.9");
        Assert.False(Shown("LevelCompleteDialogue"));
        Play("wait 0.1");
        Assert.True(Shown("LevelCompleteDialogue"));
        Assert.Equal(0, Time.timeScale);
        // Clearing level 0 with nothing unlocked raises Level to 1; clearing level 1 with 3
        // unlocked leaves it at 3.
        Assert.Equal(1, PlayerPrefs.GetInt("Level"));
        Play("Main_Menu");
        Enter(1, 3);
        Clear(1);
        Assert.True(Shown("LevelCompleteDialogue"));
        Assert.Equal(3, PlayerPrefs.GetInt("Level"));
    }

    [Fact]
    public void LevelTwoAsksForARatingAndLevelNineCompletesTheGame()
    {
        Enter(2, 2);
        Clear(2);
        Assert.True(Shown("RateUsDialogue"));
        Assert.False(Shown("LevelCompleteDialogue"));
        Assert.Equal(3, PlayerPrefs.GetInt("Level"));
        Play("RateYes");
        // The store opens, then the rating dialogue gives way to the level-complete one, in that
        // order.
        Assert.Contains(StoreLink + "\nRateUsDialogue hidden\nLevelCompleteDialogue shown", output.ToString());
        // Restart reloads level 2, so it is cleared again to bring the rating dialogue back for
        // RateNo.
        Play("Restart");
        Clear(2);
        Play("RateNo");
        Assert.False(Shown("RateUsDialogue"));
        Assert.True(Shown("LevelCompleteDialogue"));
        Play("Main_Menu");
        Enter(9, 9);
        Clear(9);
        Assert.True(Shown("GameCompleteDialogue"));
        Assert.False(Shown("LevelCompleteDialogue"));
    }

    [Fact]
    public void TimerCountsDownAndStopsTheGameAtZeroButNotOnTheLastLevelsStart()
    {
        Enter(0, 0);
        Play("StartGame", "wait 1");
        // One second of play leaves the timer at 179; another 180 s runs it out.
        Assert.Equal("179", Label("Timer_Text"));
        Play("wait 180");
        Assert.True(Shown("Timeover_Dialogue"));
        Assert.Equal(0, Time.timeScale);
        Assert.True(AudioListener.pause);
        Play("Main_Menu");
        Enter(9, 9);
        // Without StartGame, a second on level 9 brings no time-over.
        Play("wait 1");
        Assert.False(Shown("Timeover_Dialogue"));
        Assert.Equal("Finally its time to Finish them. Kill their Mind Master", Label("Level_Story"));
    }

    [Fact]
    public void LevelFailedShowsGameOverAfterTwoSeconds()
    {
        Enter(0, 0);
        Play("StartGame", "Level_Failed", "wait 1.9");
        Assert.False(Shown("GameOverDialogue"));
        Play("wait 0.1");
        // Level_Failed's frame plus wait 1.9's 122 frames is about 1.92 s, too early; 7 more
        // frames pass 2 s.
        Assert.True(Shown("GameOverDialogue"));
        Assert.Equal(0, Time.timeScale);
        Assert.True(AudioListener.pause);
    }

    [Fact]
    public void PauseAndResumeStopTimeAndAudioButLeaveMutedAudioAlone()
    {
        Enter(0, 0);
        Play("StartGame", "Pause");
        Assert.True(Shown("PauseDialogue"));
        Assert.Equal(0, Time.timeScale);
        Assert.True(AudioListener.pause);
        Play("Resume");
        Assert.False(Shown("PauseDialogue"));
        Assert.Equal(1, Time.timeScale);
        Assert.False(AudioListener.pause);
        // Muting from the menu before entering means Resume must leave audio paused.
        Play("Main_Menu", "Sound_");
        Enter(0, 0);
        Play("StartGame", "Pause", "Resume");
        Assert.True(AudioListener.pause);
    }

    [Fact]
    public void RestartMainMenuAndNextLevelLoadTheirScenes()
    {
        Enter(0, 0);
        Play("StartGame", "Pause", "Restart");
        // Restart destroys the Player object before the scene reloads.
        Assert.Contains("Player destroyed\nscene GamePlay loaded", output.ToString());
        Assert.Equal(1, Time.timeScale);
        Assert.False(AudioListener.pause);
        Assert.True(Shown("ObjectiveDialogue"));
        Clear(0);
        // Next_Level moves on to level 1, whose story text differs from level 0's.
        Play("Next_Level");
        Assert.Equal(1, PlayerPrefs.GetInt("levelConditions"));
        Assert.Equal("Ogre has attacked the city. Kill them all", Label("Level_Story"));
        Play("Main_Menu");
        Assert.Equal(0, Scene);
    }

    [Fact]
    public void KilledBodyIsRemovedAfterFourSeconds()
    {
        Enter(0, 0);
        // The killed body still exists at 3.9 s and is gone once 4 s have passed.
        Play("StartGame", "Kill", "wait 3.9");
        Assert.Contains(Engine.Objects, o => o.name == "Enemy0.0");
        Play("wait 0.1");
        Assert.DoesNotContain(Engine.Objects, o => o.name == "Enemy0.0");
    }

    [Fact]
    public void GameManagerIsOneInstanceThatKeepsMode()
    {
        // instance is read three times and yields one object, which keeps the mode written through
        // it.
        GameManager.instance.Mode = 2;
        Assert.Same(GameManager.instance, GameManager.instance);
        Assert.Equal(2, GameManager.instance.Mode);
    }
}
