/*
 * A pooled snake segment that follows the segment ahead of it. Linking a target copies the
 * predecessor's snake, position and content rotation and numbers this segment one higher. Each
 * physics step it waits until its predecessor has been followed for longer than trackInterval,
 * then shows its content and re-aims its velocity at the target every trackInterval. RecycleItem
 * and Create move segments in and out of a static pool keyed by object name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Body : MonoBehaviour
{
	/// <summary>
	/// Shared pool of inactive segments, one stack per prefab name.
	/// </summary>
	public static Dictionary<string, Stack<Body>> pools;

	public int index;
	public Body nextBody;
	public GameObject contentObj;
	public Vector3 velocityValue;
	/// <summary>
	/// 是否显示
	/// </summary>
	protected bool active = false;

	private Transform _target;
	protected Transform selfTransform;
	protected Transform contentTransform;
	/// <summary>
	/// 是否在游戏场景
	/// </summary>
	protected bool isGameScene = false;
	/// <summary>
	/// 上一次追踪的时间
	/// </summary>
	protected float trackTime = 0;
	/// <summary>
	/// 逝去的时间
	/// </summary>
	protected float elapseTime = 0;
	/// <summary>
	/// 拖累的时间
	/// </summary>
	protected float elapseNextTime = 0;


	public static Body GetItem(string name)
	{
		if (pools == null || pools.Count == 0 || !pools.ContainsKey(name) || pools[name].Count == 0)
		{
			return null;
		}
		return pools[name].Pop();
	}

	/// <summary>
	/// The item is pushed before it is cleaned and deactivated, so cleanup must not fail for the
	/// pool entry to stay usable.
	/// </summary>
	public static void RecycleItem(Body item)
	{
		if (pools == null)
		{
			pools = new Dictionary<string, Stack<Body>>();
		}
		if (!pools.ContainsKey(item.name))
		{
			var items = new Stack<Body>();
			items.Push(item);
			pools.Add(item.name, items);
		}
		else
		{
			Stack<Body> items = pools[item.name];
			items.Push(item);
		}
		item.Clean();
		item.target = null;
		item.nextBody = null;
		item.selfTransform.SetParent(GameController.GetInstance().bodyParent);
        item.gameObject.SetActive (false);
		item.snake = null;
	}

	public Vector3 position
	{
		get
		{
			return selfTransform.position;
		}
		set
		{
			selfTransform.position = value;
		}
	}

	public Quaternion rotation
	{
		get
		{
			return selfTransform.rotation;
		}
		set
		{
			selfTransform.rotation = value;
		}
	}

	public Body prevBody
	{
		get;
		set;
	}

	public Vector3 contentEulerAngles
	{
		get
		{
			return contentTransform.localEulerAngles;
		}
		set
		{
			contentTransform.localEulerAngles = value;
		}
	}

	public Snake snake
	{
		get;
		set;
	}

	public Transform target
	{
		get
		{
			return _target;
		}
		set
		{
			// Setting null only detaches the target; prevBody, index and snake keep their old
			// values.
			if (value != null)
			{
				prevBody = value.GetComponent<Body>();
				index = prevBody.index + 1;
				snake = prevBody.snake;
				position = prevBody.position;
				FixRotation();
			}
			_target = value;
		}
	}

	/// <summary>
	/// 开始追踪
	/// </summary>
	public bool startTrack
	{
		get;
		set;
	}

	public static Body Create(GameObject prefab)
	{
		Body item = GetItem(prefab.name);
		if (item == null)
		{
			GameObject go = Instantiate(prefab);
			item = go.GetComponent<Body>();
			// Unity names clones with a suffix, so the prefab name is restored; recycling then
			// files the item under the same pool key that Create looks up.
			item.name = prefab.name;
		}
		else
		{
            item.gameObject.SetActive (true);
		}
		return item;
	}

	void Awake()
	{
		OnAwake();
	}

	void Start()
	{
		OnStart();
	}

	void Update()
	{
		if (isGameScene)
		{
			OnUpdate();
		}
	}

	void FixedUpdate()
	{
		if (isGameScene)
		{
			OnFixedUpdate();
		}
	}

	protected virtual void OnAwake()
	{
		selfTransform = GetComponent<Transform>();
		contentTransform = selfTransform.Find("Content");
		if (contentTransform.childCount == 0)
		{
			var contentItem = Instantiate(contentObj);
			contentItem.transform.SetParent(contentTransform, false);
			contentItem.name = contentObj.name;
		}
		isGameScene = GameManager.instance.currentScene == "Game";
	}

	protected virtual void OnStart()
	{
	}

	protected virtual void OnUpdate()
	{
	}

	protected virtual void OnFixedUpdate()
	{
		// prevBody.elapseNextTime grows only while this segment has not started, so each segment
		// starts trackInterval after the one ahead.
		if (!startTrack && prevBody.elapseNextTime > snake.trackInterval)
		{
			if (!startTrack)
			{
				FixRotation();
			}
			startTrack = true;
			// Starting elapseTime at trackInterval with trackTime 0 makes the first Track happen
			// one fixed step later, once elapseTime exceeds the interval.
			elapseTime = snake.trackInterval;
		}
		if (startTrack)
		{
			if (!active)
			{
				contentTransform.gameObject.SetActive(true);
				active = true;
			}
			if (nextBody != null && !nextBody.startTrack)
			{
				elapseNextTime += Time.fixedDeltaTime;
			}
			if (target != null)
			{
				if (elapseTime - trackTime > snake.trackInterval)
				{
					Track();
				}
				// The segment faces its target every step, but velocity is only re-aimed every
				// trackInterval.
				var direction = target.position - position;
				rotation = Quaternion.Euler(0, 0, direction.AngleOnXY());
			}
			elapseTime += Time.fixedDeltaTime;
		}
		else if (active)
		{
			contentTransform.gameObject.SetActive(false);
			active = false;
		}
		// Movement applies even before tracking starts; velocity is zero then after Clean.
		position += velocityValue * Time.fixedDeltaTime;
		ContentRotation();
	}

	public void Track()
	{
		trackTime = elapseTime;
		var direction = target.position - position;
		velocityValue = direction.normalized * snake.moveSpeed;
	}

	protected void ContentRotation()
	{
		// Only the first matching skin flag applies: all segments, head only at index 0, or body
		// only at other indices.
		if (snake.skin.allRotation)
		{
			contentTransform.Rotate(snake.skin.rotationSpeed * Time.fixedDeltaTime);
		}
		else if (snake.skin.onlyHeadRotation)
		{
			if (index == 0)
			{
				contentTransform.Rotate(snake.skin.rotationSpeed * Time.fixedDeltaTime);
			}
		} 
		else if (snake.skin.onlyBodyRotation)
		{
			if (index != 0)
			{
				contentTransform.Rotate(snake.skin.rotationSpeed * Time.fixedDeltaTime);
			}
		}
	}

	protected void FixRotation()
	{
		// A mirrored predecessor (content y at 180) adds the skin deviation; otherwise it is
		// subtracted.
		if (prevBody.contentEulerAngles.y == 180)
		{
			contentTransform.localEulerAngles = prevBody.contentEulerAngles + snake.skin.angleDeviation;
		}
		else
		{
			contentTransform.localEulerAngles = prevBody.contentEulerAngles - snake.skin.angleDeviation;
		}
	}

	public void Clean()
	{
		// Only segments with a predecessor are made to wait again; a segment without one keeps
		// startTrack.
		if (prevBody != null)
		{
			startTrack = false;
		}
		trackTime = 0;
		elapseTime = 0;
		elapseNextTime = 0;
		velocityValue = Vector3.zero;
	}

	public bool IsSneaking()
	{
		// Exact float comparison holds because StartSneak assigns sneakZ directly to z.
		return selfTransform.position.z == GameManager.instance.sneakZ;
	}

	public void StartSneak()
	{
		selfTransform.position = selfTransform.position.NewZ(GameManager.instance.sneakZ);
	}

	public void StopSneak()
	{
		selfTransform.position = selfTransform.position.NewZ(0);
	}

	public void Recycle()
	{
		RecycleItem(this);
	}

	public float AngleOf(Transform target)
	{
		var dir = target.position - selfTransform.position;
		return dir.AngleOnXY();
	}

	public float AngleTo(Body body)
	{
		// Difference of two 0 to 360 z angles, so the result ranges from -360 to 360.
		return body.rotation.eulerAngles.z - rotation.eulerAngles.z;
	}
}
