/*
 * Drives the roll. On enter it flags the controller as rolling, saves the CharacterController
 * height and sets it to zero, and writes -1 to AniStatus. Near the clip's end it picks Run or
 * JumpLoop depending on grounding. On exit it restores the height and clears the flag. Enter and
 * exit must pair up, because the saved height is kept in a field of this behaviour.
 */
using UnityEngine;

public class PlayerRoll : StateMachineBehaviour
{
    private float height;
    private Vector3 center;
    private CharacterController characterCtrl;
    private PlayerController playerCtrl;
    private RacePlayer racePlayer;
    // OnStateEnter is called before OnStateEnter is called on any state inside this state machine
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        characterCtrl = animator.GetComponent<CharacterController>();
        playerCtrl = animator.GetComponent<PlayerController>();
        racePlayer = animator.GetComponent<RacePlayer>();
        if (playerCtrl) {
            playerCtrl.isRoll = true;
        }
        if (racePlayer) {
            racePlayer.isRoll = true;
        }

        height = characterCtrl.height;
        // Zero height shrinks the collider for the roll; the original value waits in height for
        // OnStateExit.
        characterCtrl.height = 0.0f;
        animator.SetInteger("AniStatus", -1);
    }

    // OnStateUpdate is called before OnStateUpdate is called on any state inside this state machine
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (stateInfo.normalizedTime >= 0.95f && characterCtrl) {
            if (playerCtrl) {
                if (characterCtrl.isGrounded) {
                    playerCtrl.ChangePlayerStatus(AniStatus.Run);
                }
                else {
                    playerCtrl.ChangePlayerStatus(AniStatus.JumpLoop);
                }
            }
            else if (racePlayer) {
                if (characterCtrl.isGrounded) {
                    racePlayer.ChangePlayerStatus(AniStatus.Run);
                }
                else {
                    racePlayer.ChangePlayerStatus(AniStatus.JumpLoop);
                }
            }
        }
    }

    // OnStateExit is called before OnStateExit is called on any state inside this state machine
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        // Depends on the CharacterController found on enter, just as OnStateEnter does.
        characterCtrl.height = height;
        if (playerCtrl) {
            playerCtrl.isRoll = false;
        }
        if (racePlayer) {
            racePlayer.isRoll = false;
        }
    }
}
