/*
 * Binds a nickname field to the manager. On start it shows the fixed-up stored name, and it saves
 * the text when editing ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class InputNickname : MonoBehaviour {


	void Start () {
        inputText = GetComponent<InputField>();
        // onEndEdit fires when editing finishes, so the name is saved once per edit rather than on
        // every keystroke.
        inputText.onEndEdit.AddListener(delegate(string text)
        {
            UpdateText(text);
        });

        GameManager.instance.FixupPlayerName();
        inputText.text = GameManager.instance.playerName;
	}

    private InputField inputText;

    void UpdateText(string text)
    {
        GameManager.instance.UpdatePlayerName(text);
    }
}
