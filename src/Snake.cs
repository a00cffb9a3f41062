/*
 * Builds and runs one snake: a head followed by a chain of Body segments, each segment following
 * the transform of the one ahead through its target. Create spawns the prefab and stores settings,
 * and Start then builds the chain and attaches a player or AI controller. FixedUpdate claims
 * nearby food and calls the controller's Track on a timer. Eating feeds Grow, which inserts
 * segments at the skin's insertion points through IncreaseBody, while Shrink removes them in
 * reverse order through ReduceBody. Changing length rescales the snake and retunes tracking and
 * turning, and Die, Reborn and Revive switch the object off and on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Snake : MonoBehaviour
{
    private int _length;
    private float _scale;
    private Vector3 bornPosition;
    private float growWeight = 0;
    private float shrinkWeight = 0;
    private float scanTime = 0;
    private Skill skill;

    /// <summary>
    /// Reusable buffer for the food lookup, so at most ten colliders are handled per physics step.
    /// </summary>
    private Collider[] foodCDs = new Collider[10];

    /// <summary>
    /// Slot in increasePrvBodies where the next grown segment is inserted; it cycles round-robin
    /// through increaseBodyMax slots.
    /// </summary>
    private int increaseBodyIndex;
    private int increaseBodyMax;
    /// <summary>
    /// One insertion point per increase index of the skin; each slot holds the segment after which
    /// the next growth in that slot goes.
    /// </summary>
    private Body[] increasePrvBodies;
    /// <summary>
    /// Grown segments in the order they were added, so ReduceBody always removes the most recently
    /// grown one.
    /// </summary>
    private Stack<Body> increaseBodies;

    private float elapseTime;
    private Record record;
    private TextMesh nameText;

    public bool isPlayer { get; set; }

    public bool isSmart { get; set; }

    public Head head { get; set; }

    public Body lastBody { get; set; }

    public Skin skin { get; set; }

    public float scanInterval { get; set; }

    public float trackInterval { get; set; }

    public float moveSpeed { get; set; }

    public float maxTurnAngle { get; set; }

    public float radius { get; set; }

    public int rank { get; set; }

    public int kills { get; set; }

    public int score { get; set; }

    public int killsGain { get; set; }

    public int scoreGain { get; set; }

    public int combo { get; set; }

    /// <summary>
    /// A snake counts as alive while its GameObject is active; Die deactivates it, and Reborn and
    /// Revive reactivate it.
    /// </summary>
    public bool alive
    {
        get { return gameObject.activeSelf; }
    }

    public int length
    {
        get
        {
            return _length;
        }
        set
        {
            // Only a real change retunes the snake, so assigning the current length does nothing.
            if (_length != value)
            {
                _length = value;

                // Growth beyond the skin's starting length, capped at 100, drives all three
                // interpolations below; e.g. initLength 10 and length 60 give 50, halfway between
                // each pair of bounds. Lengths below initLength give a negative value, which the
                // clamps pull back to the starting values.
                float lengthDiff = Mathf.Min(_length - skin.initLength, 100);

                // 体型大小变化
                float diff = GameManager.instance.initScale + (GameManager.instance.maxScale - GameManager.instance.initScale) * lengthDiff / 100;
                scale = Mathf.Clamp(diff, GameManager.instance.initScale, GameManager.instance.maxScale);

                // 跟踪
                diff = skin.trackMinInterval + (skin.trackMaxInterval - skin.trackMinInterval) * lengthDiff / 100;
                trackInterval = Mathf.Clamp(diff, skin.trackMinInterval, skin.trackMaxInterval);
                // While rushing, the interval stays divided by rushScale, matching what StartRush
                // applied.
                if (IsRushing())
                {
                    trackInterval /= GameManager.instance.rushScale;
                }

                // 转弯角度变化
                maxTurnAngle = (GameManager.instance.maxTurnAngle - (GameManager.instance.maxTurnAngle - GameManager.instance.minTurnAngle) * lengthDiff / 100);
                maxTurnAngle = Mathf.Clamp(maxTurnAngle, GameManager.instance.minTurnAngle, GameManager.instance.maxTurnAngle);
            }
        }
    }

    public float scale
    {
        get { return _scale; }
        set
        {
            // UpdateScale walks the whole chain, so it runs only when the value actually changes.
            if (_scale != value)
            {
                _scale = value;
                UpdateScale();
            }
        }
    }

    public float bodyWeight
    {
        // The weight needed per segment grows with scale, so a longer snake needs more food for
        // each new segment.
        get { return GameManager.instance.bodyWeight * scale; }
    }

    public Vector3 position
    {
        get { return head.position; }
        set
        {
            head.position = value;
        }
    }

    public Vector3 velocity
    {
        get { return head.velocity; }
        set { head.velocity = value; }
    }

    public float angle
    {
        get { return head.angle; }
        set { head.angle = value; }
    }

    public float targetAngle
    {
        get { return head.targetAngle; }
        set { head.targetAngle = value; }
    }

    public float turnAngle
    {
        get { return head.turnAngle; }
    }

    public SnakeController controller { get; set; }

    /// <summary>
    /// Spawns a snake object without building its body; the chain, controller and record are
    /// created later in Start from the stored skin and birth position.
    /// </summary>
    public static Snake Create(Transform parent, string name, Skin skin, string skillName, Vector3 position, bool smart, bool isPlayer)
    {
        GameObject go = Instantiate(GameManager.instance.snakePrefab);
        go.name = name;
        // The layer counts down from "Snake0" by the number of snakes already under the parent,
        // read before SetParent; e.g. with two existing children the new snake gets the layer two
        // below Snake0. The head and every segment copy this layer.
        go.layer = LayerMask.NameToLayer("Snake0") - parent.childCount;
        go.transform.SetParent(parent);

        Snake snake = go.GetComponent<Snake>();
        snake.isPlayer = isPlayer;
        snake.isSmart = smart;
        snake.skin = skin;
        // The skill component is added by its type name at runtime.
        snake.skill = go.AddComponent(System.Type.GetType(skillName)) as Skill;
        snake.score = 0;
        snake.bornPosition = position;

        return snake;
    }

    void Start()
    {
        increaseBodyIndex = 0;
        // Sized before CreateSnake, because InitBody fills it while building the chain.
        increasePrvBodies = new Body[skin.increaseBodyIndexs.Length];
        CreateSnake();

        // These overwrite what the length setter computed during CreateSnake with the base values
        // for a fresh snake.
        moveSpeed = GameManager.instance.moveSpeed;
        maxTurnAngle = GameManager.instance.maxTurnAngle;
        scanInterval = GameManager.instance.scanInterval;
        trackInterval = skin.trackMinInterval;
        scale = GameManager.instance.initScale;

        // The head collider's radius, multiplied by scale, sets the food search range in
        // FixedUpdate.
        radius = head.GetComponent<SphereCollider>().radius;

        // The record exists only from here on; UpdateRecord skips the record until then.
        record = GameController.GetInstance().CreateRecord(name, isPlayer);

        GameObject nameGameObject = Instantiate(GameManager.instance.namePrefab);
        nameGameObject.transform.SetParent(transform);
        nameText = nameGameObject.GetComponent<TextMesh>();
        nameText.text = name;
    }

    void Update()
    {

    }

    void LateUpdate()
    {
        // LateUpdate runs after all Update calls, so the label tracks the head's final position
        // for the frame, offset by 1.2.
        nameText.transform.position = head.position.OffsetY(1.2f);
    }

    void FixedUpdate()
    {
        elapseTime += Time.fixedDeltaTime;

        GameController gameController = GameController.GetInstance();
        // Food is looked up within 1.5 times the scaled head radius; e.g. radius 0.5 at scale 2
        // searches 1.5 units.
        int count = gameController.FindFoods(head.transform.position, radius * scale * 1.5f, foodCDs);
        count = Mathf.Min(count, foodCDs.Length);

        for (int i = 0; i < count; i++)
        {
            Collider foodCD = foodCDs[i];
            Food food = foodCD.GetComponent<Food>();
            food.gameObject.layer = food.transform.parent.gameObject.layer;
            // Only the first snake to reach a food claims it; later snakes leave an existing eater
            // in place.
            if (food.eater == null)
            {
                food.eater = this;
            }
        }

        // Tracking runs once per scanInterval of fixed time; StartRush and StopRush set scanTime
        // to 0, so the next check fires as soon as elapseTime reaches the new interval.
        if (elapseTime - scanTime >= scanInterval)
        {
            scanTime = elapseTime;
            controller.Track();
        }
    }

    /// <summary>
    /// The head must exist and lastBody must point at it before InitBody, which appends segments
    /// after lastBody; length is set first because InitBody creates that many segments at the
    /// current scale.
    /// </summary>
    void CreateSnake()
    {
        head = Head.Create(this, skin.headPrefab);
        head.Reset(bornPosition);
        head.gameObject.layer = gameObject.layer;
        head.transform.SetParent(transform);

        lastBody = head;

        length = skin.initLength;
        InitBody();

        // A player snake gets a PlayerController and the camera follows its head; with debugAI on,
        // an AIController is also added and replaces it as the controller.
        if (isPlayer)
        {
            controller = gameObject.AddComponent<PlayerController>();
            Camera.main.GetComponent<CameraFollow>().target = head.transform;
        }

        if (!isPlayer || GameManager.instance.debugAI)
        {
            AIController ai = gameObject.AddComponent<AIController>();
            ai.defendable = isSmart;
            controller = ai;
        }



    }

    /// <summary>
    /// Appends length segments after lastBody, each targeting the one before, and records each
    /// segment at a skin increase index as an insertion point.
    /// </summary>
    void InitBody()
    {
        int indexOfIncreasePrvBodies = 0;
        for (int i = 1; i <= length; i++)
        {
            // Segment i uses the skin prefab for index i - 1.
            Body body = Body.Create(skin.GetBodyPrefab(i - 1));
            body.gameObject.layer = gameObject.layer;
            body.transform.SetParent(transform);
            body.target = lastBody.transform;
            body.transform.localScale = new Vector3(scale, scale, scale);
            lastBody.nextBody = body;
            lastBody = body;

            if (skin.IsIncreaseBodyIndex(i - 1))
            {
                increasePrvBodies[indexOfIncreasePrvBodies++] = body;
            }

            // increaseBodyMax is the number of insertion points actually found. IncreaseBody takes
            // a modulo by it; a skin with no increase indexes finds one, its last starting body.
            increaseBodyMax = Mathf.Min(increasePrvBodies.Length, indexOfIncreasePrvBodies);
        }

    }


    /// <summary>
    /// Inserts one segment after the current insertion point and starts it on that point's
    /// position. The new segment becomes the insertion point, so repeated growth in the same slot
    /// extends that stretch.
    /// </summary>
    void IncreaseBody()
    {
        Body prevBody = increasePrvBodies[increaseBodyIndex];

        // Loop skins pick the prefab for the predecessor's index; other skins clone the
        // predecessor's object.
        GameObject prefab = skin.isLoop ? skin.GetBodyPrefab(prevBody.index) : prevBody.gameObject;
        Body body = Body.Create(prefab);
        body.gameObject.layer = gameObject.layer;
        body.transform.SetParent(transform);
        body.target = prevBody.transform;
        body.position = prevBody.transform.position;
        body.transform.localScale = new Vector3(scale, scale, scale);

        Body nextBody = prevBody.nextBody;
        prevBody.nextBody = body;
        body.nextBody = nextBody;

        // The following segment is retargeted to the new one so the chain keeps following in
        // order.
        if (nextBody != null)
        {
            nextBody.target = body.transform;
        }
        increasePrvBodies[increaseBodyIndex] = body;
        // With increaseBodyMax 3, successive insertions use slots 0, 1, 2, 0 and so on.
        increaseBodyIndex = (increaseBodyIndex + 1) % increaseBodyMax;

        if (increaseBodies == null) { increaseBodies = new Stack<Body>(); }
        increaseBodies.Push(body);
    }

    /// <summary>
    /// Removes the most recently grown segment and closes the gap at once by shifting each later
    /// segment onto the position of the one ahead of it: removed at P0 with followers at P1 and P2,
    /// they move to P0 and P1. Shrink calls it only while length exceeds skin.initLength.
    /// </summary>
    void ReduceBody()
    {
        Body body = increaseBodies.Pop();
        Body prevBody = body.prevBody;
        Body nextBody = body.nextBody;

        prevBody.nextBody = nextBody;

        if (nextBody != null)
        {
            nextBody.target = prevBody.transform;
            Vector3 prevPosition = nextBody.transform.position;
            nextBody.transform.position = body.position;
            nextBody = nextBody.nextBody;

            while (nextBody != null)
            {
                Vector3 nextPosition = nextBody.transform.position;
                nextBody.transform.position = prevPosition;
                prevPosition = nextPosition;
                nextBody = nextBody.nextBody;
            }
        }
        body.Recycle();

        // Undoes one IncreaseBody step: the index steps back by one with wraparound and the
        // insertion point there goes back to the predecessor.
        increaseBodyIndex = (increaseBodyIndex - 1 + increaseBodyMax) % increaseBodyMax;
        increasePrvBodies[increaseBodyIndex] = prevBody;
    }

    void UpdateScale()
    {
        Vector3 s = new Vector3(scale, scale, scale);

        // The head's transform is scaled here only while head.scale is 0; segments always take the
        // new scale.
        if (head.scale == 0)
        {
            head.transform.localScale = s;
        }

        for (Body body = head.nextBody; body != null; body = body.nextBody)
        {
            body.transform.localScale = s;
        }
    }

    public bool IsTurning()
    {
        // A turn counts as turning when the pending angle exceeds the current length-dependent
        // limit.
        return Mathf.Abs(turnAngle) > maxTurnAngle;
    }

    public void Turn(float deltaAngle)
    {
        head.Turn(deltaAngle);
    }

    public void TurnTo(float turnToAngle)
    {
        head.TurnTo(turnToAngle);
    }

    public void Eat(Food food)
    {
        // Food with an owner grows the snake by its scale times corpseScale, but score always uses
        // the raw scale; e.g. scale 0.25 and scoreScale 10 give 2.5, rounded up to 3.
        Grow(food.owner != null ? food.scale * GameManager.instance.corpseScale : food.scale);
        score += Mathf.CeilToInt(food.scale * GameManager.instance.scoreScale);
        food.Recycle();
        GameController.GetInstance().SetDirtyRecord();
    }

    /// <summary>
    /// Weight accumulates across calls and each call adds at most one segment, keeping the
    /// remainder; e.g. bodyWeight 1, stored 0.8 and an added 0.5 give 1.3, one new segment and 0.3
    /// kept. The new length raises scale and so the next bodyWeight.
    /// </summary>
    public void Grow(float weight)
    {
        weight *= GameManager.instance.foodWeightScale;

        growWeight += weight;
        if (growWeight > bodyWeight)
        {
            growWeight -= bodyWeight;
            ++length;
            IncreaseBody();
        }
    }

    public void Kill(Snake other)
    {
        Debug.Log("【" + other.name + "】 killed by 【" + name + "】");
        other.Die();
        ++kills;

        if (isPlayer)
        {
            GameManager.instance.PlaySound("kill", 1f);
        }
    }

    /// <summary>
    /// Deactivation stops FixedUpdate and LateUpdate and makes alive false.
    /// </summary>
    public void Die()
    {
        combo = 0;
        skill.Cancel();
        gameObject.SetActive(false);

        if (isPlayer)
        {
            GameManager.instance.PlaySound("dead", 1f);
        }
    }

    /// <summary>
    /// Full restart: DealBody must run first, while the old chain is still linked from the head,
    /// turning it into food before a fresh starting chain is built at the new position and all
    /// stats are cleared.
    /// </summary>
    public void Reborn(Vector3 position)
    {
        DealBody();

        if (controller != null)
        {
            controller.Reset();
        }

        bornPosition = position;

        head.Reset(bornPosition);

        lastBody = head;

        // If length already equals initLength the setter does nothing; the explicit resets below
        // cover scale, speed and intervals either way.
        length = skin.initLength;
        InitBody();

        if (increaseBodies != null)
        {
            increaseBodies.Clear();
        }

        gameObject.SetActive(true);

        score = kills = 0;
        scoreGain = killsGain = 0;
        scale = GameManager.instance.initScale;
        moveSpeed = GameManager.instance.moveSpeed;
        maxTurnAngle = GameManager.instance.maxTurnAngle;
        scanInterval = GameManager.instance.scanInterval;
        trackInterval = skin.trackMinInterval;
        scanTime = 0;

        GameController.GetInstance().SetDirtyRecord();
    }

    /// <summary>
    /// Keeps the current chain, length, score and kills; the head and every segment are cleaned and
    /// moved onto the new point, with z set to 0 from the Vector2, before the object is
    /// reactivated.
    /// </summary>
    public void Revive(Vector2 position)
    {
        if (controller != null)
        {
            controller.Reset();
        }

        bornPosition = position;

        head.Reset(bornPosition);
        for (Body body = head.nextBody; body != null; body = body.nextBody)
        {
            body.Clean();
            body.position = head.position;
        }

        gameObject.SetActive(true);
    }

    /// <summary>
    /// Drops a corpse at every segment including the head, sized at three times the snake's scale
    /// with the skin's material, and recycles every segment except the head, which Reborn reuses.
    /// </summary>
    void DealBody()
    {
        Body body = head;
        Body bodyPrev = null;
        while (body != null)
        {
            GameController.GetInstance().GenerateCorpse(this, body.position, scale * 3, skin.foodMaterial);
            body.Clean();
            bodyPrev = body;
            // The next link is read before the previous segment is recycled.
            body = body.nextBody;

            if (bodyPrev != null && bodyPrev != head)
            {
                bodyPrev.Recycle();
            }
        }
    }

    /// <summary>
    /// Every call drops food at the tail, but a segment is removed only once shrinkWeight exceeds
    /// bodyWeight; at the starting length the skill's OnExhaused runs instead. Unlike Grow, the
    /// weight is not multiplied by foodWeightScale.
    /// </summary>
    public void Shrink(float weight)
    {
        GameController.GetInstance().GenerateCorpse(null, lastBody.position, scale * 3, skin.foodMaterial);

        shrinkWeight += weight;
        if (shrinkWeight > bodyWeight)
        {
            shrinkWeight -= bodyWeight;

            if (length > skin.initLength)
            {
                --length;
                ReduceBody();
            }
            else
            {
                skill.OnExhaused();
            }
        }
    }

    public bool IsRushing()
    {
        // The length setter uses this check to keep the rush divisor on trackInterval.
        return moveSpeed > GameManager.instance.moveSpeed;
    }

    /// <summary>
    /// StartRush divides and StopRush multiplies by the same rushScale, so each StopRush undoes one
    /// StartRush; every segment then retracks at the new speed.
    /// </summary>
    public void StartRush()
    {
        scanTime = 0;
        scanInterval /= GameManager.instance.rushScale;
        trackInterval /= GameManager.instance.rushScale;
        moveSpeed = GameManager.instance.moveSpeed * GameManager.instance.rushScale;

        for (Body body = head.nextBody; body != null; body = body.nextBody)
        {
            body.Track();
        }
    }

    public void StopRush()
    {
        scanTime = 0;
        scanInterval *= GameManager.instance.rushScale;
        trackInterval *= GameManager.instance.rushScale;
        moveSpeed = GameManager.instance.moveSpeed;

        for (Body body = head.nextBody; body != null; body = body.nextBody)
        {
            body.Track();
        }
    }

    public bool IsSneaking()
    {
        return head.IsSneaking();
    }

    /// <summary>
    /// The sneak state goes to the head and then to every link from the head onward.
    /// </summary>
    public void StartSneak()
    {
        head.StartSneak();
        for (Body body = head; body != null; body = body.nextBody)
        {
            body.StartSneak();
        }
    }

    public void StopSneak()
    {
        head.StopSneak();
        for (Body body = head; body != null; body = body.nextBody)
        {
            body.StopSneak();
        }
    }

    public float AngleOf(Transform target)
    {
        return head.AngleOf(target);
    }

    public float AngleTo(Transform target)
    {
        return head.AngleTo(target);
    }

    public float AngleTo(Body body)
    {
        return head.AngleTo(body);
    }

    public void UpdateRecord(int rank)
    {
		// The rank is kept even when no record exists yet.
		this.rank = rank;
        if (record != null)
        {
            record.UpdateRecord(rank, kills, score);
        }
    }
}
