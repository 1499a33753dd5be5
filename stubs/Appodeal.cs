// Stand-in for the Appodeal ad SDK: no ad network is reached. Ads are loaded once asked for,
// showing one only prints a line and plays its callbacks, and the banner is a flag the host shows.
using UnityEngine;

namespace AppodealAds.Unity.Common
{
    public interface IPermissionGrantedListener
    {
        void writeExternalStorageResponse(int result);
        void accessCoarseLocationResponse(int result);
    }

    public interface IRewardedVideoAdListener
    {
        void onRewardedVideoLoaded(bool precache);
        void onRewardedVideoFailedToLoad();
        void onRewardedVideoShown();
        void onRewardedVideoFinished(double amount, string name);
        void onRewardedVideoClosed(bool finished);
        void onRewardedVideoExpired();
    }

    public interface IInterstitialAdListener
    {
        void onInterstitialLoaded(bool isPrecache);
        void onInterstitialFailedToLoad();
        void onInterstitialShown();
        void onInterstitialClosed();
        void onInterstitialClicked();
        void onInterstitialExpired();
    }
}

namespace AppodealAds.Unity.Api
{
    using AppodealAds.Unity.Common;

    public static class Appodeal
    {
        public const int INTERSTITIAL = 1;
        public const int REWARDED_VIDEO = 2;
        public const int BANNER = 4;
        public const int BANNER_BOTTOM = 8;

        public enum LogLevel
        {
            None,
            Debug,
            Verbose
        }

        static int loaded;
        static IRewardedVideoAdListener rewardedVideoListener;
        static IInterstitialAdListener interstitialListener;

        /// <summary>Whether the banner is up; the host's screen shows it.</summary>
        public static bool bannerShown { get; private set; }

        /// <summary>Set by a test: the viewer closes the rewarded video before its end.</summary>
        public static bool viewerSkips;

        internal static void Reset()
        {
            loaded = 0;
            rewardedVideoListener = null;
            interstitialListener = null;
            bannerShown = viewerSkips = false;
        }

        public static void initialize(string appKey, int adTypes)
        {
            UnityEngine.Debug.Log("Appodeal: initialized");
            loaded |= adTypes;
        }

        public static void cache(int adTypes)
        {
            loaded |= adTypes;
        }

        public static void setAutoCache(int adTypes, bool autoCache)
        {
            if (autoCache)
            {
                loaded |= adTypes;
            }
        }

        public static bool isLoaded(int adTypes)
        {
            return (loaded & adTypes) == adTypes;
        }

        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener)
        {
            rewardedVideoListener = listener;
        }

        public static void setInterstitialCallbacks(IInterstitialAdListener listener)
        {
            interstitialListener = listener;
        }

        public static bool show(int adTypes)
        {
            if (adTypes == BANNER_BOTTOM)
            {
                bannerShown = true;
            }
            else if (adTypes == INTERSTITIAL && isLoaded(INTERSTITIAL))
            {
                UnityEngine.Debug.Log("Appodeal: interstitial shown");
                interstitialListener?.onInterstitialShown();
                interstitialListener?.onInterstitialClosed();
            }
            else if (adTypes == REWARDED_VIDEO && isLoaded(REWARDED_VIDEO))
            {
                UnityEngine.Debug.Log("Appodeal: rewarded video shown" + (viewerSkips ? ", skipped" : ""));
                rewardedVideoListener?.onRewardedVideoShown();
                if (!viewerSkips)
                {
                    rewardedVideoListener?.onRewardedVideoFinished(1, "reward");
                }
                rewardedVideoListener?.onRewardedVideoClosed(!viewerSkips);
            }
            else if (adTypes == REWARDED_VIDEO)
            {
                rewardedVideoListener?.onRewardedVideoFailedToLoad();
            }
            else
            {
                return false;
            }
            return true;
        }

        public static void hide(int adTypes)
        {
            if ((adTypes & BANNER) != 0)
            {
                bannerShown = false;
            }
        }

        public static void requestAndroidMPermissions(IPermissionGrantedListener listener)
        {
            listener.writeExternalStorageResponse(0);
            listener.accessCoarseLocationResponse(0);
        }

        public static void setLogLevel(LogLevel logLevel)
        {
        }

        public static void disableLocationPermissionCheck()
        {
        }

        public static void disableWriteExternalStoragePermissionCheck()
        {
        }

        public static void onResume()
        {
        }
    }
}
