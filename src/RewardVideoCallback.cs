using System;
using UnityEngine;
using AssemblyCSharpMVpass;

/// <summary>
/// A callback class used by when Mobvista ad events are triggered.
/// </summary>
public class RewardVideoCallback : MonoBehaviour
{
    private Action<int> rewardedAction;
    private Action canceledAction;
    private string unitId { get { return "YOUR_MOBVISTA_UNIT_ID"; } }

    public bool IsAdLoaded { get { return MVRewardAdsUnity.IsVideoReadyToPlayInUnity(unitId); } }

    private void Awake()
    {
        // Keep this object active between scenes.
        DontDestroyOnLoad(this.gameObject);
        // The object name matters here; ad callbacks are routed to the object by this name, so
        // renaming it stops them arriving.
        name = "rewardwallBridge";
#if UNITY_IPHONE
        MVRewardAdsUnity.RewardWallAdShowSuccess = RewardWallAdShowSuccess;
        MVRewardAdsUnity.RewardWallAdShowFailed = onIosShowFail;
        MVRewardAdsUnity.RewardWallOnVideoAdDismissed = RewardWallOnVideoAdDismissed;
#endif

        //iniitals  Reward ads handler
        MVRewardAdsUnity.sharedInstanceForAndroid(unitId);

            
            //cleanes all rewards vide cache
        MVRewardAdsUnity.CleanAllVideoFileCacheInUnity();

            
    }
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }

    public void RequestAd()
    {
        MVRewardAdsUnity.LoadVideoInUnity(unitId);
        EzAnalytics.LogEvent("Mobvista_RewardedVideo", "Load", "Start");
        Debug.Log("Mobvista RewardedVideo load start");
    }

    /// <summary>
    /// Returns whether an ad was ready; when not, a load is started and neither callback is stored
    /// or invoked.
    /// </summary>
    public bool ShowAd(Action<int> onRewarded, Action onCanceled = null)
    {
        bool isLoaded = MVRewardAdsUnity.IsVideoReadyToPlayInUnity(unitId);//判断是否有广告,加载是否成功
        if (isLoaded)
        {
            // Callbacks are stored only when a show starts, and each is cleared after one use so a
            // reward fires at most once per show.
            rewardedAction = onRewarded;
            canceledAction = onCanceled;
            //播放广告
            MVRewardAdsUnity.ShowVideoInUnity(unitId, string.Empty, string.Empty);

        }
        else
        {
            // Nothing is ready, so request one now; the caller must retry later.
            RequestAd();
        }
        return isLoaded;

    }

    void onVideoLoadSuccess(string message)
    {
        Debug.Log("Mobvista video ad load success:" + message);
        EzAnalytics.LogEvent("Mobvista_RewardedVideo", "Load", "Success");
    }

    void onVideoLoadFail(string error)
    {
        Debug.Log("Mobvista video ad fail, error:" + error);
        EzAnalytics.LogEvent("Mobvista_RewardedVideo", "Load", "Fail");
    }

    void onAdShow(string message)
    {
        Debug.Log("Mobvista video ad show success:" + message);
        EzAnalytics.LogEvent("Mobvista_RewardedVideo", "Show");
    }

    void onShowFail(string error)
    {
        Debug.Log("Mobvista video ad show fail error:" + error);
        EzAnalytics.LogEvent("Mobvista_RewardedVideo", "Show", "Fail");
        if (canceledAction != null)
        {
            canceledAction();
            canceledAction = null;
        }

    }
    void onIosShowFail(string message, string error)
    {
        Debug.Log("Mobvista video ad show fail:" + message + ", error:" + error);
        EzAnalytics.LogEvent("Mobvista_RewardedVideo", "Show", "Fail");
        if (canceledAction != null)
        {
            canceledAction();
            canceledAction = null;
        }
    }

    /// <summary>
    /// A message that parses to a reward grants EzAds.rewardAmount, not the amount in the message;
    /// otherwise the cancel callback runs.
    /// </summary>
    void onAdClose(string message)
    {
        MVRewardAdInfo reward = JsonUtility.FromJson<MVRewardAdInfo>(message);
        if (reward != null)
        {
            Debug.Log("Mobvista video ad close:" + message);
            EzAnalytics.LogEvent("Mobvista_RewardedVideo", "Close");

            if (rewardedAction != null)
            {
                rewardedAction(EzAds.rewardAmount);
                rewardedAction = null;
            }
        }
        else
        {
            if (canceledAction != null)
            {
                canceledAction();
                canceledAction = null;
            }
        }
    }


    void onVideoAdClicked(string message)
    {
        Debug.Log("Mobvista video ad click:" + message);
        EzAnalytics.LogEvent("Mobvista_RewardedVideo", "Click");
    }


    private void RewardWallAdShowSuccess(string unitId)
    {
        
        Debug.Log("Mobvista [ios] video ad show success:" + unitId);
        EzAnalytics.LogEvent("Mobvista_RewardedVideo", "Show_ios", "Success");
    }

    /// <summary>
    /// Rewards only when the video was converted and info parsed; a dismissal without conversion
    /// leaves both callbacks pending.
    /// </summary>
    private void RewardWallOnVideoAdDismissed(string unitId, bool converted, MVRewardAdInfo rewardInfo)
    {
        if (converted && rewardInfo != null)
        {
            Debug.Log("Mobvista video ad close:" + unitId);
            EzAnalytics.LogEvent("Mobvista_RewardedVideo", "Show", "Success");

            if (rewardedAction != null)
            {
                rewardedAction(EzAds.rewardAmount);
                rewardedAction = null;
            }
        }
    }
}
