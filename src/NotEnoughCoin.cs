/*
 * Panel that offers coins through a rewarded video. Get plays the video, grants the amount when
 * the reward arrives, and shows a toast when the video cannot play.
 */
using UnityEngine;
using UnityEngine.UI;

public class NotEnoughCoin : Panel {
    Button button;
    Text title;

    // Use this for initialization
    void Start()
    {
        button = transform.Find("InnerPanel/Get").GetComponent<Button>();
        button.onClick.AddListener(() =>
        {
            if (!EzAds.ShowRewardedVideo((int amount) =>
            {
                GameManager.instance.GainCoins(amount, "RewardedVideo");
            }, () =>
            {
                GameManager.instance.ShowToast(Localization.GetText("VideoNoTLoad"));
            }))
            {
                GameManager.instance.ShowToast(Localization.GetText("VideoNoTLoad"));
            }
            // The panel closes as soon as the video is requested, whether or not the video
            // started.
            Close();
        });
    }
}
