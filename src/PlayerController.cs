/*
 * Steers the snake from cross-platform axis input each frame, and keeps its skill active while the
 * Skill button or the Space key is held down.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class PlayerController : SnakeController {
    protected override void OnUpdate() {
        base.OnUpdate();
        Vector3 input = new Vector3(CrossPlatformInputManager.GetAxis("Horizontal"), CrossPlatformInputManager.GetAxis("Vertical"));
        // Zero input leaves the last target angle in place, so the snake keeps its current
        // heading.
        if (input.magnitude > Mathf.Epsilon) {
            snake.targetAngle = EzUtil.NormalizeAngle(Mathf.Atan2(input.y, input.x) * Mathf.Rad2Deg);
        }
        if (CrossPlatformInputManager.GetButtonDown("Skill") || Input.GetKeyDown(KeyCode.Space)) {
            skill.Activate();
        } else if (CrossPlatformInputManager.GetButtonUp("Skill") || Input.GetKeyUp(KeyCode.Space)) {
            skill.Deactivate();
        }
    }
}
