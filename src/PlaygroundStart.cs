/*
 * Freezes the animator for a random 3 or 4 seconds, then resumes it, and sets PlaygroundState to 1
 * near the clip's end. It also stores a duration of 10 to 19 seconds in PlaygroundTime, which
 * PlaygroundLoop then uses instead of drawing one.
 */
using UnityEngine;

public class PlaygroundStart : StateMachineBehaviour
{
    private readonly int playgroundTime_Hash = Animator.StringToHash("PlaygroundTime");
    private readonly int playgroundState_Hash = Animator.StringToHash("PlaygroundState");
    private float pauseTime;
    private bool once;
    // OnStateEnter is called before OnStateEnter is called on any state inside this state machine
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        float totalTime = Random.Range(10, 20);
        animator.SetFloat(playgroundTime_Hash, totalTime);
        pauseTime = Random.Range(3, 5);
        // With speed 0 the clip's normalizedTime does not advance, so the 0.95 check cannot fire
        // during the pause, while pauseTime still counts down with Time.deltaTime.
        animator.speed = 0;
        once = true;
    }

    // OnStateUpdate is called before OnStateUpdate is called on any state inside this state machine
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (pauseTime <= 0f && once) {
            once = false;
            animator.speed = 1;
        }
        else if (pauseTime > 0f) {
            pauseTime -= Time.deltaTime;
        }
        if (stateInfo.normalizedTime >= 0.95f) {
            animator.SetInteger(playgroundState_Hash, 1);
        }
    }
}
