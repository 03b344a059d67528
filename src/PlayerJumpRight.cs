/*
 * Returns the player to running when a right-jump state ends, on PlayerController or RacePlayer,
 * whichever exists. Components are cached on enter for use on exit. Run is set only if the status
 * is still JumpRight, so a later action chosen mid-jump is not overwritten.
 */
using UnityEngine;

public class PlayerJumpRight : StateMachineBehaviour
{
    /// <summary>
    /// Stays null on objects without a PlayerController.
    /// </summary>
    private PlayerController playerCtrl;
    private RacePlayer racePlayer;
    // OnStateEnter is called before OnStateEnter is called on any state inside this state machine
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        playerCtrl = animator.GetComponent<PlayerController>();
        racePlayer = animator.GetComponent<RacePlayer>();
    }

    // OnStateExit is called before OnStateExit is called on any state inside this state machine
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (playerCtrl && playerCtrl.playerStatus.Equals(AniStatus.JumpRight)) {
            playerCtrl.ChangePlayerStatus(AniStatus.Run);
        }

        if (racePlayer) {
            if (racePlayer.playerStatus.Equals(AniStatus.JumpRight)) {
                racePlayer.ChangePlayerStatus(AniStatus.Run);
            }
        }
    }
}
