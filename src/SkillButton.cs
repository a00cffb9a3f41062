/*
 * Finds the scene's SkillButton on the first request and caches it, then sets its image to the
 * icon configured for a given skill id.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillButton : MonoBehaviour {
    private static SkillButton _instance;

    public static SkillButton GetInstance() {
        if (_instance == null) {
            _instance = FindObjectOfType<SkillButton>();
        }
        return _instance;
    }

    private void Start() {

    }

    private void Update() {

    }

    public void UpdateIcon(int skillId) {
        transform.GetComponent<Image>().sprite = GameManager.instance.skillConfigs[skillId].icon;
    }
}
