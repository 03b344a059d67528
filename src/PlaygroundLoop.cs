/*
 * Times how long the playground loop plays, then sets PlaygroundState to 2 to leave it. The length
 * comes from PlaygroundTime. A negative value, as PlaygroundPrepare writes, means none was chosen,
 * so a whole number of seconds from 20 to 39 is drawn and written back.
 */
using UnityEngine;

public class PlaygroundLoop : StateMachineBehaviour
{
    private float timeCount, totalTime;
    private readonly int playgroundTime_Hash = Animator.StringToHash("PlaygroundTime");
    private readonly int playgroundState_Hash = Animator.StringToHash("PlaygroundState");
    // OnStateEnter is called before OnStateEnter is called on any state inside this state machine
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        timeCount = 0.0f;
        totalTime = animator.GetFloat(playgroundTime_Hash);
        if (totalTime < 0f) {
            totalTime = Random.Range(20, 40);
            animator.SetFloat(playgroundTime_Hash, totalTime);
        }
    }

    // OnStateUpdate is called before OnStateUpdate is called on any state inside this state machine
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        // Once time is up, PlaygroundState is set to 2 on every update until a transition leaves
        // the state.
        if (timeCount >= totalTime) {
            animator.SetInteger(playgroundState_Hash, 2);
        }
        else {
            timeCount += Time.deltaTime;
        }
    }
}
