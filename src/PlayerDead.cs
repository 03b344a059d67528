/*
 * Invokes the game manager's onPlayerDead callback once per entry into this state, as the
 * animation nears its end.
 */
using UnityEngine;

public class PlayerDead : StateMachineBehaviour
{
    /// <summary>
    /// Set on entry and cleared on firing, so later updates past 0.95 don't invoke the callback
    /// again.
    /// </summary>
    private bool isParkourOver = false;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        isParkourOver = true;        
    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)//播放死亡动画
    {
        if (isParkourOver)
        {
            if (stateInfo.normalizedTime >= 0.95f)//播放完毕
            {
                isParkourOver = false;
                if (GameManager.Instance.onPlayerDead != null)
                    GameManager.Instance.onPlayerDead.Invoke();
            }
        }
    }
}
