/*
 * Snake head segment. It keeps a heading and a target heading in degrees, and each frame it turns
 * toward the target by no more than the snake's max turn. In the physics step it drives its
 * rigidbody along the heading at the snake's speed. Touching a border kills its snake, and
 * touching another live snake's segment calls Kill on that snake with this one. Reset places the
 * head at a spawn point and aims it roughly toward the origin.
 */
using UnityEngine;

public class Head : Body {

	public float angle = 0;					    //转右边是减，转左边是加
	public float targetAngle = 0;
	public float scale = 0;

    public float turnAngle
	{
		get {
			// Gives the signed shortest difference. For example, angle 170 with target -170 gives
			// 20, not -340.
			return Mathf.DeltaAngle(angle, targetAngle);
		}
	}

    protected Rigidbody body;

    public Vector3 velocity
    {
        get
        {
            return body.velocity;
        }
        set
        {
            body.velocity = value;
            // Setting velocity also rotates the body to face its direction in the XY plane.
            body.rotation = Quaternion.Euler(0, 0, value.AngleOnXY());
        }
    }

    public static Head Create(Snake snake, GameObject headPrefab)
    {
        GameObject so = GameObject.Instantiate<GameObject>(headPrefab);

        Head head = so.GetComponent<Head>();
        head.snake = snake;
        return head;
    }

	protected override void OnStart () {
        startTrack = true;
        index = 0;
        scale = 0;
	}

    protected override void OnAwake()
    {
        base.OnAwake();
        body = GetComponent<Rigidbody>();
    }

	protected override void OnUpdate () {
        base.OnUpdate();

        // With a max turn of 5 and turnAngle 20, the heading moves 5 degrees this frame.
        angle = EzUtil.NormalizeAngle(angle + Mathf.Clamp(turnAngle, -snake.maxTurnAngle, snake.maxTurnAngle));
	}
	
	protected override void OnFixedUpdate () {
        base.OnFixedUpdate();

        Vector3 dir = new Vector3(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad), 0);

        velocity = dir * snake.moveSpeed;
	}

	void OnTriggerEnter (Collider other) {
        if (GameController.GetInstance().IsBorder(other.gameObject))
        {
            Debug.Log("【" + snake.name + "】 想不开，撞墙死了");

            snake.Die();
        }
        else if (!snake.isPlayer || !GameManager.instance.invincible)
        {
            // This runs for AI snakes always, and for the player unless invincible mode is on.
            // Only a segment of a different, live snake counts.
            Body o = other.GetComponent<Body>();
            if (o != null)
            {
                if (o.snake.alive && o.snake != snake)
                    o.snake.Kill(this.snake);
            }
        }
    }

    public void Turn(float deltaAngle)
    {
        targetAngle = EzUtil.NormalizeAngle(angle + deltaAngle);
    }

    public void TurnTo(float turnToAngle)
    {
        targetAngle = turnToAngle;
    }

	public void Reset (Vector3 position) {
		Clean ();
		scale = 0;

		transform.position = position;

		// Each branch aims back toward the centre. A spawn with positive x and non-negative y gets
		// -180 to -89 degrees, since the integer Random.Range excludes its upper bound. The origin
		// itself falls to the last case.
		if (transform.position.x > 0 && transform.position.y >= 0)
			angle = targetAngle = Random.Range (-180, -90);
		else if (transform.position.x <= 0 && transform.position.y > 0)
			angle = targetAngle = Random.Range (-90, 0);
		else if (transform.position.x < 0 && transform.position.y <= 0)
			angle = targetAngle = Random.Range (0, 90);
		else if (transform.position.x >= 0 && transform.position.y < 0)
			angle = targetAngle = Random.Range (90, 180);
		else
			angle = targetAngle = Random.Range (-180, 180);
	}

	public float AngleTo(Transform target) {
        Vector3 dir = target.position - transform.position;
        // The angle is measured from the current velocity, not from the angle field.
        return velocity.AngleToXY(dir);
	}
}
