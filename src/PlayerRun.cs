/*
 * Keeps the run animation's playback speed in step with movement speed and now and then flags a
 * run variant. In the SceneParkour scene the speed comes from GameManager; elsewhere a RacePlayer
 * supplies its own factor. Each pass through the state rolls once, near the clip's end, with a 5
 * percent chance of setting RunStatus.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerRun : StateMachineBehaviour
{
    private bool once;
    private readonly int runStatus_Hash = Animator.StringToHash("RunStatus");
    private readonly int runSpeed_Hash = Animator.StringToHash("RunSpeed");
    private Scene scene;
    private float starterSpeed = 8f;
    private RacePlayer racePlayer;

    // OnStateEnter is called before OnStateEnter is called on any state inside this state machine
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        // Re-arms the single roll and clears RunStatus every time the state is entered.
        once = true;
        animator.SetBool(runStatus_Hash, false);
        scene = SceneManager.GetActiveScene();
        racePlayer = animator.GetComponent<RacePlayer>();
    }

    // OnStateUpdate is called before OnStateUpdate is called on any state inside this state machine
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (scene.name.Equals("SceneParkour")) {
            // Linear map with 1.0 at the starter speed of 8: at speed 18 the factor is (18 - 8) *
            // 0.1 + 1 = 2.0.
            animator.SetFloat(runSpeed_Hash, ((GameManager.Instance.speed - starterSpeed) * 0.1f + 1.0f));
        }
        else if (racePlayer) {
            animator.SetFloat(runSpeed_Hash, racePlayer.GetSpeedFactor());
        }
        if (stateInfo.normalizedTime >= 0.95f && once) {
            once = false;
            float randomValue = Random.value;
            if (randomValue < 0.05f) {
                MyDebug.LogYellow("random:" + randomValue);
                animator.SetBool(runStatus_Hash, true);
            }
        }
    }
}
