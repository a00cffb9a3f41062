/*
 * Revive button backed by a rewarded video: a click logs an analytics event, raises setStopEvent
 * and shows the ad. One callback revives through the GameController, the other shows a localized
 * toast and runs DoCheckRate.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class VideoRelive : MonoBehaviour
{
    public UnityEvent closeEvent;
    public UnityEvent setStopEvent;
    private Button button;

    void Start()
    {
        button = GetComponent<Button>();

        button.onClick.AddListener(() =>
        {
            EzAnalytics.LogEvent("Revive", "video");
            setStopEvent.Invoke();
            // closeEvent is raised in both callbacks, so listeners are notified whichever way the
            // ad ends.
            EzAds.ShowRewardedVideo((i) => 
                {
                    GameController.GetInstance().Revive();
                    closeEvent.Invoke(); 
                }, 
                () => 
                {
                    GameManager.instance.ShowToast(Localization.GetText("VideoNoTLoad") + ", " + Localization.GetText("ReviveFailed"));
                    GameManager.instance.DoCheckRate();
                    closeEvent.Invoke(); 
                });
        });
    }

    void Update()
    {

    }
}
