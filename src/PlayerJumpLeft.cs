/*
 * Returns the player to running when a left-jump state ends, for whichever of PlayerController or
 * RacePlayer sits on the animator's object. Both are fetched on enter and reused on exit. A status
 * that was already changed away from JumpLeft during the jump is left alone.
 */
using UnityEngine;

public class PlayerJumpLeft : StateMachineBehaviour
{
    private PlayerController playerCtrl;
    private RacePlayer racePlayer;
    // OnStateEnter is called before OnStateEnter is called on any state inside this state machine
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        // Either component may be absent; Unity's bool conversion treats a missing one as false in
        // the checks on exit.
        playerCtrl = animator.GetComponent<PlayerController>();
        racePlayer = animator.GetComponent<RacePlayer>();


    }

    // OnStateExit is called before OnStateExit is called on any state inside this state machine
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (playerCtrl && playerCtrl.playerStatus.Equals(AniStatus.JumpLeft)) {
            playerCtrl.ChangePlayerStatus(AniStatus.Run);
        }
        if (racePlayer) {
            if (racePlayer.playerStatus.Equals(AniStatus.JumpLeft)) {
                racePlayer.ChangePlayerStatus(AniStatus.Run);
            }
        }
    }
}
