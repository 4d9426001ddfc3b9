// Stand-in for the ad network (AdIronSourcesManager): a rewarded video that loads and completes, an interstitial, a banner that only logs.
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

public class AdIronSourcesManager : MonoBehaviour
{
    public static AdIronSourcesManager instance;
    public static bool videoEndsUnfinished;
    static readonly float loadSeconds = float.Parse(Environment.GetEnvironmentVariable("GAME_AD_LOAD_SECONDS") ?? "1", CultureInfo.InvariantCulture);
    bool videoLoaded;

    void Awake()
    {
        instance = this;
        StartCoroutine(LoadVideo());
    }

    IEnumerator LoadVideo()
    {
        yield return new WaitForSecondsRealtime(loadSeconds);
        videoLoaded = true;
        EngineLoop.Log("Ads: rewarded video loaded");
    }

    public bool IsRewardVideoLoaded() => videoLoaded;

    public void ShowRewardVideo(Action<bool> onClosed)
    {
        videoLoaded = false;
        EngineLoop.Log("Ads: rewarded video shown");
        EngineLoop.Post(() =>
        {
            bool finished = !videoEndsUnfinished;
            EngineLoop.Log(finished ? "Ads: rewarded video completed" : "Ads: rewarded video closed unfinished");
            onClosed(finished);
            StartCoroutine(LoadVideo());
        });
    }

    public void ShowInterstitial(Action onClosed)
    {
        EngineLoop.Log("Ads: interstitial shown");
        EngineLoop.Post(() =>
        {
            EngineLoop.Log("Ads: interstitial closed");
            onClosed();
        });
    }

    public void ShowBanner() { EngineLoop.Log("Ads: banner shown"); }

    public void HideBanner() { EngineLoop.Log("Ads: banner hidden"); }
}
