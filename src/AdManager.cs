using System;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Singleton that wraps the Appodeal SDK and implements its permission, rewarded video and
/// interstitial listener interfaces, so this object receives those callbacks directly.
/// </summary>
public class AdManager : MonoBehaviour , AppodealAds.Unity.Common.IPermissionGrantedListener , AppodealAds.Unity.Common.IRewardedVideoAdListener, AppodealAds.Unity.Common.IInterstitialAdListener
{
    private static AdManager instance;
    string appKey = "YOUR_APPODEAL_APP_KEY";


    #region Callbacks

    /// <summary>
    /// Set by ShowRewardedAd; each new call replaces the previous pair, so only the latest caller
    /// is notified, and the pair is dropped once one of them has run.
    /// </summary>
    System.Action OnSuccess;
    System.Action OnNonSuccess;

    /// <summary>
    /// Flags raised by SDK callbacks and consumed in Update, so the game callbacks run on the main
    /// Unity thread rather than on whichever thread the SDK uses.
    /// </summary>
    bool callSuccessCallback;
    bool callNonSuccessCallback;

    #endregion

    #region Singleton

    public static AdManager Instance { get { return instance; } }

    void Awake()
    {
        // if the Ad instance of Ad hasn't been set yet, we grant it to this instance.
        if (instance == null)
        {
            instance = this;

            // This line of code keeps the game object alive while transitioning from scene 
            // to scene.
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            // A duplicate created by reloading a scene removes itself, and the return keeps it
            // from requesting permissions a second time.
            Destroy(this.gameObject);
            return;
        }

        AppodealAds.Unity.Api.Appodeal.requestAndroidMPermissions(this);
    }
    #endregion

    void Start ()
    {
        // Start still runs on a duplicate in the same frame its Destroy was queued, so it must not
        // initialise the SDK again.
        if (instance != this)
        {
            return;
        }

        AppodealAds.Unity.Api.Appodeal.setLogLevel(AppodealAds.Unity.Api.Appodeal.LogLevel.Verbose);
        AppodealAds.Unity.Api.Appodeal.disableLocationPermissionCheck();
        AppodealAds.Unity.Api.Appodeal.disableWriteExternalStoragePermissionCheck();
        // Initialisation comes before registering callbacks and caching, with the same three ad
        // types in each call.
        AppodealAds.Unity.Api.Appodeal.initialize(appKey, AppodealAds.Unity.Api.Appodeal.INTERSTITIAL | AppodealAds.Unity.Api.Appodeal.REWARDED_VIDEO | AppodealAds.Unity.Api.Appodeal.BANNER);

        AppodealAds.Unity.Api.Appodeal.setRewardedVideoCallbacks(this);
        AppodealAds.Unity.Api.Appodeal.setInterstitialCallbacks(this);

        AppodealAds.Unity.Api.Appodeal.setAutoCache(AppodealAds.Unity.Api.Appodeal.INTERSTITIAL | AppodealAds.Unity.Api.Appodeal.REWARDED_VIDEO | AppodealAds.Unity.Api.Appodeal.BANNER, true);
        AppodealAds.Unity.Api.Appodeal.cache(AppodealAds.Unity.Api.Appodeal.INTERSTITIAL | AppodealAds.Unity.Api.Appodeal.REWARDED_VIDEO | AppodealAds.Unity.Api.Appodeal.BANNER);
    }
    void Update ()
    {
        // Execute the callbacks in the main Unity thread.

        if (callSuccessCallback)
        {
            // Each flag is cleared after its callback runs, so a callback fires once per SDK
            // event; clearing happens even when no callback is set. The pair is dropped too, so a
            // later event does not call it again.
            if (OnSuccess != null)
                OnSuccess();

            callSuccessCallback = false;
            OnSuccess = OnNonSuccess = null;
        }

        if (callNonSuccessCallback)
        {
            if (OnNonSuccess != null)
                OnNonSuccess();

            callNonSuccessCallback = false;
            OnSuccess = OnNonSuccess = null;
        }
    }

