/*
 * Shows a countdown in whole seconds over a fill tween. When the tween completes, it invokes
 * closeEvent unless SetStop was called first. After SetStop, the next tween update stops the
 * tween.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ReliveTime : MonoBehaviour {
    public UnityEvent closeEvent;
    private Text timeText;
    private TweenFillAmount tween;
    private float currentTime;
    private bool stoped;

    private void Start() {
        timeText = transform.Find("Text").GetComponent<Text>();
        tween = transform.Find("Circle").GetComponent<TweenFillAmount>();
        currentTime = tween.time;
        timeText.text = currentTime + string.Empty;
        tween.onValueUpdate.AddListener((time) => {
            if (stoped) {
                tween.Stop();
            } else if (tween.time * time <= currentTime - 1) {
                currentTime--;
                timeText.text = currentTime + string.Empty;
            }
        });
    }

    private void Update() {

    }

    public void OnTweenComplete() {
        if (!stoped) {
            closeEvent.Invoke();
        }
    }

    public void SetStop() {
        stoped = true;
    }
}
