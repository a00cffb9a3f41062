/*
 * Draws one leaderboard row. Awake caches the row's text children and its starting height. Init
 * sets the name and picks the player or other color. UpdateRecord moves the row to its rank and
 * refreshes the rank and score text.
 */
using UnityEngine;
using UnityEngine.UI;

public class Record : MonoBehaviour {
    public Color[] color;
    private RectTransform rectTransform;
    private Text nameText;
    private Text rankText;
    private Text scoreText;
    /// <summary>
    /// This is the row's starting local y, used as the step between ranks. Rank 1 sits at y 0 and
    /// rank 3 at twice this value.
    /// </summary>
    private float offsetY;

    private void Awake() {
        rectTransform = GetComponent<RectTransform>();
        offsetY = rectTransform.localPosition.y;
        nameText = transform.FindChild("Name").GetComponent<Text>();
        rankText = transform.FindChild("Rank").GetComponent<Text>();
        scoreText = transform.FindChild("Score").GetComponent<Text>();
    }

    public void Init(string name, int rank, bool isPlayer) {
        rectTransform.localPosition = new Vector3(rectTransform.localPosition.x, offsetY * (rank - 1), rectTransform.localPosition.z);
        // The player's row uses color[0] and every other row uses color[1], so the array needs at
        // least two entries.
        var color = isPlayer ? this.color[0] : this.color[1];
        nameText.color = color;
        rankText.color = color;
        scoreText.color = color;
        nameText.text = name;
    }

    public void UpdateRecord(int rank, int kills, int score) {
        rectTransform.localPosition = new Vector3(rectTransform.localPosition.x, offsetY * (rank - 1), rectTransform.localPosition.z);
        rankText.text = rank.ToString();
        scoreText.text = score.ToString();
    }
}
