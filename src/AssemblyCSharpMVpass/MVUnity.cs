using System;
using UnityEngine;
using System.Runtime.InteropServices;
namespace AssemblyCSharpMVpass
{
    /// <summary>
    /// Unity AdsDemo in this class write load ,clicked ,show  b
    /// </summary>
    public class MVUnity
    {

        #region just use to ios
        [DllImport("__Internal", EntryPoint = "initMVSDK")]
        private static extern void initMVSDK(string appId, string apiKey);

        [DllImport("__Internal", EntryPoint = "preloadNativeAds")]
        private static extern void preloadNativeAds(string unitId, string fbPlacementId, bool autoCacheImage, string adCategory, string supportedTemplates);

        [DllImport("__Internal", EntryPoint = "preloadAppWallAds")]
        private static extern void preloadAppWallAds(string unitId);



        #endregion

        #region Android and IOs

        /// <summary>
        /// Preloads the app wall ads in unity.
        /// </summary>
        /// <param name="unitId">Unit identifier.</param>
		public static void PreloadAppWallAdsInUnity(string unitId)
		{
#if UNITY_ANDROID

            if (Application.platform != RuntimePlatform.OSXEditor)
            {
                androidObject.Call("preloadWall", unitId);
            }
#elif UNITY_IPHONE
            preloadAppWallAds(unitId);
#endif


		}
		/// <summary>
		/// Preloads the native ads in unity.
		/// </summary>
		/// <param name="unitId">native id</param>
		/// <param name="fbPlacementId">fb placement identifier.if doesnot exist fb placement id ,please set null</param>
		/// <param name="autoCacheImage">If set to <c>true</c> auto cache image.</param>
		/// <param name="adCategory">Ad category.</param>
		/// <param name="supportedTemplates">Supported templates.if you're not using templates for rendering,input new MVTemplate{-1,-1} to support native</param>
		public static void PreloadNativeAdsInUnity(string unitId, string fbPlacementId, bool autoCacheImage, MVAdCategory adCategory, MVTemplate[] supportedTemplates)
		{
#if UNITY_ANDROID

            if (Application.platform != RuntimePlatform.OSXEditor)
            {
                string adCategoryString = adCategory.ToString("d");
                var json = JsonUtility.ToJson(new MVTemplateWrapper { objects = supportedTemplates });
                androidObject.Call("preloadNative", unitId, fbPlacementId, adCategoryString, json);
            }
#elif UNITY_IPHONE
            preloadNativeAds(unitId, fbPlacementId, autoCacheImage, adCategory.ToString("d"), JsonUtility.ToJson(new MVTemplateWrapper { objects = supportedTemplates }));
#endif

		}

        [Serializable]
        public class MVTemplateWrapper
        {
            public MVTemplate[] objects;
        }

		/// <summary>
		/// Inits the MV SDK in unity.
		/// </summary>
		/// <param name="appId">App id.</param>
		/// <param name="apiKey">Api key.</param>
		/// <param name="applicationId">Application identifier.</param>
        public static void InitMVSDKInUnity(string appId, string apiKey, string applicationId)
        {
#if UNITY_ANDROID
			if (Application.platform != RuntimePlatform.OSXEditor)
			{
                initAndroidSDK(appId, apiKey, applicationId);

			}
#elif UNITY_IPHONE
            initMVSDK(appId, apiKey);
#endif
        }
        #endregion
        #region  just use to Android
        public static AndroidJavaObject androidObject;

        public static AndroidJavaClass androidClass;

        /// <summary>
        /// Inits the android SDK.
        /// </summary>
        /// <param name="appId">parameters.</param>
        /// <param name="appkey">parameters.</param>
        /// <param name="applicationId">parameters.</param>
        public static void initAndroidSDK(string appId, string appkey, string applicationId)
        {
            androidClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

            androidObject = androidClass.GetStatic<AndroidJavaObject>("currentActivity");

            androidObject.Call("initApplication", appId, appkey, applicationId);
        }
        #endregion
    }
}
