/*
 * Hands the jump from its rising clip to the airborne loop. Once the state is 95 percent played,
 * the status becomes JumpLoop on whichever controller is present.
 */
using UnityEngine;

public class PlayerJumpUp : StateMachineBehaviour
{
    private PlayerController playerCtrl;
    private RacePlayer racePlayer;
    // OnStateEnter is called before OnStateEnter is called on any state inside this state machine
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        playerCtrl = animator.GetComponent<PlayerController>();
        racePlayer = animator.GetComponent<RacePlayer>();
    }

    // OnStateUpdate is called before OnStateUpdate is called on any state inside this state machine
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        // This holds on every update past 0.95, so ChangePlayerStatus may be called repeatedly
        // until the state changes.
        if (stateInfo.normalizedTime >= 0.95f) {
            if (playerCtrl) {
                playerCtrl.ChangePlayerStatus(AniStatus.JumpLoop);
            }

            if (racePlayer) {
                racePlayer.ChangePlayerStatus(AniStatus.JumpLoop);
            }
        }
    }
}
