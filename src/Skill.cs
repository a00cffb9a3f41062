/*
 * Base class for snake skills. Awake caches the Snake and the consume interval, and Update drains
 * the snake while IsActivated is true. Activate, Deactivate and Cancel call their hooks only when
 * the state allows it, so repeated calls are ignored. Subclasses change behaviour through the
 * virtual On* hooks and the evade and scan callbacks.
 */
using UnityEngine;

public class Skill : MonoBehaviour {
    protected Snake snake;
    protected float consumeInterval;
    private float consumeTime;

    private void Awake() {
        snake = GetComponent<Snake>();
        consumeInterval = GameManager.instance.skillConsumeInterval;
        consumeTime = 0;
        OnAwake();
    }

    private void Start() {
        OnStart();
    }

    private void Update() {
        if (IsActivated()) {
            Consume();
        }
        OnUpdate();
    }

    protected virtual void OnAwake() {

    }

    protected virtual void OnStart() {

    }

    protected virtual void OnUpdate() {

    }

    public virtual bool IsActivatable() {
        return snake.length > snake.skin.initLength;
    }

    public virtual bool IsActivated() {
        return false;
    }

    public virtual void Activate() {
        if (!IsActivated() && IsActivatable()) {
            OnActivate();
        }
    }

    public virtual void Deactivate() {
        if (IsActivated()) {
            OnDeactivate();
        }
    }

    public virtual void Cancel() {
        if (IsActivated()) {
            OnCancel();
        }
    }

    protected virtual void OnActivate() {

    }

    protected virtual void OnDeactivate() {

    }

    protected virtual void OnCancel() {
        OnDeactivate();
    }

    /// <summary>
    /// Adds frame time and calls OnConsume once a full interval has passed, keeping the leftover
    /// time. With an interval of 0.5 and a 0.6 s frame, one consume runs and 0.1 s carries over. At
    /// most one consume runs per frame.
    /// </summary>
    protected virtual void Consume() {
        consumeTime += Time.deltaTime;
        if (consumeTime > consumeInterval) {
            OnConsume();
            consumeTime -= consumeInterval;
        }
    }

    protected virtual void OnConsume() {
        snake.Shrink(snake.scale);
    }

    public virtual void OnExhaused() {
        Deactivate();
    }

    public virtual bool OnEvadeForBorder(float distance) {
        return false;
    }

    public virtual bool OnEvadeForSnake(float distance) {
        return false;
    }

    public virtual void OnReScan() {
        Deactivate();
    }

    public virtual void OnScanHead(Head head) {

    }

    public virtual void OnScanFood(Food food) {

    }

    /// <summary>
    /// Turns a right angle toward the side of the current turn: 90 for a positive turnAngle, and
    /// -90 otherwise, including zero.
    /// </summary>
    public virtual void OnDefend() {
        if (snake.turnAngle > 0) {
            snake.Turn(90);
        } else {
            snake.Turn(-90);
        }
    }
}
