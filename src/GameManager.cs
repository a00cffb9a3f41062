/*
 * Keeps one object alive across scenes that loads prefabs, sprites, materials, sounds and texts
 * from Resources into name-keyed dictionaries, stores player progress in PlayerPrefs, and runs the
 * remote-config-driven flows for ads, rating, promos, sharing and revive. Awake does the one-time
 * setup on the first instance in a fixed order, because LoadPlayerData reads the skins that
 * LoadPrefabs builds. Remote config arrives later through OnInitConfig, which resizes the promo
 * counters and caches share and promo images. A game over runs a chain: OnGameOver, then
 * DoCheckRevive, then DoCheckRate, then DoCheckAds, and each step moves to the next only when it
 * does not take over. Rating success is judged by timing how long the app stays paused after the
 * rate page opens, polled every frame in Update.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour {

	/// <summary>
	/// Set when the app loses focus and cleared when it is unpaused; UpdateRateStatus reads it to
	/// time a visit to the rate page.
	/// </summary>
	[HideInInspector]
	public bool paused = false;

	/// <summary>
	/// Set by the first Awake; any later copy of this component destroys its own GameObject.
	/// </summary>
	public static GameManager instance;

	public bool debug = false;

	public bool debugAI = false;

	public bool playerOnly = false;

	public bool invincible = false;

	private AudioSource audioSource;
	/// <summary>
	/// Minimum number of seconds between two plays of the same clip; a repeat inside this window is
	/// dropped, not queued.
	/// </summary>
	public float soundInterval = 0.05f;
	public bool soundOn = true;
	private Dictionary<string, AudioClip> sounds;
	/// <summary>
	/// Holds the Time.time at which each clip last played, starting at 0 for every clip loaded by
	/// LoadSounds.
	/// </summary>
	private Dictionary<AudioClip, float> soundTimes;
	/// <summary>
	/// One callback per scene name, run after that scene finishes loading through LoadSceneAsync;
	/// scenes loaded any other way do not trigger it.
	/// </summary>
	private Dictionary<string, Action> sceneActions = new Dictionary<string, Action>();
	/// <summary>
	/// Guards LoadScene so only one async load runs at a time.
	/// </summary>
	private bool loadingScene = false;

	public Dictionary<string, GameObject> prefabs;
	public Dictionary<string, Sprite> sprites;
	public Dictionary<string, Material> materials;

	public TextAsset snakeNamesTextEN;
	public TextAsset snakeNamesTextCN;
	public TextAsset snakeNamesTextCT;

	/// <summary>
	/// Resumed is the default value, so no rating is pending until GotoRate sets Jumping.
	/// </summary>
	private enum JumpStatus { Resumed, Jumping, Paused };
	private JumpStatus rateStatus;
	/// <summary>
	/// Holds the realtime pause timestamp while Paused, then is overwritten with the elapsed
	/// seconds on resume.
	/// </summary>
	private float rateTime;
	private int rateCount;
	private Action onRateSucceeded;
	private Action onRateFailed;
	/// <summary>
	/// Cursor into the parallel remote promo arrays; OnBackHome only moves it forward.
	/// </summary>
	private int promoIndex = 0;
	/// <summary>
	/// Times each promo has been shown this session, indexed like EzRemoteConfig.promoUrls; kept in
	/// memory only.
	/// </summary>
	private int[] promoCounts;

	[Serializable]
	public class PromoRewardResult {
		public bool complete;
	}

	[Serializable]
	public class PromoRewardData {
		public int code;
		public string msg;
		public PromoRewardResult res;
	}

	/// <summary>
	/// Base address for promo reward requests; the uid, package and topackage parameters are
	/// appended to it.
	/// </summary>
	private const string promoApiUrl = "http://share.promo.example/excitation";

	[Serializable]
	public class ShareRewardData {
		public int code;
		public string msg;
	}

	[Serializable]
	public class ShareVirusResult {
		public int total;
		public int today;
		public int gains;
	}

	[Serializable]
	public class ShareVirusData {
		public int code;
		public string msg;
		public ShareVirusResult res;
	}

	public bool canRevive = false;
	/// <summary>
	/// Counts revive offers, advanced inside CheckRevive and cleared only by ResetReviveCount.
	/// </summary>
	private int reviveCount = 0;

	/// <summary>
	/// Game overs this session; CheckAds uses it to schedule interstitials.
	/// </summary>
	public int gameOverTimes;

	private void Awake() {
		if (instance == null) {
			// Turns Unity logging on only when the debug flag is set in the inspector.
			Debug.logger.logEnabled = debug;
			instance = this;
			DontDestroyOnLoad(gameObject);
			Localization.Init();
			EzImageLoader.Init();
			// Sends the promo mark request once at startup, with no callback on the response.
			StartCoroutine(EzRestApi.Post(promoRewardMarkUrl));
			StartCoroutine(EzRemoteConfig.Init(OnInitConfig));
			// Sized from whatever promoUrls holds before the remote values arrive; OnInitConfig
			// replaces it, which resets all counts to zero.
			promoCounts = new int[EzRemoteConfig.promoUrls.Length];
			InitLayers();
			InitAudio();
			// Must run before LoadPlayerData, which iterates the skins dictionary filled here.
			LoadPrefabs();
			LoadSprites();
			LoadTexts();
			LoadMaterials();
			LoadSounds();
			LoadNames();
			LoadPlayerData();
			// Each load of the Home scene through LoadScene then runs OnBackHome.
			AddSceneAction("Home", OnBackHome);
			Application.targetFrameRate = 60;
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
		} else if (instance != this) {
			// A second GameManager, such as one placed in a scene that is loaded again, removes
			// itself so the first instance and its loaded data stay the only ones.
			Destroy(gameObject);
		}
	}

	void OnApplicationFocus(bool hasFocus) {
		Debug.Log("OnApplicationFocus: " + hasFocus);
		// Only losing focus pauses; regaining focus alone does not clear paused.
		if (!hasFocus) {
			OnPause();
		}
	}

	void OnApplicationPause(bool pauseStatus) {
		Debug.Log("OnApplicationPause: " + pauseStatus);
		// paused is cleared only when the app returns from a pause, which is the event
		// UpdateRateStatus waits for after opening the rate page.
		if (!pauseStatus) {
			OnResume();
		}
	}

	void Update() {
		// Polled every frame so the return from the rate page is noticed on the first frame after
		// resume.
		UpdateRateStatus();
	}

	void OnResume() {
		paused = false;
	}

	void OnPause() {
		paused = true;
	}

	/**
	 * Layers management here
	 */
	private void InitLayers() {
	}

	/**
	 * Audio management here
	 */
	private void InitAudio() {
		audioSource = GetComponent<AudioSource>();
	}

	/// <summary>
	/// Runs once remote config is ready; ads start only when the config allows them.
	/// </summary>
	private void OnInitConfig() {
		if (!EzRemoteConfig.noAds) {
			EzAds.Initialize(EzRemoteConfig.adRewardAmount, EzRemoteConfig.adUseMobvista);
		}
		// Resized to the remote promo list, so every promo starts at zero shows.
		promoCounts = new int[EzRemoteConfig.promoUrls.Length];
		StartCoroutine(EzImageLoader.CacheImages(EzRemoteConfig.promoImages));
		StartCoroutine(EzImageLoader.CacheImage(EzRemoteConfig.shareAppImage));
		StartCoroutine(EzImageLoader.CacheImage(EzRemoteConfig.shareScoreImage));
		// check if has internet here before open upgrade panel
		if (EzRemoteConfig.online && currentScene == "Home") {
			OpenUpgrade();
		}
	}

	public string currentScene {
		get {
			// Read from SceneManager on every access, so it changes as soon as the active scene
			// changes.
			return SceneManager.GetActiveScene().name;
		}
	}
	public string targetScene { get; set; }

	/**
	 * Load target scene here
	 * 
	 * For example if target scene is main, when your are in menu, you should call
	 * 
	 * GameManager.instance.targetScene = "Main";
	 * 
	 * then call here
	 * 
	 * GameManager.instance.LoadTargetScene();
	 * 
	 * when you are in main scene, you will then load menu scene by calling
	 * 
	 * GameManager.instance.targetScene = "Menu";
	 * 
	 * and then
	 * 
	 * GameManager.instance.LoadTargetScene();
	 * 
	 */
	public void LoadTargetScene() {
		LoadScene(targetScene);
	}

	/**
	 * If current scene is not name, load named scene
	 */
	public void SwitchScene(string name) {
		if (currentScene != name) {
			LoadScene(name);
		}
	}

	/**
	 * Unconditionally load named scene
	 */
	public void LoadScene(string name) {
		// A call made while another load is running is dropped, not queued.
		if (!loadingScene) {
			StartCoroutine(LoadSceneAsync(name));
		}
	}

	private IEnumerator LoadSceneAsync(string name) {
		loadingScene = true;
		// Analytics, the scene action and clearing the flag all wait until the new scene has fully
		// loaded.
		yield return SceneManager.LoadSceneAsync(name);
		EzAnalytics.LogScreen(name);
		OnLoadScene(name);
		loadingScene = false;
	}

	/// <summary>
	/// The first action registered for a name is kept; later ones for the same name are ignored.
	/// </summary>
	public void AddSceneAction(String name, Action action) {
		if (!sceneActions.ContainsKey(name)) {
			sceneActions.Add(name, action);
		}
	}

	/**
	 * action when load scene
	 */
	private void OnLoadScene(string name) {
		if (sceneActions.ContainsKey(name)) {
			sceneActions[name].Invoke();
		}
	}

	/**
	 * Load prefabs from resources to memory here
	 * as they will be instantiated many times
	 */
	private void LoadPrefabs() {
		prefabs = new Dictionary<string, GameObject>();
		skins = new Dictionary<string, Skin>();
		sortSkins = new ArrayList();
		// Dictionary.Add throws on a duplicate name, so every prefab under Prefabs needs a unique
		// name.
		foreach (GameObject prefab in Resources.LoadAll<GameObject>("Prefabs")) {
			prefabs.Add(prefab.name, prefab);
			// Only prefabs named with the Skin_ prefix whose Skin component is enabled become
			// selectable skins, keyed by prefab name.
			if (prefab.name.StartsWith("Skin_")) {
				Skin skin = prefab.GetComponent<Skin>();
				if (skin.enable) {
					skins.Add(prefab.name, skin);
					sortSkins.Add(skin);
				}
			}
		}
		// sortSkins holds the same enabled skins as the dictionary, put in the order
		// Skin.SkinComparer defines.
		sortSkins.Sort(new Skin.SkinComparer());
	}

	/**
	 * Load sprites here
	 */
	private void LoadSprites() {
		sprites = new Dictionary<string, Sprite>();
		foreach (Sprite sprite in Resources.LoadAll<Sprite>("Sprites")) {
			// Names must be unique here too, or Add throws.
			sprites.Add(sprite.name, sprite);
		}
	}

	/**
	 * Load texts here
	 */
	public string[] texts { get; set; }
	private void LoadTexts() {
		TextAsset textAsset = Resources.Load<TextAsset>("Texts");
		// texts stays null when no Texts asset exists.
		if(textAsset != null) {
			// Splitting on line feed alone leaves a trailing carriage return on each entry of a
			// file saved with CRLF endings.
			texts = textAsset.text.Split('\n');
		}
	}

	/**
	 * Load materials here
	 */
	private void LoadMaterials() {
		materials = new Dictionary<string, Material>();
		foreach (Material material in Resources.LoadAll<Material>("Materials")) {
			materials.Add(material.name, material);
		}
	}

	/**
	 * Load sounds here
	 */
	private void LoadSounds() {
		sounds = new Dictionary<string, AudioClip>();
		soundTimes = new Dictionary<AudioClip, float>();
		foreach (AudioClip clip in Resources.LoadAll<AudioClip>("Sounds")) {
			sounds.Add(clip.name, clip);
			// Every clip starts at time 0, so a play is throttled only until Time.time passes
			// soundInterval.
			soundTimes.Add(clip, 0);
		}
	}

	/**
	 * Load names here
	 */
	public String[] snakeNames { get; set; }
	private void LoadNames() {
		// Language codes CN and CT pick their own name lists; every other language uses the
		// English list.
		if (Localization.GetLanguage() == "CN") {
			snakeNames = snakeNamesTextCN.text.Split('\n');
		} else if (Localization.GetLanguage() == "CT") {
			snakeNames = snakeNamesTextCT.text.Split('\n');
		} else {
			snakeNames = snakeNamesTextEN.text.Split('\n');
		}
	}

	/**
	 * play sound by name
	 * 
	 * For example: when you want to play sounds/explosion.ogg
	 * 
	 * call here
	 * 
	 * GameManager.instance.PlaySound("explosion");
	 */
	public void PlaySound(string name, float volumeScale = 1) {
		if (soundOn) {
			// An unknown name makes the dictionary lookup throw KeyNotFoundException.
			PlaySound(sounds[name], volumeScale);
		}
	}

	private void PlaySound(AudioClip clip, float volumeScale) {
		// With soundInterval 0.05 and a clip last played at 1.00, a call at 1.03 gives 0.03 and is
		// skipped, while a call at 1.06 gives 0.06 and plays.
		if (Time.time - soundTimes[clip] > soundInterval) {
			soundTimes[clip] = Time.time;
			audioSource.PlayOneShot(clip, volumeScale);
		}
	}

	private string rateKey {
		get {
			// On iPhone the rated flag is keyed by app version, so each new version can ask again.
			// On other platforms it has one fixed key, which means once only.
			return Application.platform == RuntimePlatform.IPhonePlayer ? Application.version : PLAYER_RATED;
		}
	}

	public bool rated {
		get {
			// Persisted through EzPrefs under rateKey and false when never set.
			return EzPrefs.GetBool(rateKey, false);
		}
		set {
			EzPrefs.SetBool(rateKey, value);
		}
	}

	public bool CheckRate() {
		// Because this returns false, DoCheckRate always continues to DoCheckAds.
		return false;
	}

	public void OpenRate() {
		// Without a rate URL no panel opens and the game over finishes at once through DoCheckAds.
		if (string.IsNullOrEmpty(EzRemoteConfig.rateUrl)) {
			DoCheckAds();
		} else if (Application.platform == RuntimePlatform.Android) {
			Panel.Open("RatePanel");
		} else {
			Panel.Open("RateForRewardPanel");
		}
	}

	/// <summary>
	/// The result arrives later through UpdateRateStatus, which calls the stored callback once the
	/// app comes back.
	/// </summary>
	public void GotoRate(Action onRateSucceeded = null, Action onRateFailed = null) {
		if (string.IsNullOrEmpty(EzRemoteConfig.rateUrl)) {
			return;
		}
		// Each call replaces the callbacks of any earlier call.
		this.onRateSucceeded = onRateSucceeded;
		this.onRateFailed = onRateFailed;
		rateStatus = JumpStatus.Jumping;
		EzAnalytics.LogEvent("Rate", "Goto");
		Application.OpenURL(EzRemoteConfig.rateUrl);
	}

	private void UpdateRateStatus() {
		// The first frame seen paused after the jump stores the start time; realtimeSinceStartup
		// is used so time scale does not affect it.
		if (paused && rateStatus == JumpStatus.Jumping) {
			Debug.Log("Application paused for rating");
			rateStatus = JumpStatus.Paused;
			rateTime = Time.realtimeSinceStartup;
		} else if(!paused && rateStatus == JumpStatus.Paused) {
			rateStatus = JumpStatus.Resumed;
			rateTime = Time.realtimeSinceStartup - rateTime;
			Debug.Log("Application resumed from rating, use time: " + rateTime);
			// With rateMinTime 5, returning after 3 seconds counts as failed and after 8 seconds
			// as succeeded.
			if (rateTime < EzRemoteConfig.rateMinTime) {
				OnRateFailed();
			} else {
				OnRateSucceeded();
			}
		}
	}

	private void OnRateSucceeded() {
		// Persisted under rateKey, so on iPhone it covers only the current version.
		rated = true;
		EzAnalytics.LogEvent("Rate", "Succeeded");
		if (onRateSucceeded != null) {
			onRateSucceeded();
		}
	}

	private void OnRateFailed() {
		EzAnalytics.LogEvent("Rate", "Failed");
		ShowToast(Localization.GetText("RateFailed"));
		if (onRateFailed != null) {
			onRateFailed();
		}
	}

	public string promoId {
		get {
			// The three promo accessors read parallel remote arrays at promoIndex, so those arrays
			// must be at least as long as promoUrls, which bounds promoIndex.
			return EzRemoteConfig.promoIds[promoIndex];
		}
	}

	public string promoUrl {
		get {
			return EzRemoteConfig.promoUrls[promoIndex];
		}
	}

	public string promoImage {
		get {
			return EzRemoteConfig.promoImages[promoIndex];
		}
	}

	public string uidParams {
		get {
			// Both parameter strings start with a question mark, so anything appended after them
			// must begin with an ampersand.
			return "?uid=" + EzIds.deviceID + "&package=" + EzIds.appID;
		}
	}

	public string idParams {
		get {
			return "?id=" + EzIds.deviceID + "&package=" + EzIds.appID;
		}
	}

	public int promoCount {
		get {
			return promoCounts[promoIndex];
		}
		set {
			promoCounts[promoIndex] = value;
		}
	}

	public string promoRewardUrl {
		get {
			return promoApiUrl + uidParams;
		}
	}

	public string promoRewardMarkUrl {
		get {
			// Same as promoRewardUrl with type=setComplete added; Awake posts this once at
			// startup.
			return promoApiUrl + uidParams + "&type=setComplete";
		}
	}

	public void OpenPromo() {
		if (string.IsNullOrEmpty(promoUrl)) {
			return;
		}
		Panel.Open("PromoPanel");
	}

	public void CheckPromoReward() {
		// Promos already rewarded are skipped because success stores a true flag in EzPrefs keyed
		// by the promo id itself.
		for (int i = 0; i < EzRemoteConfig.promoIds.Length; ++i) {
			// Declared inside the loop so each callback captures its own id rather than the last
			// one.
			string targetId = EzRemoteConfig.promoIds[i];
			if (string.IsNullOrEmpty(targetId) || EzPrefs.GetBool(targetId)) {
				continue;
			}
			// The promo id is sent as its MD5 hash in the topackage parameter.
			StartCoroutine(EzRestApi.Get(promoRewardUrl + "&topackage=" + EzCrypto.MD5(targetId),
				(json) => {
					PromoRewardData data = JsonUtility.FromJson<PromoRewardData>(json);
					// Only code 0 with res.complete counts as success; anything else is logged as
					// a failure and may be checked again next time.
					if (data.code == 0 && data.res.complete) {
						OnPromoRewardSucceeded(targetId);
					} else {
						OnPromoRewardFailed(targetId);
					}
				}));
		}
	}

	private void OnPromoRewardSucceeded(string targetId) {
		EzPrefs.SetBool(targetId, true);
		EzAnalytics.LogEvent("PromoReward", targetId, "Succeeded");
	}

	private void OnPromoRewardFailed(string targetId) {
		EzAnalytics.LogEvent("PromoReward", targetId, "Failed");
	}

	public void GotoPromo() {
		if (string.IsNullOrEmpty(promoUrl)) {
			return;
		}
		EzAnalytics.LogEvent("Promo", "Goto", promoId);
		Application.OpenURL(promoUrl);
	}

	public void GotoPromoReward(int index) {
		// Indexes past the end of the promo id list are logged and ignored.
		if (index >= EzRemoteConfig.promoIds.Length) {
			Debug.LogWarning("Invalid promo index: " + index);
			return;
		}
		var targetId = EzRemoteConfig.promoIds[index];
		var targetUrl = EzRemoteConfig.promoUrls[index];
		if (string.IsNullOrEmpty(targetId) || string.IsNullOrEmpty(targetUrl)) {
			return;
		}
		// Unlike CheckPromoReward this posts, and when the reward is not yet complete it opens the
		// promo address instead of logging a failure.
		StartCoroutine(EzRestApi.Post(promoRewardUrl + "&topackage=" + EzCrypto.MD5(targetId),
			(json) => {
				PromoRewardData data = JsonUtility.FromJson<PromoRewardData>(json);
				if (data.code == 0 && data.res.complete) {
					OnPromoRewardSucceeded(targetId);
				} else {
					EzAnalytics.LogEvent("PromoReward", targetId, "Goto");
					Application.OpenURL(targetUrl);
				}
			}));
	}

	public void OpenUpgrade() {
		if (string.IsNullOrEmpty(EzRemoteConfig.upgradeUrl)) {
			return;
		}
		Panel.Open("UpgradePanel");
	}

	public void GotoUpgrade() {
		if (string.IsNullOrEmpty(EzRemoteConfig.upgradeUrl)) {
			return;
		}
		EzAnalytics.LogEvent("Upgrade", "Goto");
		Application.OpenURL(EzRemoteConfig.upgradeUrl);
	}

	public string shareRewardUrl {
		get {
			return EzRemoteConfig.shareRewardUrl + idParams;
		}
	}

	public string shareRewardCheckUrl {
		get {
			// The check, reset and share URLs all come from the same remote base, with a path
			// segment inserted before the id parameters.
			return EzRemoteConfig.shareRewardUrl + "/check" + idParams;
		}
	}

	public string shareVirusUrl {
		get {
			return EzRemoteConfig.shareVirusUrl + idParams;
		}
	}

	public string shareVirusCheckUrl {
		get {
			return EzRemoteConfig.shareVirusUrl + "/check" + idParams;
		}
	}

	public string shareVirusResetUrl {
		get {
			return EzRemoteConfig.shareVirusUrl + "/reset" + idParams;
		}
	}

	public void ShareApp() {
		EzAnalytics.LogEvent("ShareApp", "Goto");
		var shareAppImageFile = EzImageLoader.GetCachedFile(EzRemoteConfig.shareAppImage);
		// The image share runs only for the CN language and only once the image is cached;
		// otherwise a plain text share is used.
		if (Localization.GetLanguage() == "CN" && !string.IsNullOrEmpty(shareAppImageFile)) {
			EzShareNative.ShareImage(shareAppImageFile, EzRemoteConfig.shareAppText + EzRemoteConfig.shareAppUrl, Application.installerName);
		} else {
			EzShareNative.ShareText(EzRemoteConfig.shareAppText, EzRemoteConfig.shareAppUrl, Application.installerName);
		}
	}

	public void OpenShareReward() {
		if (string.IsNullOrEmpty(EzRemoteConfig.shareRewardUrl)) {
			return;
		}
		Panel.Open("ShareRewardPanel");
	}

	public void ShareReward() {
		EzAnalytics.LogEvent("ShareReward", "Goto");
		EzShareNative.ShareText(EzRemoteConfig.shareRewardText, shareRewardUrl, Application.installerName);
	}

	public void OpenShareVirus() {
		if (string.IsNullOrEmpty(EzRemoteConfig.shareVirusUrl)) {
			return;
		}
		Panel.Open("ShareVirusPanel");
	}

	public void ShareVirus() {
		EzAnalytics.LogEvent("ShareVirus", "Goto");
		EzShareNative.ShareText(EzRemoteConfig.shareVirusText, shareVirusUrl, Application.installerName);
	}

	public void CheckShareResult() {
		// The reward and virus checks run independently, and each skips itself when its base URL
		// is empty.
		if (!string.IsNullOrEmpty(EzRemoteConfig.shareRewardUrl)) {
			StartCoroutine(EzRestApi.Get(shareRewardCheckUrl,
				(json) => {
					// A parse error is caught and logged, so a bad response just grants nothing.
					try {
						ShareRewardData data = JsonUtility.FromJson<ShareRewardData>(json);
						if (data.code == 0) {
							OnShareRewardSucceeded();
						}
					} catch (Exception e) {
						Debug.LogWarning("Check share reward error: " + e.Message);
					}
				}));
		}
		if (!string.IsNullOrEmpty(EzRemoteConfig.shareVirusUrl)) {
			StartCoroutine(EzRestApi.Get(shareVirusCheckUrl,
				(json) => {
					try {
						ShareVirusData data = JsonUtility.FromJson<ShareVirusData>(json);
						if (data.code == 0) {
							// The result is stored before the reset request, and coins are granted
							// only in the reset callback, once the server has answered it.
							shareVirusResult = data.res;
							StartCoroutine(EzRestApi.Post(shareVirusResetUrl, (result) => {
								OnShareVirusSucceeded();
							}));
						}
					} catch (Exception e) {
						Debug.LogWarning("Check share virus error: " + e.Message);
					}
				}));
		}
	}

	private void OnShareRewardSucceeded() {
		Debug.Log("gain skin from reward share");
	}
		
	/// <summary>
	/// Starts with zero gains and is replaced by each successful virus check.
	/// </summary>
	public ShareVirusResult shareVirusResult = new ShareVirusResult();

	private void OnShareVirusSucceeded() {
		Debug.Log("gain coins from virus share: " + shareVirusResult.gains);
		GainCoins(shareVirusResult.gains, "ShareVirus");
	}

	public int coinReviveCost {
		get {
			// The revive price in coins equals the remote ad reward amount.
			return EzRemoteConfig.adRewardAmount;
		}
	}

	private float gameStartTime {
		get; set;
	}

	public void OnGameStart() {
		EzAnalytics.LogEvent("Game", "Start", playerName);
		// Both CheckRevive and CheckAds measure from this time; CheckAds moves it forward each
		// time it shows an ad.
		gameStartTime = Time.realtimeSinceStartup;
	}

	public void ResetReviveCount() {
		reviveCount = 0;
	}

	public void OnGameOver() {
		// Counted before the chain runs, so CheckAds sees the current game over.
		gameOverTimes++;
		DoCheckRevive();
	}

	public void DoCheckRevive() {
		if (!CheckRevive()) {
			DoCheckRate();
		}
	}

	public void DoCheckRate() {
		if (!CheckRate()) {
			DoCheckAds();
		}
	}

	public void DoCheckAds() {
		CheckAds();
		// The game over happens whether or not an interstitial was shown.
		GameController.GetInstance().DoGameOver();
	}

	/**
	 * Check if can revive
	 */
	public bool CheckRevive() {
		// reviveCount is advanced only when the first two conditions hold and a limit is set,
		// before the video check; with reviveMaxCount 2 the checks see 0 and 1 and pass, then 2
		// and stop, and a value of 0 means unlimited.
		if (canRevive && Time.realtimeSinceStartup - gameStartTime > EzRemoteConfig.reviveMinTime && (EzRemoteConfig.reviveMaxCount == 0 || reviveCount++ < EzRemoteConfig.reviveMaxCount) && EzAds.IsRewardedVideoLoaded()) {
			OpenRevive();
			return true;
		}
		return false;
	}

	public void OpenRevive(Action next = null) {
		Panel.Open("RevivePanel", (action) => {
			// Only a Cancel action runs next; other actions on the panel do not.
			if (action == "Cancel" && next != null) {
				next();
			}
		});
	}

	/**
	 * if ads active, show interstitial
	 */
	public bool CheckAds() {
		if (!EzRemoteConfig.noAds && EzAds.IsInterstitialLoaded()) {
			// With adShowFirst 3 and adShowInterval 2 the game-over count shows ads at 3, 5, 7 and
			// so on; a game lasting longer than adShowTimeInterval also shows one.
			if (Time.realtimeSinceStartup - gameStartTime > EzRemoteConfig.adShowTimeInterval || (gameOverTimes >= EzRemoteConfig.adShowFirst && (gameOverTimes - EzRemoteConfig.adShowFirst) % EzRemoteConfig.adShowInterval == 0)) {
				// Restarting the timer makes the time rule count from the last ad shown.
				gameStartTime = Time.realtimeSinceStartup;
				EzAds.ShowInterstitial();
				return true;
			}
		}
		// When no interstitial is ready, one is requested for a later game over.
		if (!EzRemoteConfig.noAds && !EzAds.IsInterstitialLoaded()) {
			EzAds.RequestInterstitial();
		}
		return false;
	}

	/**
	 * Update score
	 */
	public void UpdateScore(int rank, int score, int kills) {
		EzAnalytics.LogEvent("Rank", "GameOver", rank.ToString());
		EzAnalytics.LogEvent(SCORE, "GameOver", score.ToString());
		EzAnalytics.LogEvent(KILLS, "GameOver", kills.ToString());
		// The current score and kills are kept in memory only; just the bests are written to
		// PlayerPrefs, and only when beaten.
		this.score = score;
		this.kills = kills;
		if (bestScore < score) {
			bestScore = score;
			PlayerPrefs.SetInt(BEST_SCORE, bestScore);
		}
		if (bestKills < kills) {
			bestKills = kills;
			PlayerPrefs.SetInt(BEST_KILL, bestKills);
		}
	}

	/**
	 * Show toast message
	 */
	public void ShowToast(string message) {
		Toast.Show(message);
	}

	public int backHomeTimes { get; set; }

	public void OnBackHome() {
		if (!EzRemoteConfig.noAds) {
			EzAds.RequestRewardedVideo();
		}
		if (EzRemoteConfig.online) {
			// The post-increment makes the first return home show a promo; with promoInterval 3,
			// returns 0, 3, 6 and so on qualify.
			if (backHomeTimes++ % EzRemoteConfig.promoInterval == 0) {
				// The loop resumes at the current index and stops on the first promo under
				// promoMaxCount, so one promo keeps being shown until it reaches the cap and only
				// then does the cursor move on.
				for (; promoIndex < promoCounts.Length; promoIndex++) {
					// The app's own bundle id is skipped so it never promotes itself.
					if (promoId == EzIds.bundleID) continue; // skip self
					if (promoCount < EzRemoteConfig.promoMaxCount) {
						promoCount++;
						OpenPromo();
						break;
					}
				}
			}
		}
	}

	/*************** PlayerData here **************/

	private const string PLAY_TIMES = "PLAY_TIMES";
	private const string PLAYER_NAME = "PlayerName";
	private const string PLAYER_SKIN = "PlayerSkin";
	private const string PLAYER_SKILL = "PlayerSkill";
	private const string PLAYER_COINS = "PlayerCoins";
	private const string PLAYER_RATED = "PlayerRated";
	private const string PLAYER_RATED_VERSION = "PlayerRatedVersion";
	private const string BEST_SCORE = "BestScore";
	private const string BEST_KILL = "BestKill";
	private const string SCORE = "Score";
	private const string KILLS = "Kills";

	public String playerName { get; set; }
	public int score { get; set; }
	public int kills { get; set; }
	public int coin { get; set; }
	public int bestScore { get; set; }
	public int bestKills { get; set; }
	public int playTimes {
		get {
			return PlayerPrefs.GetInt(PLAY_TIMES, 0);
		}
		set {
			PlayerPrefs.SetInt(PLAY_TIMES, value);
		}
	}
	public int playerSkillId;
	
	/**
	 * Load player data here
	 */
	private void LoadPlayerData() {
		// Goes through the property setter, so each launch writes the incremented play count
		// straight to PlayerPrefs.
		playTimes++;
		bestScore = PlayerPrefs.GetInt(BEST_SCORE);
		bestKills = PlayerPrefs.GetInt(BEST_KILL);
		// Falls back to the current field value, empty until FixupPlayerName sets one.
		playerName = PlayerPrefs.GetString(PLAYER_NAME, playerName);
		// A positive testCoins from the inspector replaces the saved coin balance; the default of
		// -1 keeps the saved one.
		coin = testCoins > 0 ? testCoins : PlayerPrefs.GetInt(PLAYER_COINS, 0);
		score = PlayerPrefs.GetInt(SCORE, 0);
		kills = PlayerPrefs.GetInt(KILLS, 0);
		playerSkillId = PlayerPrefs.GetInt(PLAYER_SKILL, playerSkillId);
		// Skins already unlocked are listed, and skins that cost 0 are unlocked now, which also
		// lists them.
		unlockedSkins = new List<string>();
		foreach (Skin skin in skins.Values) {
			if (IsSkinUnlocked(skin.name)) {
				unlockedSkins.Add(skin.name);
			} else if (skin.cost == 0) {
				UnlockSkin(skin.name);
			}
		}
		// Still random here means no skin was set in the inspector, so the saved skin is used, or
		// a random unlocked one when none was saved.
		if (RANDOM_SKIN == playerSkinName) {
			var randomSkin = PlayerPrefs.GetString(PLAYER_SKIN);
			playerSkinName = string.IsNullOrEmpty(randomSkin) ? randomPlayerSkinName : randomSkin;
		}
	}

	public void GainScore(int gained) {
		UpdateScore(score + gained);
	}

	/**
	 * Save current score, 
	 * 
	 * return true if current score > best score
	 * 
	 * else return false
	 */
	public bool UpdateScore(int score) {
		// Unlike the three-argument overload, this saves the current score as well, and returns
		// true only when the best is strictly beaten.
		PlayerPrefs.SetInt(SCORE, score);
		this.score = score;
		if (score > bestScore) {
			bestScore = score;
			PlayerPrefs.SetInt(BEST_SCORE, bestScore);
			return true;
		}
		return false;
	}

	public void FixupPlayerName() {
		if (string.IsNullOrEmpty(playerName)) {
			// Int Random.Range excludes its upper bound, so the suffix runs from 12345 to 98764.
			playerName = Localization.GetText("Guest") + UnityEngine.Random.Range(12345, 98765);
			UpdatePlayerName(playerName);
		}
	}

	public void UpdatePlayerName(string name) {
		playerName = name;
		PlayerPrefs.SetString(PLAYER_NAME, playerName);
	}

	public void GainCoins(int coins, string from = "") {
		coin += coins;
		PlayerPrefs.SetInt(PLAYER_COINS, coin);
		EzAnalytics.LogEvent("Coin", "Gain", from, coins);
	}

	public int UseCoins(int coins) {
		// An unaffordable cost changes nothing and returns -1; otherwise the remaining balance is
		// returned, which may be 0, so callers test for a result of 0 or more.
		if (coin < coins) {
			return -1;
		}
		coin -= coins;
		PlayerPrefs.SetInt(PLAYER_COINS, coin);
		return coin;
	}

	public void OpenNotEnoughCoin() {
		Panel.Open("NotEnoughCoin");
	}

	/*************** Game Constants here **************/
	public int testCoins = -1;
	public float worldRadius = 43f;
	public float worldPadding = 1f;
	public int maxFoodCount = 400;
	public float minFoodScale = 0.5f;
	public float maxFoodScale = 1.5f;
	public float foodWeightScale = 0.3f;
	public int maxSnakes = 9;
	public float moveSpeed = 6f;
	public float suckSpeed = 6f;
	public float rushScale = 2.0f;
	public float maxTurnAngle = 10f;
	public float minTurnAngle = 5f;
	public float initScale = 1.0f;
	public float maxScale = 2.0f;
	public float growSpeed = 0.01f;
	public float slowSpeed = 0.03f;
	public float shrinkSpeed = 0.1f;
	public float sneakZ = 10f;
	public float chargeScale = 1.1f;
	public float bodyWeight = 5;
	public float scanInterval = 0.03f;
	public float probeDistance = 1;
	public float probeDistanceScale = 0.5f;
	public float probeScale = 2.0f;
	public float radarScale = 6.0f;
	public float safeDistance = 0.3f;
	public float evadeTriesLimit = 3;
	public float evadeTimeLimit = 2;
	public float defendTimeLimit = 3;
	public float defendFireInterval = 0.3f;
	public float corpseScale = 2.5f;
	public float scoreScale = 5f;
	public float bornDistance = 5f;
	public float skinItemWidth = 190f;
	public float skinItemOffsetY = -7f;
	public float skinItemScaleDistance = 20f;
	public float skinItemScaleMin = 0.8f;
	public float skinItemScaleMax = 1f;
	public GameObject[] foodPrefabs;
	public GameObject namePrefab;
	public GameObject snakePrefab;
	public GameObject skinItemPrefab;

	public Vector3 RandomPosition {
		get {
			// The point is placed on a disc shrunk by the padding; with the defaults r is 42, and
			// x of 40 limits y to about plus or minus 12.8.
			float r = worldRadius - worldPadding;
			float x = UnityEngine.Random.Range(-r, r);
			// x is uniform and y is uniform on the chord at that x, so points fall inside the disc
			// but are denser near its left and right edges than in the middle.
			float y = Mathf.Sqrt(r * r - x * x);
			return new Vector3(x, UnityEngine.Random.Range(-y, y));
		}
	}
	
	public GameObject RandomFoodPrefab {
		get {
			// Int Random.Range excludes its upper bound, so every prefab can be picked and the
			// index stays in range.
			return foodPrefabs[UnityEngine.Random.Range(0, foodPrefabs.Length)];
		}
	}
	
	public float RandomFoodScale {
		get {
			return UnityEngine.Random.Range(minFoodScale, maxFoodScale);
		}
	}

	// skins
	public const string RANDOM_SKIN = "random";
	
	public Dictionary<string, Skin> skins;
	public ArrayList sortSkins;
	public string playerSkinName = RANDOM_SKIN;
	public Skin playerSkin {
		get {
			// Throws when playerSkinName is not a key in skins.
			return skins[playerSkinName];
		}
	}
	public List<string> unlockedSkins { get; set; }
	public string randomPlayerSkinName {
		get {
			return unlockedSkins[UnityEngine.Random.Range(0, unlockedSkins.Count)];
		}
	}

	public bool IsSkinSelected(string name) {
		return playerSkinName == name;
	}

	public void SelectSkin(string name) {
		playerSkinName = name;
		PlayerPrefs.SetString(PLAYER_SKIN, playerSkinName);
	}

	public bool IsSkinUnlocked(string name) {
		// A skin counts as unlocked when the PlayerPrefs int stored under its name is above 0.
		return PlayerPrefs.GetInt(name, 0) > 0;
	}

	public void UnlockSkin(string name) {
		// The stored count goes up by one on each call and the name is appended to the list each
		// time.
		PlayerPrefs.SetInt(name, PlayerPrefs.GetInt(name, 0) + 1);
		unlockedSkins.Add(name);
	}

	public void RelockSkin(string name) {
		PlayerPrefs.SetInt(name, 0);
		// List.Remove takes out only the first matching entry.
		unlockedSkins.Remove(name);
	}

	public bool BuySkin(string name) {
		return BuySkin(skins[name]);
	}

	public bool BuySkin(Skin skin) {
		// UseCoins returns 0 or more only when it has already deducted the cost, so the skin is
		// unlocked and selected only after payment.
		if (UseCoins(skin.cost) >= 0) {
			EzAnalytics.LogEvent("Coin", "Cost", "BuySkin", skin.cost);
			UnlockSkin(skin.name);
			SelectSkin(skin.name);
			return true;
		}
		return false;
	}

	public bool CanAffordToSkin() {
		foreach (Skin skin in skins.Values) {
			// True as soon as any locked skin costs no more than the current balance.
			if (!IsSkinUnlocked(skin.name) && coin >= skin.cost) {
				return true;
			}
		}
		return false;
	}

	// skills
	[Serializable]
	public class SkillConfig {
		public string name;
		public int cost;
		public Sprite icon;
	}
	
	public SkillConfig[] skillConfigs;
	public float skillConsumeInterval = 0.5f;

	public SkillConfig playerSkill {
		get {
			// playerSkillId comes from PlayerPrefs with the inspector value as the default, and it
			// must index skillConfigs.
			return skillConfigs[playerSkillId];
		}
	}
	
	public int baseSneakCount = 1;
	public int maxSneakCount {
		get {
			int n = baseSneakCount;
			// Unlocking skill 2 raises the sneak limit by one, so a base of 1 becomes 2.
			if (IsSkillUnlocked(2)) {
				n++;
			}
			return n;
		}
	}

	public int baseCannonCount;
	public int maxCannonCount {
		get {
			int n = baseCannonCount;
			if (IsSkillUnlocked(1)) {
				n++;
			}
			return n;
		}
	}

	public int baseSmartCount = 2;
	public int maxSmartCount {
		get {
			int n = baseSmartCount;
			// Skills 1 and 2 each add one, so the base of 2 rises to as many as 4.
			if (IsSkillUnlocked(1)) {
				n++;
			}
			if (IsSkillUnlocked(2)) {
				n++;
			}
			return n;
		}
	}
	
	public bool IsSkillUnlocked(int index) {
		// Skill unlocks use the same PlayerPrefs int pattern as skins, keyed by the skill name.
		return PlayerPrefs.GetInt(skillConfigs[index].name, 0) > 0;
	}
}
