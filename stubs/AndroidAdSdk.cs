// Stand-in for the Android ad-mediation SDK: ads are ready once initialised and showing one is
// recorded and printed; no real ad is shown. A video counts as watched to the end unless a test
// sets closedEarly.
using System;
using System.Collections.Generic;
using UnityEngine;

public interface AndroidVideoAdListener
{
    void onAdClose(String ourBlockId, bool isReward);
    void onPlayFailed();
    void onRequestSuccess();
    void onVideoReady();
}

public class AndroidAdSdk
{
    // The ads shown: "interstitial BLOCK" or "video BLOCK".
    public static List<string> shown = new List<string>();
    // Set by a test: the player closes the video before its end.
    public static bool closedEarly;

    static AndroidAdSdk() { EngineLoop.Resetting += () => { shown.Clear(); closedEarly = false; }; }

    bool interstitialReady, videoReady;
    AndroidVideoAdListener listener;

    public void initInterstitialAd(string appKey) { interstitialReady = true; }

    public void initVideoAd(string appKey, AndroidVideoAdListener listener)
    {
        this.listener = listener;
        videoReady = true;
        listener.onRequestSuccess();
        listener.onVideoReady();
    }

    public bool getInterstitialAdCacheReady(string blockId) { return interstitialReady; }

    public bool getVideoAdCacheReady(string blockId) { return videoReady; }

    public void showInterstitialAd(string blockId) { Show("interstitial " + blockId); }

    public void showVideoAd(string blockId)
    {
        if (!videoReady)
        {
            if (listener != null) listener.onPlayFailed();
            return;
        }
        Show("video " + blockId);
        listener.onAdClose(blockId, !closedEarly);
    }

    static void Show(string ad)
    {
        shown.Add(ad);
        Debug.Log("Ad shown: " + ad);
    }
}
