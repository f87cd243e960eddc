/*
 * Wraps an Android ad SDK for interstitial and rewarded video ads on the same GameObject as GameUI
 * and Transfer. InitializeAds sets up both ad types with the app key and registers a
 * VideoAdCallback for video events, then starts Transfer's LoadJSON coroutine. ShowIncentivizeAds
 * stores the reward and cancel delegates, mutes through GameUI and plays a cached video. When the
 * video closes, the SDK callback sets static flags. Update sees them on a later frame and calls
 * refreshUI, which restores sound and runs one of the stored delegates.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;

public class AdsManager : MonoBehaviour {


    private AndroidVideoAdListener androidVideoAdListener;
    /// <summary>
    /// Static so the nested callback class, which holds no reference to the manager, can signal it.
    /// </summary>
    public static bool isAdClosed = false;
    // Whether the closed video was watched to its end.
    static bool rewarded = false;
    /// <summary>
    /// The close callback only raises the static isAdClosed flag; Update picks it up on a later
    /// frame and runs refreshUI there. Any isReward value raises it; refreshUI rewards only a video
    /// watched to its end.
    /// </summary>
    public class VideoAdCallback:AndroidVideoAdListener
    { 
        public void onAdClose(String ourBlockId, bool isReward)
        {
            Debug.Log("播放成功: "  + ourBlockId +"   "+ isReward);
            rewarded = isReward;
            isAdClosed = true;
        }
        public void onPlayFailed()
        {
            Debug.Log("播放失败");
        }
        public void onRequestSuccess()
        {
            Debug.Log("配置请求成功");
        }

        public void onVideoReady()
        {
            Debug.Log("视频准备就绪");
        }
    
    }

    AndroidAdSdk androidAdSdk = new AndroidAdSdk();
    VideoAdCallback videoAdCallback = new VideoAdCallback();

    const string APPKEY = "YOUR_APP_KEY";  //广告聚合提供appkey
    const string InterstitialAd_BLOCKID1 = "YOUR_INTERSTITIAL_BLOCK_ID"; //广告聚合提供插屏广告块ID
    const string VideoAd_BLOCKID1 = "YOUR_VIDEO_BLOCK_ID"; //广告聚合提供激励广告块ID

    public void InitializeAds()
    {
        androidAdSdk.initInterstitialAd(APPKEY);
        androidAdSdk.initVideoAd(APPKEY, videoAdCallback);

        // GetComponent expects a Transfer on this GameObject, and the coroutine runs under this
        // MonoBehaviour.
        StartCoroutine(GetComponent<Transfer>().LoadJSON());
    }

    void Update()
    {
        // The flag is cleared only after refreshUI returns, so if refreshUI throws, it is retried
        // on the next frame.
        if (isAdClosed)
        {
            refreshUI();
            isAdClosed = false;
        }
    }

    //Banner Ad功能
    public bool isShowBanner = false;


    #region Banner Ads
    public void ShowBannerAds()
    {
    }

    public void HideBannerAds()
    {
    }

    public void DestroyBanner()
    {
    }

    #endregion
    //*********************************************************************

    #region Interstitial Ads

    public void FetchInterstitialAds()
    {
    }
	
	public void ShowInterstitialAds()
	{
        // If the SDK reports no cached interstitial, nothing is shown and nothing is requested.
        if (androidAdSdk.getInterstitialAdCacheReady(InterstitialAd_BLOCKID1))
        {

            androidAdSdk.showInterstitialAd(InterstitialAd_BLOCKID1);
        }
	}
    #endregion
    //*********************************************************************

    #region VideoAd
    
    public bool IsReadyIncentivizeAds()
    {

        return androidAdSdk.getVideoAdCacheReady(VideoAd_BLOCKID1);
    }
    public void FetchIncentivizeAds()
    {
    }

    public delegate void OnCallBack();
    /// <summary>
    /// The delegates are stored before the readiness check. When no video is ready, nothing plays,
    /// but these delegates replace any earlier ones and wait for the next close. Either may be
    /// null.
    /// </summary>
    public void ShowIncentivizeAds(OnCallBack rewardFun = null, OnCallBack cancelFun = null)
    {
        reward = rewardFun;
        cancel = cancelFun;
        if (IsReadyIncentivizeAds())
        {
            // Muted for the video; refreshUI restores the player's value.
            GetComponent<GameUI>().AdsMute();
            androidAdSdk.showVideoAd(VideoAd_BLOCKID1);
            Debug.Log("播放成功");
        }
    }

    #endregion


    /// <summary>
    /// Hold only the latest pair passed to ShowIncentivizeAds.
    /// </summary>
    OnCallBack reward;
    OnCallBack cancel;
    /// <summary>
    /// rewarded is not reset here, so a direct call repeats the outcome of the last closed video.
    /// </summary>
    public void refreshUI()
    {
        Debug.Log("refreshUI");
        GetComponent<GameUI>().ResumeAdsMute();
        Debug.Log("GetComponent");
        // A missing delegate for the chosen branch is skipped; the other delegate never runs.
        if (!rewarded)
        {
            // Closed before its end: no reward.
            if (cancel != null)
            {
                cancel();
            }
        }
        else if (reward != null)
        {
            reward();
            Debug.Log("reward");
        }
    }

}
