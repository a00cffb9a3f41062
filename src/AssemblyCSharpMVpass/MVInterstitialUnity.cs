using System;
using System.Runtime.InteropServices;

using UnityEngine;

namespace AssemblyCSharpMVpass
{
	public class MVInterstitialUnity
	{
		// Action

		public static MVAdCallback InterstitialAdDidLoad { get; set; }
		public static MVAdParamCallback InterstitialAdDidFailWithError { get; set; }
		public static MVAdCallback InterstitialAdDidClick { get; set; }
		public static MVAdCallback InterstitialAdShowSuccess { get; set; }
		public static MVAdParamCallback InterstitialAdShowFailed { get; set; }
		public static MVAdCallback InterstitialAdDidClosed { get; set; }
		



		public delegate void MVAdCallback();
		
		public delegate void MVAdCampaignCallback(MVCampaign campaing);
		
		public delegate void MVAdParamCallback(string str);
		
		public delegate void MVAdParamsCallback(string str1, string str2);
		

		private delegate void adsDidLoadCallBack (string param);
		
		private delegate void adsDidFailWithErrorCallBack (string param);
		
		private delegate void adsDidClickCallBack (string param);
		
		private delegate void adsDidShowSuccessCallBack ();
		
		private delegate void adsDidShowFailedCallBack (string param);

		private delegate void adsDidClosedCallBack (string param);

		[MonoPInvokeCallback (typeof (adsDidLoadCallBack))]
		private static void OnLoadCallBackFunc (string json)
		{

			if(InterstitialAdDidLoad != null)
			{
				InterstitialAdDidLoad();
			}
		}
		[MonoPInvokeCallback (typeof (adsDidFailWithErrorCallBack))]
		private static void OnLoadErrorCallBackFunc (string error)
		{
			if(InterstitialAdDidFailWithError != null)
			{
				InterstitialAdDidFailWithError(error);
			}
		}
		[MonoPInvokeCallback (typeof (adsDidClickCallBack))]
		private static void OnDidClickCallBackFunc (string campaign)
		{
			if(InterstitialAdDidClick != null)
			{
				InterstitialAdDidClick();
			}
		}

		[MonoPInvokeCallback (typeof (adsDidShowSuccessCallBack))]
		private static void OnShowSuccessCallBackFunc ()
		{
                    if(InterstitialAdShowSuccess != null)
                    {
				InterstitialAdShowSuccess();
			}
		}

		[MonoPInvokeCallback (typeof (adsDidShowFailedCallBack))]
		private static void OnShowFailedCallBackFunc (string json)
		{
			if(InterstitialAdShowFailed != null)
			{
				InterstitialAdShowFailed(json);
			}
		}

		[MonoPInvokeCallback (typeof (adsDidClosedCallBack))]
		private static void OnClosedCallBackFunc (string json)
		{
			if(InterstitialAdDidClosed != null)
			{
				InterstitialAdDidClosed();
			}
		}
		
		

		[DllImport("__Internal")]
		private static extern IntPtr initInterstitial (string unitId, string adCategory);
		[DllImport("__Internal")]
		private static extern void loadInterstitial (IntPtr instance);
		[DllImport("__Internal")] 
		private static extern void showInterstitial (IntPtr instance);
		
		[DllImport("__Internal")]
		private static extern void OnInterstitialLoad (adsDidLoadCallBack cb);
		[DllImport("__Internal")]
		private static extern void OnInterstitialLoadError (adsDidFailWithErrorCallBack cb);
		[DllImport("__Internal")]
		private static extern void OnInterstitialDidClick (adsDidClickCallBack cb);
		[DllImport("__Internal")]
		private static extern void OnShowSuccess (adsDidShowSuccessCallBack cb);
		[DllImport("__Internal")]
		private static extern void OnShowFailed (adsDidShowFailedCallBack cb);
		[DllImport("__Internal")]
		private static extern void OnInterstitialDidClosed (adsDidClosedCallBack cb);


		IntPtr interstitialManager;
		AndroidJavaObject interstitialAndroidObject;
		AndroidJavaClass interstitialAndroidClass; 


		public void ShowInterstitialInUnity()
		{
			#if !UNITY_EDITOR

			#if UNITY_ANDROID

			if (Application.platform != RuntimePlatform.OSXEditor) {
				
				interstitialAndroidObject.Call ("showInterstitial");
				
			}
			#endif

			#if UNITY_IOS
			if (Application.platform != RuntimePlatform.Android) {
					showInterstitial(interstitialManager);
			}
			#endif

			#endif
		}

		public void LoadInterstitialInUnity()
		{
			#if !UNITY_EDITOR

			#if UNITY_ANDROID

			if (Application.platform != RuntimePlatform.OSXEditor) {
				
				interstitialAndroidObject.Call ("preloadInterstitial");
				
			}
			#endif
			
			#if UNITY_IOS
			if (Application.platform != RuntimePlatform.Android) {
				loadInterstitial(interstitialManager);
			}
			#endif
			
			#endif
		}

		public IntPtr InitInterstitialInUnity (string unitId, MVAdCategory adCategory)
		{
			#if !UNITY_EDITOR
			
			#if UNITY_ANDROID

			string adCategoryStr = adCategory.ToString("d");
			
			if (Application.platform != RuntimePlatform.OSXEditor) {
				interstitialAndroidClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				interstitialAndroidObject  = interstitialAndroidClass.GetStatic<AndroidJavaObject>("currentActivity");
				interstitialAndroidObject.Call ("initInterstitialHandler", unitId, adCategoryStr);
			}

			#endif

			#if UNITY_IOS

			if (Application.platform != RuntimePlatform.Android) {
				interstitialManager = initInterstitial (unitId, adCategory.ToString());
				
				OnInterstitialLoad(OnLoadCallBackFunc);
				OnInterstitialLoadError(OnLoadErrorCallBackFunc);
				OnInterstitialDidClick(OnDidClickCallBackFunc);
				OnShowSuccess(OnShowSuccessCallBackFunc);
				OnShowFailed(OnShowFailedCallBackFunc);
				OnInterstitialDidClosed(OnClosedCallBackFunc);
			}
			#endif
			
			#endif

                return interstitialManager;
		}

	}
}
