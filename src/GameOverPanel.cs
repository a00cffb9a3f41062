/*
 * Fills the game-over panel with the manager's final score and kills. Replay restarts the match
 * through the controller and closes the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverPanel : Panel {

	Text scoreText;
	Text killsText;

	Button replayButton;

	// Use this for initialization
	void Start () {
		scoreText = transform.Find ("InnerPanel/Score").GetComponent<Text> ();
		killsText = transform.Find ("InnerPanel/Kills").GetComponent<Text> ();

		scoreText.text = "SCORE : " + GameManager.instance.score;
		killsText.text = "KILLS : " + GameManager.instance.kills;

		replayButton = transform.Find ("InnerPanel/Replay").GetComponent<Button> ();
		// Restart only sets a flag. The player actually returns on a later frame through
		// WillGameOver.
		replayButton.onClick.AddListener (() => {
			GameController.GetInstance().Restart();

			Close();
		});
	}
}
