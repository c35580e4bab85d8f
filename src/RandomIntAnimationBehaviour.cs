using UnityEngine;

/// <summary>
/// This behaviour is useful if you want to setup an animation variation using an integer
/// Example: On animation state enter you can assign a random value to the variable
/// You can use this script on both StateMachine and/or a Layer
/// </summary>
public class RandomIntAnimationBehaviour : StateMachineBehaviour {
    public bool onStateEnter;
    public bool onStateMachineEnter;

    public string valueName = "GunIntVal";
    public int animationCount = 1;

    /// <summary>
    /// The parameter gets a random int from 0 to animationCount - 1 (Random.Range excludes the int
    /// maximum), so 1 always gives 0.
    /// </summary>
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (onStateEnter) GenerateRandom(animator);
    }

    override public void OnStateMachineEnter(Animator animator, int stateMachinePathHash) {
        if (onStateMachineEnter) GenerateRandom(animator);
    }

    private void GenerateRandom(Animator animator) {
        var variation = UnityEngine.Random.Range(0, animationCount);
        animator.SetInteger(valueName, variation);
    }
}
