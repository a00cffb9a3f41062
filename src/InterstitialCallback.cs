/*
 * Wraps one MVInterstitialUnity in a persistent object: Awake initializes it, RequestAd starts a
 * load, and ShowAd shows an ad only when IsAdLoaded is true. The on… handlers log analytics
 * events, and only the load-success handler sets IsAdLoaded, which ShowAd relies on.
 */
using UnityEngine;
using AssemblyCSharpMVpass;

public class InterstitialCallback : MonoBehaviour {

	MVInterstitialUnity interstitialAd;

	public bool IsAdLoaded{get; set;}

	string unitId { get{
			return string.Empty;
		}}

	// Use this for initialization
	void Awake () {
		// Keeps this object, and its loaded state, alive across scene loads.
		DontDestroyOnLoad(gameObject);
		name = "interstitialBridge";  

		interstitialAd = new MVInterstitialUnity();

		interstitialAd.InitInterstitialInUnity (unitId, MVAdCategory.MVAD_CATEGORY_ALL);
	}

	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	}


	public void RequestAd () {
		interstitialAd.LoadInterstitialInUnity ();
		EzAnalytics.LogEvent ("Mobvista_Interstitial", "Load", "Start");
		Debug.Log ("Mobvista Interstitial load start");
	}


	/// <summary>
	/// Returns IsAdLoaded as it was before the call, and requests a new load every time, shown or
	/// not.
	/// </summary>
	public bool ShowAd () {
		bool showSuccessfully = IsAdLoaded;

		if (IsAdLoaded) {
			Debug.Log ("Mobvista Interstitial show start -----");

			interstitialAd.ShowInterstitialInUnity();
			// Cleared at once, so a second call shows nothing until the next load succeeds.
			IsAdLoaded = false;
		}

		RequestAd ();

		return showSuccessfully;

	}

	void onInterstitialLoadSuccess() {
		IsAdLoaded = true;
		Debug.Log ("Mobvista interstitial ad load success");
		EzAnalytics.LogEvent ("Mobvista_Interstitial", "Load", "Success");
	}
	
	void onInterstitialLoadFail(string error) {
		Debug.Log("Mobvista interstitial ad load fail:" + error);
		EzAnalytics.LogEvent ("Mobvista_Interstitial", "Load", "Fail");
	}
	
	void onInterstitialShowSuccess() {
		Debug.Log ("Mobvista interstitial ad show success");
		EzAnalytics.LogEvent ("Mobvista_Interstitial", "Show", "Success");
	}
	
	void onInterstitialShowFail(string error) {
		
		EzAnalytics.LogEvent ("Mobvista_Interstitial", "Show", "Fail");
	}
	
	void onInterstitialClosed () {
		Debug.Log ("Mobvista interstitial ad close");
		EzAnalytics.LogEvent ("Mobvista_Interstitial", "Close");
	}
	
	void onInterstitialAdClick () {
		Debug.Log ("Mobvista interstitial ad click");
		EzAnalytics.LogEvent ("Mobvista_Interstitial", "Click");
	}

}
