/*
 * Pooled food items. Create reuses a recycled instance or instantiates a random prefab, then sets
 * its position and uniform scale. Once an eater is set, Update pulls the food toward the eater's
 * head and shrinks it until it is eaten. Recycle clears the eater and owner, pushes the item onto
 * the shared stack, hides it and lowers the controller's food count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Food : MonoBehaviour {
    public static Stack<Food> pool = null;

    public static Food Create(Transform parent, Vector3 position, float scale)
    {
        // A reused item is reactivated and its layer is reset to the food layer. A new one is
        // parented instead, so a reused item keeps the parent it already had.
        Food food = GetItem();

        if(food == null)
        {
            GameObject fo = GameObject.Instantiate<GameObject>(GameManager.instance.RandomFoodPrefab);
            fo.transform.SetParent(parent);

            food = fo.GetComponent<Food>();
        }
        else
        {
            food.gameObject.layer = GameController.GetInstance().foodLayer;
            food.gameObject.SetActive(true);
        }

        food.position = position;
        food.scale = scale;
        return food;
    }

    public static Food GetItem()
    {
        if (pool == null  || pool.Count == 0)
            return null;

        return pool.Pop();
    }
    private float _scale = 0;
    /// <summary>
    /// Setting scale also sets the local scale on all three axes. The stored value stays at full
    /// size while Update shrinks only the transform, which gives the threshold below a fixed
    /// reference.
    /// </summary>
    public float scale
    {
        get { return _scale; }
        set {
            _scale = value;
            transform.localScale = new Vector3(value, value, value);
        }
    }

    public Snake eater { get; set; }
    public Snake owner { get; set; }

    public Vector3 position
    {
        get { return transform.position; }
        set { transform.position = value; }
    }

    private MeshRenderer meshRenderer;

    void Awake()
    {
        meshRenderer = GetComponent<MeshRenderer>();
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
    void Update()
    {
        if (eater != null)
        {
            // If the eater died during the pull, the food goes straight back to the pool.
            if (eater.alive)
            {
                float step = GameManager.instance.suckSpeed * Time.deltaTime;
                transform.position = Vector3.Lerp(transform.position, eater.head.transform.position, step);
                transform.localScale = Vector3.Lerp(transform.localScale, Vector3.zero, step);

                // With scale 1, Eat fires once the transform has shrunk below 0.25.
                if (transform.localScale.x < scale/4)
                {
                    eater.Eat(this);
                }
            }
            else
                Recycle();
        }
    }

	void FixedUpdate () {
	}

    public void Recycle()
    {
        if (pool == null)
            pool = new Stack<Food>();

        eater = null;
        owner = null;

        pool.Push(this);

        gameObject.SetActive(false);

        // GenerateFood and GenerateCorpse both increment this count, so recycling keeps the cap in
        // GenerateFood balanced.
        --GameController.GetInstance().foodCount;
    }
}
