/*
 * On entering idle, sets IdleStatus to 0 or 1 at random, because the int overload of Random.Range
 * excludes its upper bound.
 */
using UnityEngine;

public class PlayerIdle : StateMachineBehaviour
{
    private readonly int idleStatus_Hash = Animator.StringToHash("IdleStatus");
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetInteger(idleStatus_Hash, Random.Range(0, 2));
    }
}
