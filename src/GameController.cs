/*
 * Runs a match. Each frame it spawns AI snakes up to a cap, respawns dead AI snakes, tops up food,
 * re-sorts the leaderboard when it is marked dirty, and adds play time while the game is not over.
 * Awake resolves the scene parents and physics layers before Start spawns the player. Those layer
 * masks drive the overlap queries that pick spawn points clear of snakes and borders. Player death
 * goes through WillGameOver, and Restart and Revive bring the player back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameController : MonoBehaviour {

	// Use this for initialization
    void Start()
    {
        // Names and skins are drawn without replacement from these index lists, so each AI snake
        // gets a distinct name and skin.
        InitIndices(nameIndices, GameManager.instance.snakeNames.Length);

        InitIndices(skinIndices, GameManager.instance.sortSkins.Count);

        player = Snake.Create(snakeParent, GameManager.instance.playerName, GameManager.instance.playerSkin, GameManager.instance.playerSkill.name, GameManager.instance.RandomPosition, true, true);
        snakes.Add(player);
        SkillButton.GetInstance().UpdateIcon(GameManager.instance.playerSkillId);
        GameManager.instance.OnGameStart();
    }
	
	// Update is called once per frame
    void Update()
    {
        GenerateSnake();
        RebornSnakes();

        GenerateFood();

        UpdateRecords();

        if(!gameOvered)
            elapseTime += Time.deltaTime;
	}

    private static GameController instance = null;
    /// <summary>
    /// Finds the first instance in the scene and caches it. It returns null if there is none.
    /// </summary>
    public static GameController GetInstance()
    {
        if (instance == null)
        {
            instance = FindObjectOfType<GameController>();
        }
        return instance;
    }

    public int foodCount { get; set; }

    private Transform foodParent;
    private Transform snakeParent;
    public Transform bodyParent { get; set; }

    public int sneakCount { get; set; }

    public int smartCount { get; set;  }

    public int cannonCount { get; set; }

    public Snake player { get; set; }

    public int sneakLayer { get; set; }
    public int borderLayer { get; set; }
    public int foodLayer { get; set; }

    public int foodLayerMask { get; set; }
    public int snakeLayerMask { get; set; }

    public int blockLayerMask { get; set; }

    private ArrayList snakes = new ArrayList();

    private ArrayList skinIndices = new ArrayList();
    private ArrayList nameIndices = new ArrayList();

    private bool gameOvered = false;
    private bool restart = false;
    private float elapseTime = 0;

    public Transform leaderboard;
    private GameObject recordObject;

    private bool dirtyRecord = true;
    private System.Collections.IComparer scoreComparer = new ScoreComparer();
    /// <summary>
    /// Orders snakes by score, highest first, and breaks ties by kills, highest first.
    /// </summary>
    public class ScoreComparer : System.Collections.IComparer
    {
        System.Collections.Comparer _comparer =
          new System.Collections.Comparer(System.Globalization.CultureInfo.CurrentCulture);
        public int Compare(object x, object y)
        {
            if (((Snake)x).score == ((Snake)y).score)
                return -_comparer.Compare(((Snake)x).kills, ((Snake)y).kills);
            return -_comparer.Compare(((Snake)x).score, ((Snake)y).score);
        }
    }

    void Awake ()
    {
        foodParent = GameObject.Find("Foods").transform;
        snakeParent = GameObject.Find("Snakes").transform;
        bodyParent = GameObject.Find("Bodies").transform;

        sneakLayer = LayerMask.NameToLayer("Sneak");
        borderLayer = LayerMask.NameToLayer("Border");
        foodLayer = LayerMask.NameToLayer("Food");
        foodLayerMask = LayerMask.GetMask("Food");

        snakeLayerMask = 0;
        int oriLayer = LayerMask.NameToLayer("Snake0");
        // Snake layers are numbered downward from Snake0. With maxSnakes 3 and Snake0 at layer 12,
        // bits 12, 11 and 10 are set.
        for (int i = oriLayer; i > oriLayer - GameManager.instance.maxSnakes; i--)
        {
            snakeLayerMask |= 1 << i;
        }

        // The blocking set for spawn and collision checks is every snake layer plus the border.
        blockLayerMask = snakeLayerMask | (1 << borderLayer);

		recordObject = leaderboard.FindChild ("Record").gameObject;
    }

    static void InitIndices(ArrayList indices, int count, int start = 0)
    {
        for(int i = start; i < start + count; i++)
        {
            indices.Add(i);
        }
    }

    /// <summary>
    /// The chosen entry is removed, so repeated picks never repeat. The integer Random.Range
    /// excludes the upper bound. The list must hold at least one entry, because an empty list
    /// throws on the index lookup.
    /// </summary>
    static int PickIndex(ArrayList indices)
    {
        int index = Random.Range(0, indices.Count);

        int pickIndex = (int)indices[index];

        indices.RemoveAt(index);

        return pickIndex;
    }
    public void SetDirtyRecord()
    {
        dirtyRecord = true;
    }
    public Record CreateRecord(string name, bool isPlayer)
    {
        GameObject go = Instantiate<GameObject>(recordObject);
        go.transform.SetParent(leaderboard, false);
        go.SetActive(true);

        go.name = name;

        Record record = go.GetComponent<Record>();
        record.Init(name, snakes.Count, isPlayer);
        return record;
    }

    void UpdateRecords()
    {
        if (dirtyRecord)
        {
            // The sort reorders the list in place, so each index plus one is that snake's rank.
            snakes.Sort(scoreComparer);
            for (int i = 0; i < snakes.Count; i++)
                ((Snake)snakes[i]).UpdateRecord(i+1);

            dirtyRecord = false;
        }
    }

    void GenerateFood()
    {
        // At most one food item is added per frame, so a shortage is refilled gradually.
        if (foodCount >= GameManager.instance.maxFoodCount)
            return;

        ++foodCount;

        Food.Create(foodParent, GameManager.instance.RandomPosition, GameManager.instance.RandomFoodScale);
    }

    public void GenerateSnake()
    {
        Vector3 pos;

        // FindBornPoint tries a single random spot. If that spot is blocked, spawning waits for a
        // later frame.
        if (!GameManager.instance.playerOnly && snakes.Count < GameManager.instance.maxSnakes && FindBornPoint(out pos))
        {
            string name = GameManager.instance.snakeNames[PickIndex(nameIndices)];

            Skin skin = (Skin)GameManager.instance.sortSkins[PickIndex(skinIndices)];

            string skill = "SkillRush";

            // The counters use post-increment. The first maxCannonCount AI snakes get cannon, the
            // next maxSneakCount get sneak, and the rest get rush. sneakCount advances only when
            // the cannon test fails.
            if(cannonCount++ < GameManager.instance.maxCannonCount)
                skill = "SkillCannon";
            else if (sneakCount++ < GameManager.instance.maxSneakCount)
                skill = "SkillSneak";

            // In the same way, only the first maxSmartCount AI snakes are created smart.
            Snake snake = Snake.Create(snakeParent, name, skin, skill, pos, smartCount++ < GameManager.instance.maxSmartCount, false);
            snakes.Add(snake);

            dirtyRecord = true;
        }
    }

    void RebornSnakes()
    {
        foreach (Snake snake in snakes)
        {
            if (!snake.alive)
            {
				// The dead player is not respawned here. WillGameOver is called every frame for as
				// long as the player stays dead.
				if (snake == player)
				{
					WillGameOver ();
				}
				else
				{
                    Vector3 pos;
                    if (FindBornPoint(out pos))
                    {
                        snake.Reborn(pos);
                    }
				}
            }
        }
    }

    /// <summary>
    /// The first call ends the game. Later calls, while the player is still dead, respawn the
    /// player once Restart has set the flag and a clear spawn point turns up, and they also reset
    /// the timer.
    /// </summary>
    public void WillGameOver()
    {
        if (!gameOvered)
        {
            gameOvered = true;
            GameManager.instance.OnGameOver();
        }
        else
        {
            if(restart)
            {
                Vector3 pos;
                if (FindBornPoint(out pos))
                {
                    player.Reborn(pos);
                    restart = false;
                    gameOvered = false;
                    elapseTime = 0;
                }
            }
        }
    }

    public void DoGameOver()
    {
        // Passes rank, score and kills to the manager before showing the game-over panel.
        GameManager.instance.UpdateScore(player.rank, player.score, player.kills);

        Panel.Open("GameOverPanel", null);
    }

    public void Restart()
    {
        restart = true;
        GameManager.instance.OnGameStart();
        GameManager.instance.ResetReviveCount();
    }

    public void Revive()
    {
        // Keeps trying random positions within this call until one is clear of snakes and borders.
        while (true)
        {
            Vector3 pos;
            if (FindBornPoint(out pos))
            {
                player.Revive(pos);
                GameManager.instance.OnGameStart();

                gameOvered = false;
                break;
            }
        }
    }

    public void GenerateCorpse(Snake owner, Vector3 position, float scale, Material material)
    {
        Food food = Food.Create(foodParent, position, scale);
        food.owner = owner;

        foodCount++;
    }

    public bool FindBornPoint(out Vector3 position)
    {
        position = GameManager.instance.RandomPosition;

        // A spot counts as free when no snake or border collider lies within bornDistance of it.
        return FindBlock(position, GameManager.instance.bornDistance).Length == 0;
    }

    public bool IsBorder(GameObject obj)
    {
        return obj.layer == borderLayer;
    }

    public Collider[] FindBlock(Vector3 position, float radius, int layerMask = 0)
    {
        // Layers set in layerMask are removed from the blocking set. The default of 0 removes
        // none.
        return Physics.OverlapSphere(position, radius, blockLayerMask & ~layerMask);
    }
    public int FindBlocks(Vector3 center, Vector3 halfExtents, Collider[] cds, Quaternion orientation, int layerMask = 0)
    {
        return CollisionCheck.OverlapBoxNonAlloc(center, halfExtents, cds, orientation, blockLayerMask & ~layerMask);
    }
    public int FindFoods(Vector3 position, float radius, Collider[] cds)
    {
        return Physics.OverlapSphereNonAlloc(position, radius, cds, foodLayerMask);
    }
}
