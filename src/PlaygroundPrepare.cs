/*
 * Sets PlaygroundState to 0 or 1 at random and PlaygroundTime to -1, which tells PlaygroundLoop to
 * draw its own duration.
 */
using UnityEngine;

public class PlaygroundPrepare : StateMachineBehaviour
{
    private readonly int playgroundTime_Hash = Animator.StringToHash("PlaygroundTime");
    private readonly int playgroundState_Hash = Animator.StringToHash("PlaygroundState");
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        animator.SetInteger(playgroundState_Hash, Random.Range(0, 2));
        animator.SetFloat(playgroundTime_Hash, -1.0f);
    }
}
