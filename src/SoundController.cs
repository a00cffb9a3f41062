/*
 * Sound toggle button: each click flips GameManager.instance.soundOn, and the button's image shows
 * white while sound is on and black while it is off.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundController : MonoBehaviour
{
    private Image image;
    private Button button;

    void Start()
    {
        image = GetComponent<Image>();
        button = GetComponent<Button>();

        // Runs once before any click so the image matches the stored setting.
        FixImageButton();

        button.onClick.AddListener(() =>
            {
                GameManager.instance.soundOn = !GameManager.instance.soundOn;
                FixImageButton();
            });
    }

    void FixImageButton()
    {
        if (GameManager.instance.soundOn)
        {
            image.color = Color.white;
        }
        else
        {
            image.color = Color.black;
        }
    }

    void Update()
    {

    }
}
