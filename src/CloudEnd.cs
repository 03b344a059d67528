/*
 * Hides the cloud once the animator leaves this state, clearing FlyEnd and deactivating the
 * animator's whole game object.
 */
using UnityEngine;

public class CloudEnd : StateMachineBehaviour
{
    // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) 
    {
        animator.SetBool("FlyEnd", false);
        animator.gameObject.SetActive(false);
    }

}
