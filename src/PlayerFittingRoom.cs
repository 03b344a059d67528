/*
 * Returns the animator to the idle state once the current state's clip is about 95 percent played.
 */
using UnityEngine;

public class PlayerFittingRoom : StateMachineBehaviour {
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (stateInfo.normalizedTime >= 0.95) {
            animator.Play(PlayerController.player_idel);
        }
    }
}
