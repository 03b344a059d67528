/*
 * Ends the airborne loop by switching the status to Run as soon as the CharacterController reports
 * grounding. It serves the runner only while the game is playing and the racer only while it is
 * racing, with components cached on enter and checked on every update.
 */
using UnityEngine;

public class PlayerJumpLoop : StateMachineBehaviour
{
    private CharacterController characterCtrl;
    private PlayerController playerCtrl;
    private RacePlayer racePlayer;

    // OnStateEnter is called before OnStateEnter is called on any state inside this state machine
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        characterCtrl = animator.GetComponent<CharacterController>();
        playerCtrl = animator.GetComponent<PlayerController>();
        racePlayer = animator.GetComponent<RacePlayer>();
    }

    // OnStateUpdate is called before OnStateUpdate is called on any state inside this state machine
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (playerCtrl && GameManager.Instance.isPlaying) {
            // Roll is excluded so that a roll started in the air keeps its status on landing.
            if (characterCtrl && characterCtrl.isGrounded && !playerCtrl.playerStatus.Equals(AniStatus.Roll)) {
                playerCtrl.ChangePlayerStatus(AniStatus.Run);
            }
        }

        if (racePlayer && racePlayer.raceState.Equals(RaceState.Racing)) {
            if (characterCtrl && characterCtrl.isGrounded && !racePlayer.playerStatus.Equals(AniStatus.Roll)) {
                racePlayer.ChangePlayerStatus(AniStatus.Run);
            }
        }
    }
}
