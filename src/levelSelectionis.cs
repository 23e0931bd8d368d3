/*
 * Shows the level grid. Buttons up to the highest unlocked level, stored as PlayerPrefs Level, are
 * unlocked, and that highest button gets a shine effect. Choosing an unlocked level stores its
 * index and loads the gameplay scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using AppodealAds.Unity.Api;

/// <summary>
/// With ExecuteInEditMode, Start and Update also run in the editor.
/// </summary>
[ExecuteInEditMode]
public class levelSelectionis : MonoBehaviour
{
    public GameObject[] levels;
    public GameObject[] Lock_Images;
    public GameObject UI, LoadingScreen;

    void Start()
    {
        // The loop is inclusive, so Level 2 unlocks buttons 0, 1 and 2. Both arrays therefore need
        // at least Level + 1 entries.
        for (int i = 0; i <= PlayerPrefs.GetInt("Level"); i++)
        {
            Lock_Images[i].SetActive(false);
            levels[i].GetComponent<Button>().enabled = true;
        }

        levels[PlayerPrefs.GetInt("Level")].GetComponent<_2dxFX_Shiny_Reflect>().enabled = true;
    }

    public void Awake()
    {
        AppodealAdsManager.instance.ShowBanner();
    }

    public void OpenLevel(int lvlno)
    {
        // Locked levels are ignored. The stored levelConditions is read by GamePlay.Start.
        if (lvlno <= PlayerPrefs.GetInt("Level"))
        {
            PlayerPrefs.SetInt("levelConditions", lvlno);
            UI.SetActive(false);
            LoadingScreen.SetActive(true);
            SceneManager.LoadScene("GamePlay");
            AppodealAdsManager.instance.ShowInterstitial();
        }
    }

    public void Back()
    {
        SceneManager.LoadScene(0);
    }

    void Update()
    {
        if (!AppodealAdsManager.instance.bannerShown)
            AppodealAdsManager.instance.ShowBanner();

        if (AppodealAdsManager.instance.bannerPosition == AppodealAdsManager._adPosition.Top)
        {
            AppodealAdsManager.instance.bannerPosition = AppodealAdsManager._adPosition.Bottom;
            AppodealAdsManager.instance.ShowBanner();
        }
    }
}
