/*
 * Drives a computer-controlled snake each physics step: it probes a box ahead of the head for
 * borders and snake parts, turns away from the nearest threat, and when nothing needs avoiding
 * steers toward the best-scored food inside a radar circle. OnUpdate resizes the probe and radar
 * from the snake's current scale before these checks use them. evadeTarget and scanTarget persist
 * between steps so an ongoing turn or chase is not re-chosen every frame. Too many snake evasions
 * within one time window switch the snake into a timed defend mode run by the skill.
 */
using UnityEngine;

public class AIController : SnakeController
{
    /// <summary>
    /// 障碍探测的深度
    /// </summary>
    public float probeDistance;
    /// <summary>
    /// 障碍探测区域的宽度
    /// </summary>
    public float probeRadius;
    /// <summary>
    /// 食物探测的范围
    /// </summary>
    public float radarRadius;
    /// <summary>
    /// 被规避的障碍物
    /// </summary>
    public GameObject evadeTarget;
    /// <summary>
    /// 连续规避的时间
    /// </summary>
    public float evadeTime;
    /// <summary>
    /// 连续规避的次数
    /// </summary>
    public int evadeTries;
    /// <summary>
    /// 撞不开, 尝试防御
    /// </summary>
    public bool defendMode;
    /// <summary>
    /// 防守持续的时间
    /// </summary>
    public float defendTime;
    /// <summary>
    /// 追踪的食物
    /// </summary>
    public Food scanTarget;
    /// <summary>
    /// 能否防卫
    /// </summary>
    public bool defendable = true;

    Vector3[] probeArea = new Vector3[4];

    /// <summary>
    /// Reused query buffer; CheckCollision clamps the reported count to these 10 slots, so further
    /// hits are ignored.
    /// </summary>
    Collider[] blockCDs = new Collider[10];

    Collider[] foodCDs = new Collider[10];

    void OnDrawGizmosSelected()
    {
        Gizmos.DrawWireSphere(snake.position, radarRadius);
    }

    protected override void OnStart()
    {
        base.OnStart();
        Reset();
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
        // Probe length grows linearly with scale above the starting scale, e.g. initScale 1, scale
        // 1.5, probeDistanceScale 2, base 3 gives 3 + 0.5 * 2 = 4; probe width and radar both
        // scale with the head's world radius.
        var extraScale = (snake.scale - GameManager.instance.initScale) * GameManager.instance.probeDistanceScale;
        probeDistance = extraScale + GameManager.instance.probeDistance;
        var extraRadius = snake.radius * snake.scale;
        probeRadius = extraRadius * GameManager.instance.probeScale;
        radarRadius = extraRadius * GameManager.instance.radarScale;
    }

    protected override void OnFixedUpdate()
    {
        base.OnFixedUpdate();
        // While defending, collision and food checks are skipped entirely; the skill defends every
        // step until defendTime passes the limit, and Reset then clears defendMode.
        if (defendMode)
        {
            defendTime += Time.deltaTime;
            if (defendTime > GameManager.instance.defendTimeLimit)
            {
                Reset();
            }
            else
            {
                skill.OnDefend();
            }
            return;
        }
        if (defendable)
        {
            if (!CheckCollision())
            {
                ScanForFood();
            }
            // evadeTries counts snake evasions per window of evadeTimeLimit; subtracting the limit
            // keeps the overshoot, e.g. limit 2 and time 2.03 starts the next window at 0.03.
            evadeTime += Time.deltaTime;
            if (evadeTime > GameManager.instance.evadeTimeLimit)
            {
                evadeTries = 0;
                evadeTime -= GameManager.instance.evadeTimeLimit;
            }
            else if (evadeTries >= GameManager.instance.evadeTriesLimit)
            {
                // Reset must run before setting defendMode, because Reset clears defendMode.
                Reset();
                defendMode = true;
            }
        }
    }

    public override void Track()
    {
        base.Track();
        // Repeats the step logic on each tracking tick, but not while defending.
        if (!defendMode && !CheckCollision())
        {
            ScanForFood();
        }
    }

    public override void Reset()
    {
        base.Reset();
        evadeTarget = null;
        scanTarget = null;
        defendMode = false;
        defendTime = 0;
        evadeTries = 0;
        evadeTime = 0;
    }

