using UnityEngine;

public class ReviveTitle : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // The title is visible only when the language is "EN".
        gameObject.SetActive(Localization.GetLanguage() == "EN");
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
