/*
 * Toggles background music from a button and tints the button image white when music is on and
 * black when it is off. The tint is set at start and again after each toggle so it always matches
 * the flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class MusicController : MonoBehaviour {
    private Image image;
    private Button button;
	// Use this for initialization
	void Start () {
        image = GetComponent<Image>();
        button = GetComponent<Button>();

        FixImageButton();

        button.onClick.AddListener(delegate() {
            BgmController.instance.musicOn = !BgmController.instance.musicOn;

            FixImageButton();
        });
	}

    void FixImageButton()
    {
        if (BgmController.instance.musicOn)
            image.color = Color.white;
        else
            image.color = Color.black;
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
