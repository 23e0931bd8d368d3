/*
 * Runs one level of the gameplay scene. Start reads the chosen level index from PlayerPrefs and
 * sets that level's story text and time limit. StartGame then closes the objective dialogue,
 * places the player, enables the level's objects and starts the countdown. Update counts the time
 * down and keeps the shared ad banner at the bottom. Enemy deaths are reported through EnemyDie.
 * When the count reaches zero, the timer stops and, after a delay, an end dialogue freezes the
 * game; the completion and rate-us dialogues also unlock the next level in PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using AppodealAds.Unity.Api;

public class GamePlay : MonoBehaviour
{
    public GameObject Player;
    public GameObject[] Levels;
    public GameObject[] Level_HealthBar;
    public GameObject GamePlay_UI, Mini_map, ObjectiveDialogue, PauseDialogue, GameOverDialogue, LevelCompleteDialogue, RateUsDialogue, GameCompleteDialogue, Timeover_Dialogue;
    public Text Total_Enemy, Level_Story, Timer_Text;
    /// <summary>
    /// Level_Selected is the level index read from levelConditions. Total_Enemies counts the
    /// enemies still alive and drops by one on each EnemyDie call.
    /// </summary>
    private int Level_Selected,Total_Enemies;
    private float Level_Time;
    private bool timerCheck;

    void Start()
    {
        // levelConditions is written by the level selection screen, and by Next_Level before it
        // reloads this scene.
        Level_Selected = PlayerPrefs.GetInt("levelConditions");
        Story_Theme();
    }

    public void Awake()
    {        
        // Dereferences AppodealAdsManager.instance, so the manager must already exist when this
        // scene wakes.
        AppodealAdsManager.instance.ShowBanner();
    }

    void Update()
    {
        // The countdown runs only while timerCheck is set. Before StartGame, Level_Time is still
        // the value set in Story_Theme, so the else branch does not fire.
        if (timerCheck && Level_Time >= 0)
        {           
            Level_Time -= Time.deltaTime;
            // Shown rounded to whole seconds, so 179.6 seconds left displays as 180.
            Timer_Text.text = string.Empty + Mathf.RoundToInt(Level_Time);
        }
        else if(Level_Time <= 0)
        {
               TimerOver();
        }

        if (!AppodealAdsManager.instance.bannerShown)
            AppodealAdsManager.instance.ShowBanner();

        // Gameplay keeps the banner at the bottom, while the main menu moves it to the top. This
        // switches it back once after arriving from the menu.
        if (AppodealAdsManager.instance.bannerPosition == AppodealAdsManager._adPosition.Top)
        {
            AppodealAdsManager.instance.bannerPosition = AppodealAdsManager._adPosition.Bottom;
            AppodealAdsManager.instance.ShowBanner();
        }        
    }

    /// <summary>
    /// Only indices 0 to 9 are covered. Any other value leaves the story text unchanged and
    /// Level_Time at 0.
    /// </summary>
    void Story_Theme()
    {
        if (Level_Selected == 0)
        { Level_Story.text = "Kill all Ogres and Clear the Area"; Level_Time = 180; }

        else if (Level_Selected == 1)
        { Level_Story.text = "Ogre has attacked the city. Kill them all"; Level_Time = 160; }

        else if (Level_Selected == 2)
        { Level_Story.text = "Horde of Ogre attacked on your loved ones. Execute them all"; Level_Time = 150; }

        else if (Level_Selected == 3)
        { Level_Story.text = "Enemy Ogre is trying to destroy the city. Kill them all and dont let them Escape"; Level_Time = 140; }

        else if (Level_Selected == 4)
        { Level_Story.text = "Ogre Horde has attacked on your family. Kill them before they kill your FAMILY"; Level_Time = 150; }

        else if (Level_Selected == 5)
        { Level_Story.text = "Ogre are getting stronger and sending more Army. Finish Them"; Level_Time = 160; }

        else if (Level_Selected == 6)
        { Level_Story.text = "Kill them Before they Kill YOU"; Level_Time = 200; }

        else if (Level_Selected == 7)
        { Level_Story.text = "Enemies are still wandering in city find them and kill them"; Level_Time = 220; }

        else if (Level_Selected == 8)
        { Level_Story.text = "Enemy is now hiding . Dont let them escape"; Level_Time = 250; }

        else if (Level_Selected == 9)
        { Level_Story.text = "Finally its time to Finish them. Kill their Mind Master"; Level_Time = 300; }
    }

    /// <summary>
    /// Levels 0 to 2 keep the player's position from the scene. Levels 7 and 8 share the same spawn
    /// point.
    /// </summary>
    void Level_Handler()
    {
        if (Level_Selected == 3)
        { Player.transform.position = new Vector3(224.64f, 9.836f, 88.27f); }
        else if (Level_Selected == 4)
        { Player.transform.position = new Vector3(267.2f, 4.012f, 182.7f); }
        else if (Level_Selected == 5)
        { Player.transform.position = new Vector3(251.3f, 4.012f, 150.11f); }
        else if (Level_Selected == 6)
        { Player.transform.position = new Vector3(276.79f, 4.012f, 155.12f); }
        else if (Level_Selected == 7)
        { Player.transform.position = new Vector3(265.94f, 7.14f, 107.23f); }
        else if (Level_Selected == 8)
        { Player.transform.position = new Vector3(265.94f, 7.14f, 107.23f); }
        else if (Level_Selected == 9)
        { Player.transform.position = new Vector3(182.6f, 4.012f, 105.9f); }
    }

    void Level_Completed()
    {
        Time.timeScale = 0;
        LevelCompleteDialogue.SetActive(true);
        AppodealAdsManager.instance.ShowInterstitial();
        // The next level unlocks only when the finished level is the highest one unlocked. With
        // Level 3 and levelConditions 3, Level becomes 4; replaying level 1 changes nothing.
        if (PlayerPrefs.GetInt("Level") <= 9)
        {
            int Level = PlayerPrefs.GetInt("Level");
            if (PlayerPrefs.GetInt("levelConditions") == PlayerPrefs.GetInt("Level"))
            {
                PlayerPrefs.SetInt("Level", Level + 1);
            }
        }
    }

    public void Level_Failed()
    {
        // The interstitial is tried at once, while the game-over dialogue appears only after the
        // coroutine's two-second wait.
        StartCoroutine("Death_Delay", 2f);
        AppodealAdsManager.instance.ShowInterstitial();
    }

    /// <summary>
    /// Used instead of Level_Completed for level index 2. It unlocks the next level the same way
    /// but shows the rate prompt first; RateNo or RateYes then opens the level-complete dialogue.
    /// </summary>
    public void Rate_Us()
    {
        Time.timeScale = 0;
        RateUsDialogue.SetActive(true);

        if (PlayerPrefs.GetInt("Level") <= 9)
        {
            int Level = PlayerPrefs.GetInt("Level");
            if (PlayerPrefs.GetInt("levelConditions") == PlayerPrefs.GetInt("Level"))
            {
                PlayerPrefs.SetInt("Level", Level + 1);
            }
        }
  
    }

    /// <summary>
    /// Reached for level index 9, and unlike the other end dialogues it unlocks no further level.
    /// </summary>
    public void Game_Completed()
    {
        Time.timeScale = 0;
        GameCompleteDialogue.SetActive(true);
        AppodealAdsManager.instance.ShowInterstitial();
    }

    void TimerOver()
    {        
        Timeover_Dialogue.SetActive(true);
        // A sound preference of 0 means audio was already paused from the menu, so only a game
        // with sound is paused here. Resume and Restart use the same check.
        if (PlayerPrefs.GetInt("sound") != 0)
        {
            AudioListener.pause = true;
        }
        Time.timeScale = 0;
    }

    public void StartGame()
    {
        // timeScale is global and persists between scenes, so it is set here rather than assumed.
        ObjectiveDialogue.SetActive(false); Time.timeScale = 1;
        Level_Handler();
        Mini_map.SetActive(true);
        Levels[Level_Selected].SetActive(true);        
        // Enemies are counted as the children of the level object's first child, so each enemy
        // must sit directly under that child for EnemyDie to reach zero.
        Total_Enemies = Levels[Level_Selected].transform.GetChild(0).transform.childCount;
      
        Total_Enemy.text = string.Empty + Total_Enemies;
        GamePlay_UI.SetActive(true);
        Player.SetActive(true);
        // The countdown in Update runs only from this point.
        timerCheck = true;
        Level_HealthBar[Level_Selected].SetActive(true);
    }

    public void Pause()
    {
        if (PlayerPrefs.GetInt("sound") != 0)
        {
            AudioListener.pause = true;
        }
        Time.timeScale = 0;
        PauseDialogue.SetActive(true);
        AppodealAdsManager.instance.ShowInterstitial();
    }

    public void Resume()
    {
        if (PlayerPrefs.GetInt("sound") != 0)
        {
            AudioListener.pause = false;
        }
        PauseDialogue.SetActive(false); Time.timeScale = 1;
    }

    public void Restart()
    {
        if (PlayerPrefs.GetInt("sound") != 0)
        {
            AudioListener.pause = false;
        }
        // timeScale survives scene loads, so it is restored before reloading; otherwise the
        // reloaded level would stay frozen.
        Time.timeScale = 1;
        Destroy(Player);
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        AppodealAdsManager.instance.ShowInterstitial();
    }

    public void Main_Menu()
    {
        // The main menu's Start resets timeScale, the sound preference and the audio pause, so
        // none of them are reset here.
        Destroy(Player);
        SceneManager.LoadScene("Main_Menu");
        AppodealAdsManager.instance.ShowInterstitial();
    }

    public void Next_Level()
    {
        // The next index is stored before this scene reloads, so the new Start reads it through
        // levelConditions.
        PlayerPrefs.SetInt("levelConditions", Level_Selected+1);
        Destroy(Player);
        AppodealAdsManager.instance.ShowInterstitial();
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void RateNo()
    {
        RateUsDialogue.SetActive(false);
        LevelCompleteDialogue.SetActive(true);
    }

    public void RateYes()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.identifier);
        RateUsDialogue.SetActive(false);
        LevelCompleteDialogue.SetActive(true);
    }

    IEnumerator Death_Delay(float duration)
    {
        // WaitForSeconds uses scaled time, so the wait only advances while timeScale is above 0.
        yield return new WaitForSeconds(duration);

        GameOverDialogue.SetActive(true);
        if (PlayerPrefs.GetInt("sound") != 0)
        {
            AudioListener.pause = true;
        }
        Time.timeScale = 0;
    }

    public void EnemyDie()
    {
        Total_Enemies -= 1;
        Total_Enemy.text = string.Empty + Total_Enemies;
        // Clearing timerCheck stops the countdown, so TimerOver is not reached. The delayed Invoke
        // also uses scaled time. The level index picks the dialogue: 2 gives rate-us, 9 gives game
        // complete, and any other index gives level complete.
        if(Total_Enemies == 0)
        {
            timerCheck = false;
            if (Level_Selected == 2)
            {Invoke("Rate_Us", 3f);}
            else if (Level_Selected == 9)
            {Invoke("Game_Completed", 3f);}
            else
            {Invoke("Level_Completed", 3f);}
        }
    }

}
