/*
 * Drives the main menu. On load it resets time, sound and the audio pause, and it moves the shared
 * banner to the top. It opens the exit dialogue from the Escape key or a button, and it toggles
 * the sound preference that the gameplay scene reads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using AppodealAds.Unity.Api;

public class Main_Menu : MonoBehaviour
{
    public GameObject ExitDialogue;
    public string MoreGamesLink;
    private bool GameEscape;
    public Image Sound_Button;
    public Sprite Sound_On, Sound_Off;
    private bool soundCheck = true;
    void Start()
    {
        Time.timeScale = 1;
        // Sound is switched on at each menu load, matching soundCheck's starting value of true.
        PlayerPrefs.SetInt("sound", 1);
        AudioListener.pause = false;
    }

    public void Awake()
    {
        AppodealAdsManager.instance.ShowBanner();
    }

    void Update()
    {
        // GameEscape stops a held Escape key from reopening the dialogue every frame; No clears it
        // again.
        if (Input.GetKey(KeyCode.Escape) && GameEscape == false)
            {
                ExitDialogue.SetActive(true);
                GameEscape = true;
            }

        if (!AppodealAdsManager.instance.bannerShown)
            AppodealAdsManager.instance.ShowBanner();

        // The menu shows the banner at the top, and the other screens move it back to the bottom.
        if (AppodealAdsManager.instance.bannerPosition == AppodealAdsManager._adPosition.Bottom)
        {
            AppodealAdsManager.instance.bannerPosition = AppodealAdsManager._adPosition.Top;
            AppodealAdsManager.instance.ShowBanner();
        }
    }

    public void Exit()
    {
        GameEscape = true;
        ExitDialogue.SetActive(true);
    }

    public void MoreGames()
    {
        Application.OpenURL("https://play.google.com/store/apps/dev?id=DEVELOPER_ID&hl=en");
    }

    public void RateUs()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.identifier);
    }

    public void No()
    {
       ExitDialogue.SetActive(false);
       GameEscape = false;
    }

    public void Yes()
    {
       Application.Quit();
    }

    public void Play(string SceneName)
    {
        SceneManager.LoadScene(SceneName);
    }

    public void Sound_()
    {
        if (soundCheck)
        {
            // A value of 0 marks sound as off, and GamePlay then leaves AudioListener.pause
            // untouched when pausing or resuming.
            PlayerPrefs.SetInt("sound", 0);
            Sound_Button.overrideSprite = Sound_Off;
            AudioListener.pause = true;
            soundCheck= false;
        }
        else
        {
            PlayerPrefs.SetInt("sound", 1);
            AudioListener.pause = false;
            Sound_Button.overrideSprite = Sound_On;
            soundCheck= true;
        }
    }
}
