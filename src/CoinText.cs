/*
 * Shows the coin count in a Text and eases the shown number toward the current total each frame.
 * UpdateValue snaps it to the total at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinText : MonoBehaviour {

    private Text text;
    private int value;
    private float fValue;

    void Awake()
    {
        text = GetComponent<Text>();
    }

	// Use this for initialization
	void Start () {
        UpdateValue();
	}
	
	// Update is called once per frame
	void Update () {
        // Each frame the shown value closes a fraction of the gap equal to 4 times deltaTime, so
        // it glides toward the total instead of stepping to it.
        fValue = Mathf.Lerp(fValue, GameManager.instance.coin, Time.deltaTime * 4);

        value = Mathf.RoundToInt(fValue);

        text.text = value.ToString();
	}

    public void UpdateValue()
    {
        value = GameManager.instance.coin;

        fValue = value;

        text.text = value.ToString();
    }
}
