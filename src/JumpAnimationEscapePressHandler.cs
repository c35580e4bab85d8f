/*
 * Escape stops the jump animation through the referenced JumpAnimatorController.
 */
using UnityEngine;

public class JumpAnimationEscapePressHandler : EscapePressHandler {

    public JumpAnimatorController jumpAnimatorController;
    
    public override void HandleEscapePress() {
        jumpAnimatorController.StopAnimation();
    }

}
