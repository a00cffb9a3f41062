using UnityEngine;
using System.Runtime.InteropServices;

namespace AssemblyCSharpMVpass
{
    /// <summary>
    /// unity and mobvista interface class
    /// </summary>
    public class MVRewardAdsUnity
    {
        /// <value>if the params is 0,the reward is not converted 1 is converted</value>
		public static MVAdParamsRewardInfoCallback RewardWallOnVideoAdDismissed { get; set; }

        #region  just use to ios
        [DllImport("__Internal", EntryPoint = "loadVideo")]
        private static extern void loadVideo(string unitId);


        [DllImport("__Internal", EntryPoint = "isVideoReadyToPlay")]
        private static extern bool isVideoReadyToPlay(string unitId);


        [DllImport("__Internal", EntryPoint = "showVideo")]
        private static extern void showVideo(string unitId, string rewardId, string userId);


        [DllImport("__Internal", EntryPoint = "cleanAllVideoFileCache")]
        private static extern void cleanAllVideoFileCache();

        [DllImport("__Internal", EntryPoint = "OnRewardLoad")]
        private static extern void OnRewardLoad(adsDidLoadCallBack cb);

        [DllImport("__Internal", EntryPoint = "OnRewardLoadError")]
        private static extern void OnRewardLoadError(adsDidFailWithErrorCallBack cb);

        [DllImport("__Internal", EntryPoint = "OnRewardDidClick")]
        private static extern void OnRewardDidClick(adsDidClickCallBack cb);

        [DllImport("__Internal", EntryPoint = "OnRewardShowSuccess")]
        private static extern void OnRewardShowSuccess(adsDidShowSuccessCallBack cb);

        [DllImport("__Internal", EntryPoint = "OnRewardShowFailed")]
        private static extern void OnRewardShowFailed(adsDidShowFailedCallBack cb);

        [DllImport("__Internal", EntryPoint = "OnRewardVideoAdDismissed")]
        private static extern void OnRewardVideoAdDismissed(adsOnVideoAdDismissedCallBack cb);





        public delegate void MVAdParamCallback(string str);

        public delegate void MVAdParamsCallback(string str1, string str2);

        private delegate void adsDidLoadCallBack(string param);

        private delegate void adsDidFailWithErrorCallBack(string param1, string param2);

        private delegate void adsDidClickCallBack(string param);

        private delegate void adsDidShowSuccessCallBack(string param);

        private delegate void adsDidShowFailedCallBack(string param1, string param2);

        private delegate void adsOnVideoAdDismissedCallBack(string param, string param1, string param2);





        //Reward Video 
        public delegate void MVAdCallback();
        public delegate void MVAdCampaignCallback(MVCampaign campaing);
        public delegate void MVAdParamsRewardInfoCallback(string unitId, bool converted, MVRewardAdInfo rewardInfo);




        /// <summary>
        /// Raises the ads did load callback event.
        /// </summary>
        public static MVAdParamCallback RewardWallAdDidLoad { get; set; }

        /// <summary>
        /// Raises the ads did fail with error callback event.
        /// </summary>
        public static MVAdParamsCallback RewardWallAdDidFailWithError { get; set; }

        /// <summary>
        /// Raises the ads did click callback event.
        /// </summary>
        public static MVAdParamCallback RewardWallAdDidClick { get; set; }

        /// <summary>
        /// Raises the ads did show success callback event.
        /// </summary>
        public static MVAdParamCallback RewardWallAdShowSuccess { get; set; }

        /// <summary>
        /// Raises the ads did show failed callback event.
        /// </summary>
        public static MVAdParamsCallback RewardWallAdShowFailed { get; set; }

        /// <summary>
        /// Adses the did load callback func.
        /// </summary>
        /// <param name="json">parameter.</param>
        [MonoPInvokeCallbackAttribute(typeof(adsDidLoadCallBack))]
        static void OnLoadCallBackFunc(string json)
        {

            if (RewardWallAdDidLoad != null)
            {
                RewardWallAdDidLoad(json);
            }
        }

        /// <summary>
        /// Adses the did fail with error callback func.
        /// </summary>
        /// <param name="unitId">Unique id.</param>
        /// <param name="error">Error.</param>
        [MonoPInvokeCallbackAttribute(typeof(adsDidFailWithErrorCallBack))]
        static void OnLoadErrorCallBackFunc(string unitId, string error)
        {
            if (RewardWallAdDidFailWithError != null)
            {
                RewardWallAdDidFailWithError(unitId, error);

            }
        }

