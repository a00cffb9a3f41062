/*
 * A horizontal skin picker. Start builds one SkinItem per skin in sortSkins order, sizes and
 * shifts the content to fit, and stores each item's scrollbar value. After a drag ends and
 * scrolling slows, Update snaps to the nearest item and shows the button, whose label reads Start
 * for an owned skin and Buy otherwise. Pressing the button either buys and selects the skin, opens
 * the not-enough-coin panel, or selects the skin and loads the game scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkinScrollView : MonoBehaviour {
    private float[] values;
    private SkinItem[] skinItems;

    private Button selectedButton;
    private Text selectedButtonText;
    private Scrollbar scrollbar;
    private bool dragEnded;

    private int selectedIndex;
    private float lastScrollValue;

    private RectTransform rectTransform;

    private SkinItem skinSelectedItem;

    /// <summary>
    /// Reading this property also records the current value, so a second read in the same frame
    /// returns 0.
    /// </summary>
    private float scrollVelocity {
        get {
            var velocity = Mathf.Abs(scrollbar.value - lastScrollValue) / Time.deltaTime;
            lastScrollValue = scrollbar.value;
            return velocity;
        }
    }

    private void Start() {
        scrollbar = transform.Find("Scrollbar").GetComponent<Scrollbar>();
        selectedButton = transform.Find("UseButton").GetComponent<Button>();
        selectedButtonText = transform.Find("UseButton/Text").GetComponent<Text>();
        this.rectTransform = transform.Find("Viewport/Content").GetComponent<RectTransform>();

        selectedButton.onClick.AddListener(() => {
            var skin = skinItems[selectedIndex].skin;
            // The branch is chosen by the label text, so FixButtonText must already have run for
            // the current selection.
            if (selectedButtonText.text == Localization.GetText("Buy")) {
                if (GameManager.instance.BuySkin(skin)) {
                    if (skinSelectedItem != null) {
                        skinSelectedItem.selected = false;
                    }
                    skinSelectedItem = skinItems[selectedIndex];
                    skinSelectedItem.selected = true;
                    skinSelectedItem.owned = true;
                    FixButtonText();
                } else {
                    Panel.Open("NotEnoughCoin", null);
                }
            } else {
                GameManager.instance.SelectSkin(skin.name);
                GameManager.instance.LoadScene("Game");
            }
        });

        values = new float[GameManager.instance.skins.Count];
        skinItems = new SkinItem[GameManager.instance.skins.Count];
        // After removing one width here and adding one width per item, the content ends up (count
        // - 1) item widths wider than its starting size.
        rectTransform.sizeDelta -= new Vector2(GameManager.instance.skinItemWidth, 0);

        // Each item then shifts the content right by one width. With 4 items of width 100, it
        // moves from -250 to 150.
        rectTransform.localPosition = new Vector3(-GameManager.instance.skins.Count * GameManager.instance.skinItemWidth / 2 - GameManager.instance.skinItemWidth / 2, 0, 0);
        var index = 0;
        foreach (Skin skin in GameManager.instance.sortSkins) {
            var skinItem = SkinItem.Create(rectTransform, skin, index);
            rectTransform.sizeDelta = rectTransform.sizeDelta.NewX(rectTransform.sizeDelta.x + GameManager.instance.skinItemWidth);
            rectTransform.localPosition = rectTransform.localPosition + new Vector3(GameManager.instance.skinItemWidth, 0, 0);
            if (skin.name == GameManager.instance.playerSkinName) {
                skinItem.selected = true;
                skinSelectedItem = skinItem;
                selectedIndex = index;
            }
            // Items sit at even steps from 0 to 1; with 5 skins, index 2 gets 0.5.
            values[index] = index * 1f / (GameManager.instance.skins.Count - 1);
            skinItems[index] = skinItem;
            index++;
        }
        FixButtonText();
        // FixValue runs 0.05 s later rather than at once, moving the scrollbar to the stored value
        // of the initial selection.
        Invoke("FixValue", 0.05f);
    }

    private void FixValue() {
        scrollbar.value = values[selectedIndex];
    }

    private void FixButtonText() {
        if (skinItems[selectedIndex].owned) {
            selectedButtonText.text = Localization.GetText("Start");
        } else {
            selectedButtonText.text = Localization.GetText("Buy");
        }
    }

    private void Update() {
        // After a drag ends, snapping waits until the scroll speed drops below 0.02 per second.
        if (!dragEnded || scrollVelocity > 0.02) return;

        // The search starts from the current selection and switches only to a strictly closer
        // value, so a tie keeps the current item.
        float minDistance = Mathf.Abs(values[selectedIndex] - scrollbar.value);
        for (int index = 0; index < values.Length; index++) {
            if (minDistance > Mathf.Abs(values[index] - scrollbar.value)) {
                minDistance = Mathf.Abs(values[index] - scrollbar.value);
                selectedIndex = index;
            }
        }
        // Eases toward the target: each frame covers deltaTime * 10 of the remaining gap, about a
        // sixth at 60 frames per second.
        scrollbar.value = Mathf.Lerp(scrollbar.value, values[selectedIndex], Time.deltaTime * 10);
        selectedButton.gameObject.SetActive(true);
        FixButtonText();
    }

    public void OnBeginDrag() {
        dragEnded = false;
        selectedButton.gameObject.SetActive(false);
    }

    public void OnEndDrag() {
        dragEnded = true;
    }
}