    public void ShowSkippableAd ()
    {
        AppodealAds.Unity.Api.Appodeal.show(AppodealAds.Unity.Api.Appodeal.INTERSTITIAL);
    }

    public bool IsRewardedAdReady ()
    {
        return AppodealAds.Unity.Api.Appodeal.isLoaded(AppodealAds.Unity.Api.Appodeal.REWARDED_VIDEO);
    }

    /// <summary>
    /// Only the callbacks are stored here; the result arrives later through onRewardedVideoClosed
    /// or onRewardedVideoFailedToLoad and is delivered in Update.
    /// </summary>
    public void ShowRewardedAd (Action successCallback, Action nonSuccess)
    {
        OnSuccess = successCallback;
        OnNonSuccess = nonSuccess;

        AppodealAds.Unity.Api.Appodeal.show(AppodealAds.Unity.Api.Appodeal.REWARDED_VIDEO);
    }

    public void ShowBannerAd ()
    {
        AppodealAds.Unity.Api.Appodeal.show(AppodealAds.Unity.Api.Appodeal.BANNER_BOTTOM);
    }

    public void HideBannerAd ()
    {
        AppodealAds.Unity.Api.Appodeal.hide(AppodealAds.Unity.Api.Appodeal.BANNER);
    }

    /// <summary>
    /// Maps a Unity Ads result to the same success and non-success callbacks; Finished counts as
    /// success, while Skipped and Failed both count as non-success.
    /// </summary>
    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                if (OnSuccess != null)
                {
                    OnSuccess();
                }
                break;

            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                if (OnNonSuccess != null)
                {
                    OnNonSuccess();
                }
                break;

            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                if (OnNonSuccess != null)
                {
                    OnNonSuccess();
                }
                break;
        }
    }

    void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus)
        {
            // Appodeal is told to resume only when focus returns; losing focus makes no call.
            AppodealAds.Unity.Api.Appodeal.onResume();
        }
    }

    #region Rewarded Video Callback Handlers

    public void onRewardedVideoLoaded(bool precache) { }
    /// <summary>
    /// A failed load reports non-success to the caller still waiting on its ad, if there is one.
    /// </summary>
    public void onRewardedVideoFailedToLoad() { callNonSuccessCallback = true; }
    public void onRewardedVideoShown() { }
    public void onRewardedVideoFinished(double amount, string name) { }
    /// <summary>
    /// The finished flag picks success or non-success when the video closes;
    /// onRewardedVideoFinished itself does nothing.
    /// </summary>
    public void onRewardedVideoClosed(bool finished)
    {
        if (finished)
        {
            callSuccessCallback = true;
        }
        else
        {
            callNonSuccessCallback = true;
        }
    }
    #region unused
    public void onRewardedVideoExpired() { }
    #endregion
    #endregion

    #region Interstitial Callback Handlers

    public void onInterstitialLoaded(bool isPrecache) { }
    public void onInterstitialFailedToLoad() { }
    public void onInterstitialShown() { }
    public void onInterstitialClosed() { }
    public void onInterstitialClicked() { }
    #region unused
    public void onInterstitialExpired() { }
    #endregion
    #endregion

    #region Permission Callback Handlers

    public void writeExternalStorageResponse(int result)
    {
        // A result of 0 is treated as granted and any other value as refused.
        if (result == 0)
        {
            Debug.Log("WRITE_EXTERNAL_STORAGE permission granted");
        }
        else
        {
            Debug.Log("WRITE_EXTERNAL_STORAGE permission grant refused");
        }
    }

    public void accessCoarseLocationResponse(int result)
    {
        if (result == 0)
        {
            Debug.Log("ACCESS_COARSE_LOCATION permission granted");
        }
        else
        {
            Debug.Log("ACCESS_COARSE_LOCATION permission grant refused");
        }
    }

    #endregion
}