        /// <summary>
        /// Adses the did click callback func.
        /// </summary>
        /// <param name="campaign">Campaign.</param>
        [MonoPInvokeCallbackAttribute(typeof(adsDidClickCallBack))]
        static void OnDidClickCallBackFunc(string campaign)
        {
            if (RewardWallAdDidClick != null)
            {
                RewardWallAdDidClick(campaign);
            }
        }

        /// <summary>
        /// Adses the did show success callback func.
        /// </summary>
        /// <param name="json">parameter.</param>
        [MonoPInvokeCallbackAttribute(typeof(adsDidShowSuccessCallBack))]
        static void OnShowSuccessCallBackFunc(string json)
        {
            if (RewardWallAdShowSuccess != null)
            {
                RewardWallAdShowSuccess(json);
            }
        }

        /// <summary>
        /// Adses the did show failed callback func.
        /// </summary>
        /// <param name="unitId">Unique id.</param>
        /// <param name="error">Error.</param>
        [MonoPInvokeCallbackAttribute(typeof(adsDidShowFailedCallBack))]
        static void OnShowFailedCallBackFunc(string unitId, string error)
        {
            if (RewardWallAdShowFailed != null)
            {
                RewardWallAdShowFailed(unitId, error);

            }
        }

        /// <summary>
        /// Ons the video ad dismissed call back func.
        /// </summary>
        /// <param name="unitId">Unique id.</param>
        /// <param name="param1">Param1.</param>
        /// <param name="param2">Param2.</param>
        [MonoPInvokeCallbackAttribute(typeof(adsOnVideoAdDismissedCallBack))]
        static void onVideoAdDismissedCallBackFunc(string unitId, string param1, string param2)
        {
            if (RewardWallOnVideoAdDismissed != null)
            {
                var isFinish = false;
                if (param1 == "1")
                {
                    isFinish = true;
                }
                MVRewardAdInfo reward = JsonUtility.FromJson<MVRewardAdInfo>(param2);
                RewardWallOnVideoAdDismissed(unitId, isFinish, reward);
            }
        }

        #endregion

        /// <summary>
        /// clean all the cache video of reward video
        /// </summary>
		public static void CleanAllVideoFileCacheInUnity()
		{
#if UNITY_ANDROID

            if (Application.platform != RuntimePlatform.OSXEditor)
            {
                MVUnity.androidObject.Call("cleanRewardView");
            }
#endif

		}
        /// <summary>
        /// Shows the unity interactive ad.
        /// </summary>
        public static void ShowVideoInUnity(string unitId,string rewardId,string userId)
        {
            
#if UNITY_ANDROID
            if (Application.platform != RuntimePlatform.OSXEditor)
            {
                MVUnity.androidObject.Call("showRewardView",rewardId , userId);
            }
#elif UNITY_IPHONE
            showVideo(unitId, rewardId, userId);
#endif
            
        }
        /// <summary>
        /// Determines whether this instance is parallax ad ready to play in unity.rewawrd id
        /// </summary>
        /// <returns><c>true</c> if this instance is play in unity; otherwise, <c>false</c>.</returns>
        public static bool IsVideoReadyToPlayInUnity(string unitId)
        {
            bool isOK = false;
#if UNITY_ANDROID
            if (Application.platform != RuntimePlatform.OSXEditor)
            {
                isOK = MVUnity.androidObject.Call<bool>("isReady");
            }
#elif UNITY_IPHONE
            isOK = isVideoReadyToPlay(unitId);
#endif
            return isOK;
        }

        /// <summary>
        /// Loads the unity interactive ad.
        /// </summary>
        public static void LoadVideoInUnity(string unitId)
        {
            
#if UNITY_ANDROID
            if (Application.platform != RuntimePlatform.OSXEditor)
            {
                MVUnity.androidObject.Call("loadRewardView");
            }
#elif UNITY_IPHONE
            OnRewardLoad(OnLoadCallBackFunc);
            OnRewardLoadError(OnLoadErrorCallBackFunc);
            OnRewardDidClick(OnDidClickCallBackFunc);
            OnRewardShowSuccess(OnShowSuccessCallBackFunc);
            OnRewardShowFailed(OnShowFailedCallBackFunc);
            OnRewardVideoAdDismissed(onVideoAdDismissedCallBackFunc);
            loadVideo(unitId);
#endif
            
        }

        /// <summary>
        /// Shareds the instance for android.
        /// </summary>
        public static void sharedInstanceForAndroid(string unitId)
        {
            MVUnity.androidObject.Call("initRewardHandler", unitId);
        }
    }
}
