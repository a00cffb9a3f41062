/*
 * One card in the skin shop carousel. Create instantiates the prefab, parents it, and sets index
 * and then skin. Setting skin shows the cost or the already-owned label and spawns the skin's shop
 * model under the content holder. LateUpdate places the card once on a line tilted 12 degrees.
 * Update then keeps the card on that line, scales it up as it nears x 0, and spins the model.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkinItem : MonoBehaviour {
    private Skin _skin;
    private bool _selected;
    private bool setPosition;
    private Transform content;
    private GameObject selectedBorder;
    private Text costText;

    public static SkinItem Create(Transform parent, Skin skin, int index) {
        var skinItemObj = Instantiate(GameManager.instance.skinItemPrefab);
        skinItemObj.transform.SetParent(parent, false);
        var skinItem = skinItemObj.GetComponent<SkinItem>();
        skinItem.index = index;
        skinItem.skin = skin;
        return skinItem;
    }

    public int index {
        get;
        set;
    }

    public Skin skin {
        get {
            return _skin;
        }
        set {
            _skin = value;
            var cost = skin.cost.ToString();
            if (GameManager.instance.IsSkinUnlocked(skin.name)) {
                cost = Localization.GetText("AlreadyHave");
                owned = true;
            }
            costText.text = cost;

            var shop = Instantiate(_skin.shopPrefab);
            shop.transform.SetParent(content, false);
        }
    }

    public bool selected {
        get {
            return _selected;
        }
        set {
            _selected = value;
            selectedBorder.SetActive(_selected);
        }
    }

    public bool owned {
        get;
        set;
    }

    /// <summary>
    /// For an active prefab, Awake runs inside Instantiate, so these children are cached before the
    /// skin setter writes costText and parents to content.
    /// </summary>
    private void Awake() {
        content = transform.Find("Skin/Content");
        selectedBorder = transform.Find("SelectedBorder").gameObject;
        costText = transform.Find("Cost/Text").GetComponent<Text>();
    }

    private void Start() {

    }

    private void Update() {
        if (!setPosition) return;

        transform.position = new Vector3(transform.position.x, transform.position.x * Mathf.Tan(Mathf.Deg2Rad * 12) + GameManager.instance.skinItemOffsetY, transform.position.z);

        // Scale grows linearly from skinItemScaleMin, at skinItemScaleDistance or more away from x
        // 0, up to skinItemScaleMax at x 0. At half that distance, the scale is midway between the
        // two.
        var distance = GameManager.instance.skinItemScaleDistance - Mathf.Abs(transform.position.x);
        if (distance < 0) {
            distance = 0;
        }
        transform.localScale = Vector3.one * GameManager.instance.skinItemScaleMin + Vector3.one * (GameManager.instance.skinItemScaleMax - GameManager.instance.skinItemScaleMin) * distance / GameManager.instance.skinItemScaleDistance;

        content.Rotate(new Vector3(Time.deltaTime * 100, 0, 0));
    }

    void LateUpdate() {
        if (!setPosition) {
            setPosition = true;
            var x = index * GameManager.instance.skinItemWidth * transform.lossyScale.x;
            transform.position = transform.position.NewXY(x, x * Mathf.Tan(Mathf.Deg2Rad * 12) + GameManager.instance.skinItemOffsetY);
        }
    }
}
