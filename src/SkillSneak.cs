/*
 * A sneak skill tied to the snake's sneak state, costing bodyWeight on each consume tick.
 */
using UnityEngine;

public class SkillSneak : Skill {
    public override bool IsActivated() {
        return snake.IsSneaking();
    }

    protected override void OnActivate() {
        snake.StartSneak();
        if (snake.isPlayer) {
        }
    }

    protected override void OnDeactivate() {
        snake.StopSneak();
    }

    protected override void OnConsume() {
        snake.Shrink(snake.bodyWeight);
    }

    /// <summary>
    /// Near a border, an active sneak is dropped and reported as handled; otherwise the method
    /// returns false.
    /// </summary>
    public override bool OnEvadeForBorder(float distance) {
        if (!IsActivated()) {
            return false;
        }
        OnDeactivate();
        return true;
    }

    /// <summary>
    /// Returns true when sneaking handles the threat. That happens if the snake is already
    /// sneaking, or if the other snake is within safeDistance and activation is allowed, in which
    /// case sneaking starts.
    /// </summary>
    public override bool OnEvadeForSnake(float distance) {
        if (IsActivated()) {
            return true;
        }
        if (distance > GameManager.instance.safeDistance || !IsActivatable()) {
            return false;
        }
        OnActivate();
        return true;
    }

    public override void OnDefend() {
        // do nothing
    }
}
