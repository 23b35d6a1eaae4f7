// Stand-in for the ad, cross-promotion and privacy SDK (not rebuilt): each call logs what it was
// asked. Banners and interstitials show at once and close; a rewarded video is always available
// and is watched to the end; restoring purchases restores nothing.
using System;
using UnityEngine;

public static class DalmevanSauce
{
    public static void ShowBanner()
    {
        Debug.Log("[ads] banner shown");
    }

    public static void ShowInterstitial(Action onClosed, bool forced)
    {
        Debug.Log("[ads] interstitial shown and closed");
        onClosed?.Invoke();
    }

    public static bool IsRewardedVideoAvailable()
    {
        return true;
    }

    public static void ShowRewardedVideo(Action<bool> onFinished)
    {
        Debug.Log("[ads] rewarded video watched to the end");
        onFinished?.Invoke(true);
    }

    public static void ShowCrossPromo(Action onShown, Action onClosed)
    {
        Debug.Log("[ads] cross promotion shown");
    }

    public static void HideCrossPromo()
    {
        Debug.Log("[ads] cross promotion hidden");
    }

    public static void ShowGDPRSettings(Action onClosed)
    {
        Debug.Log("[ads] privacy settings shown");
        onClosed?.Invoke();
    }

    public static void RestorePurchases()
    {
        Debug.Log("[store] restore purchases: nothing to restore");
    }
}
