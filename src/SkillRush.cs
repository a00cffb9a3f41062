/*
 * A rush skill whose active state follows the snake's rush state. Activating it starts a rush and
 * plays a sound for the player, and scanning food that has an owner triggers it.
 */
using UnityEngine;

public class SkillRush : Skill {
    public override bool IsActivated() {
        return snake.IsRushing();
    }

    protected override void OnActivate() {
        snake.StartRush();
        if (snake.isPlayer) {
            GameManager.instance.PlaySound("rush", 1);
        }
    }

    protected override void OnDeactivate() {
        snake.StopRush();
    }

    public override void OnScanFood(Food food) {
        if (food.owner != null) {
            Activate();
        }
    }
}
