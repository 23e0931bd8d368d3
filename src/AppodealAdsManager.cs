using UnityEngine;
using UnityEngine.UI;
using AppodealAds.Unity.Api;


/// <summary>
/// Keeps one ad manager alive across scene loads; every scene reads it through the static instance.
/// </summary>
public class AppodealAdsManager : MonoBehaviour
{
    public enum _adPosition
    {
        Top,
        Bottom,
    };

    public string ApplicationID;
    public string BundleID;

    private int timeTriedToShowInterstitial;
    public int ShowInterstitialAfter;

    public _adPosition bannerPosition;
    // Set once a ShowBanner call finds the banner loaded; until then the screens call it each frame.
    public bool bannerShown { get; private set; }
    public bool IsTesting;
    public static AppodealAdsManager instance = null;
    public void Awake()
    {
        //Check if instance already exists
        if (instance == null)
        {
            //if not, set instance to this
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != this)
        {
            // A duplicate from a reloaded scene is destroyed, and the SDK setup below is left to
            // the manager that is kept.
            Destroy(gameObject);
            return;
        }

        AppodealAds.Unity.Api.Appodeal.disableLocationPermissionCheck();
        // test ads mode
        AppodealAds.Unity.Api.Appodeal.setTesting(IsTesting);
        //initialize appodeal
        AppodealAds.Unity.Api.Appodeal.initialize(ApplicationID, AppodealAds.Unity.Api.Appodeal.BANNER | AppodealAds.Unity.Api.Appodeal.INTERSTITIAL | AppodealAds.Unity.Api.Appodeal.REWARDED_VIDEO); 
    }

    public void ShowBanner()
    {
        bannerShown = Appodeal.isLoaded(Appodeal.BANNER);
        if (bannerShown)
            if (bannerPosition == _adPosition.Top)
                Appodeal.show(Appodeal.BANNER_TOP);
            else if (bannerPosition == _adPosition.Bottom)
                Appodeal.show(Appodeal.BANNER_BOTTOM);
    }

    public void HideBanner()
    {
        Appodeal.hide(Appodeal.BANNER);
    }

    /// <summary>
    /// Every call counts as an attempt; the ad shows only when one is loaded and the count has
    /// reached ShowInterstitialAfter, then the count restarts. With ShowInterstitialAfter 3, the
    /// third call is the first that can show. A value of 0 or 1 tries on every call.
    /// </summary>
    public void ShowInterstitial()
    {
        timeTriedToShowInterstitial++;
        if (Appodeal.isLoaded(Appodeal.INTERSTITIAL) && timeTriedToShowInterstitial >= ShowInterstitialAfter)
        {
            Appodeal.show(Appodeal.INTERSTITIAL);
            timeTriedToShowInterstitial = 0;
        }
    }
}
