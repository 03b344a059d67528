/*
 * Returns the player to running when a touch-right state ends, on PlayerController or RacePlayer,
 * whichever is found on the animator's object. Components are looked up on enter and used on exit.
 * Run is applied only if the status is still TouchRight, so a status changed during the move
 * stays.
 */
using UnityEngine;

public class PlayerTouchRight : StateMachineBehaviour
{
    private PlayerController playerCtrl;
    private RacePlayer racePlayer;
    // OnStateEnter is called before OnStateEnter is called on any state inside this state machine
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        // Both lookups may return null; the exit checks tolerate either missing.
        playerCtrl = animator.GetComponent<PlayerController>();
        racePlayer = animator.GetComponent<RacePlayer>();
    }

    // OnStateExit is called before OnStateExit is called on any state inside this state machine
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (playerCtrl && playerCtrl.playerStatus.Equals(AniStatus.TouchRight)) {
            playerCtrl.ChangePlayerStatus(AniStatus.Run);
        }

        if (racePlayer) {
            if (racePlayer.playerStatus.Equals(AniStatus.TouchRight)) {
                racePlayer.ChangePlayerStatus(AniStatus.Run);
            }
        }
    }
}