    /// <summary>
    /// 检测碰撞
    /// </summary>
    private bool CheckCollision()
    {
        // While a previous evasion is still turning, keep reporting a collision so the turn is not
        // interrupted by a new probe or by food steering.
        if (evadeTarget != null)
        {
            if (snake.IsTurning())
            {
                return true;
            }
        }
        evadeTarget = null;

        float radianAngle = Mathf.Deg2Rad * snake.head.rotation.eulerAngles.z;
        // Centre of the probe box sits half the probe length ahead of the head along its facing
        // angle on the XY plane.
        Vector3 probeCenter = new Vector3(probeDistance / 2 * Mathf.Cos(radianAngle), probeDistance / 2 * Mathf.Sin(radianAngle)) + snake.head.transform.position;
        // The mask holds only the snake's own layer, so only colliders on that layer are
        // considered.
        int blockNum = GameController.GetInstance().FindBlocks(probeCenter, new Vector3(probeDistance, probeRadius), blockCDs, snake.head.rotation, 1 << snake.gameObject.layer);
        if (blockNum == 0)
        {
            return false;
        }
        blockNum = Mathf.Min(blockNum, blockCDs.Length);
        float borderDistance = float.MaxValue;
        float snakeDistance = float.MaxValue;
        GameObject borderTarget = null;
        GameObject snakeTarget = null;
        for (int i = 0; i < blockNum; i++)
        {
            Collider blockCD = blockCDs[i];
            if (blockCD == null)
            {
                //其他对象把pool摧毁了
                continue;
            }
            if (GameController.GetInstance().IsBorder(blockCD.gameObject))
            {
                float distance = DistanceOfBorder(blockCD.transform);
                if (distance < borderDistance)
                {
                    borderTarget = blockCD.gameObject;
                    borderDistance = distance;
                }
            }
            else
            {
                float distance = DistanceOfSnake(blockCD.transform);
                if (distance < snakeDistance)
                {
                    snakeTarget = blockCD.gameObject;
                    snakeDistance = distance;
                }
                var head = blockCD.GetComponent<Head>();
                if (head != null)
                {
                    skill.OnScanHead(head);
                }
            }
        }

        // With both kinds of hit, the wall wins when sneaking or when it is nearer; otherwise the
        // skill gets first refusal on the snake, and only if it returns false does the AI turn
        // away itself.
        if (borderTarget != null && snakeTarget != null)
        {
            if (snake.IsSneaking() || borderDistance < snakeDistance)
            {
                evadeTarget = borderTarget;//优先躲墙
                EvadeForBorder(borderDistance);
            }
            else
            {
                if (!skill.OnEvadeForSnake(snakeDistance))
                {
                    evadeTarget = snakeTarget;
                    if (snake.isPlayer) Debug.Log("EvadeForSnake");
                    EvadeForSnake(snakeDistance);
                }
            }
        }
        else if(borderTarget != null)
        {
            evadeTarget = borderTarget;
            EvadeForBorder(borderDistance);
            skill.OnEvadeForBorder(borderDistance);
        }
        else if (snakeTarget != null)
        {
            // A sneaking snake ignores other snakes and falls through to food scanning.
            if (snake.IsSneaking())
            {
                return false;
            }
            if (!skill.OnEvadeForSnake(snakeDistance))
            {
                evadeTarget = snakeTarget;
                if (snake.isPlayer) Debug.Log("EvadeForSnake");
                EvadeForSnake(snakeDistance);
            }
        }
        // A new evasion counts as a collision too, so food scanning does not undo the turn.
        return evadeTarget != null;
    }

    private float DistanceOfBorder(Transform border)
    {
        //用球心距离去计算和墙壁的距离
        // border.position  ===  Vector3.zero == new Vector3(0,0,0)
        return GameManager.instance.worldRadius - Vector3.Distance(Vector3.zero, snake.head.position);
    }

    private float DistanceOfSnake(Transform snakeBody)
    {
        return Vector3.Distance(snake.position, snakeBody.position);
    }

    private void EvadeForBorder(float distance)
    {
        // Turns toward the world origin, since border distance is measured as the gap between the
        // world radius and the head's distance from the origin.
        float turnToAngle = Vector2Extension.Angle(-snake.position);
        if (snake.isPlayer) Debug.Log("Evading for border: turnToAngle=" + turnToAngle);
        snake.TurnTo(turnToAngle);
    }

    private void EvadeForSnake(float distance)
    {
        var body = evadeTarget.GetComponent<Body>();
        float deltaAngle = snake.AngleTo(body);
        float turnToAngle = 0;
        // deltaAngle is a difference of two 0 to 360 headings, so it spans -360 to 360. For
        // example, a body heading 30 degrees while ours heads 0 gives 30 and a 90 degree turn.
        // Exactly 0, 180, or values beyond plus or minus 180 give no turn and drop the evade
        // target.
        if (deltaAngle > 0 && deltaAngle <= 90)
        {
            turnToAngle = 90;
        }
        else if (deltaAngle >= -180 && deltaAngle < -90)
        {
            turnToAngle = 90;
        }
        else if (deltaAngle > 90 && deltaAngle < 180)
        {
            turnToAngle = -90;
        }
        else if (deltaAngle >= -90 && deltaAngle < 0)
        {
            turnToAngle = -90;
        }
        if (turnToAngle != 0)
        {
            if (snake.isPlayer) Debug.Log("Evading for snake: deltaAngle=" + turnToAngle);
            snake.Turn(turnToAngle);
            evadeTries += 1;
        }
        else
        {
            evadeTarget = null;
        }
    }

    private bool ScanForFood()
    {
        // Keeps the current food while the snake is still turning further than maxTurnAngle, so a
        // chase is not re-chosen mid-turn.
        if (scanTarget != null && Mathf.Abs(snake.turnAngle) > GameManager.instance.maxTurnAngle)
        {
            return true;
        }
        skill.OnReScan();
        scanTarget = null;
        int foodNum = GameController.GetInstance().FindFoods(snake.position, radarRadius, foodCDs);
        if (foodNum == 0)
        {
            return false;
        }
        foodNum = Mathf.Min(foodNum, foodCDs.Length);
        float minDistance = float.MaxValue;
        // Lower score wins. Owned food and food within 90 degrees of the heading each subtract
        // radarRadius, e.g. radar 5: owned food 4 units ahead scores 4 - 5 - 5 = -6 and beats
        // unowned food 1 unit behind, which scores 1.
        for (int i = 0; i < foodNum; i++)
        {
            Collider item = foodCDs[i];
            var food = item.GetComponent<Food>();
            float distance = Vector3.Distance(item.transform.position, snake.position);
            if (food.owner != null)
            {
                //债主，比较平白
                distance -= radarRadius;
            }
            float deltaAngle = snake.AngleTo(item.transform);
            if (deltaAngle > -90f && deltaAngle < 90f)
            {
                //目标靠自己这边，比较平白
                distance -= radarRadius;
            }
            if (distance < minDistance)
            {
                scanTarget = food;
                minDistance = distance;
            }
        }
        // 调整蛇蛇进攻的方向
        snake.targetAngle = snake.AngleOf(scanTarget.transform);
        skill.OnScanFood(scanTarget);
        return true;
    }
}
