/*
 * On the home screen, the FreeCoin button plays a rewarded video and grants the rewarded coins. A
 * failed or unloaded video shows a toast instead. Update shows the button once a video reports
 * loaded.
 */
using UnityEngine;
using UnityEngine.UI;


public class HomeController : MonoBehaviour {

    private Button freeCoin;
    // Use this for initialization
    void Start () {
        freeCoin = transform.Find("FreeCoin").GetComponent<Button>();
        freeCoin.onClick.AddListener(() =>
        {
            // A false return means the video was not shown, and it gets the same toast as the
            // failure callback.
            if (!EzAds.ShowRewardedVideo((int amount) =>
            {
                GameManager.instance.GainCoins(amount, "Home");
            }, () =>
            {
                GameManager.instance.ShowToast(Localization.GetText("VideoNoTLoad"));
            }))
            {
                GameManager.instance.ShowToast(Localization.GetText("VideoNoTLoad"));
            }
        });
    }
	
	// Update is called once per frame
	void Update () {
        // Once the button is visible, it is no longer re-checked.
        if (freeCoin.gameObject.activeSelf)
            return;

        freeCoin.gameObject.SetActive(EzAds.IsRewardedVideoLoaded());
    }
}
