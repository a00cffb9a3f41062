/*
 * A cannon skill that swells the snake's head when fired, after which the head shrinks back over
 * later frames. Fire activates the skill and schedules a deactivate for the end of the frame.
 * Scanning a head fires the cannon. OnDefend fires again only after defendFireInterval has passed
 * since the last shot.
 */
using System.Collections;
using UnityEngine;

public class SkillCannon : Skill {
    private float fireTime;

    protected override void OnUpdate() {
        base.OnUpdate();
        if (IsActivated()) {

        } else if (snake.head.scale > snake.scale) {
            snake.head.scale /= GameManager.instance.chargeScale;
            snake.head.transform.localScale = new Vector3(snake.head.scale, snake.head.scale, 1);
        } else {
            snake.head.scale = 0;
            snake.head.transform.localScale = new Vector3(snake.scale, snake.scale, 1);
        }
    }

    public override bool IsActivatable() {
        return base.IsActivatable() && snake.head.scale == 0;
    }

    protected override void OnActivate() {
        snake.head.scale = snake.scale * GameManager.instance.maxScale;
        snake.head.transform.localScale = new Vector3(snake.head.scale, snake.head.scale, 1);
    }

    protected override void OnDeactivate() {

    }

    protected override void OnCancel() {

    }

    protected override void OnConsume() {

    }

    public override void OnScanHead(Head head) {
        base.OnScanHead(head);
        Fire();
    }

    private void Fire() {
        fireTime = Time.time;
        Activate();
        StartCoroutine(AutoDeactivate());
    }

    private IEnumerator AutoDeactivate() {
        yield return new WaitForEndOfFrame();
        Deactivate();
    }

    public override void OnDefend() {
        base.OnDefend();
        if (Time.time - fireTime > GameManager.instance.defendFireInterval) {
            Fire();
        }
    }
}
