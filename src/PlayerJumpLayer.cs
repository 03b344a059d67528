/*
 * Each time this state is entered, sets JumpStatus to a random 0 or 1 so transitions keyed on it
 * can vary between jumps.
 */
using UnityEngine;

public class PlayerJumpLayer : StateMachineBehaviour
{
    private readonly int jumpStatus_Hash = Animator.StringToHash("JumpStatus");
    // OnStateEnter is called before OnStateEnter is called on any state inside this state machine
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        animator.SetInteger(jumpStatus_Hash, Random.Range(0, 2));
    }
}
