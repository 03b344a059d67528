/*
 * Chooses the death animation when this state is entered: AniStatus goes to -1, then DeadStatus
 * becomes 0 if y exceeds 0.5, 1 if touchTimes is at least 2, else random.
 */
using UnityEngine;

public class PlayerDeadLayer : StateMachineBehaviour
{
    private readonly int aniStatus_Hash = Animator.StringToHash("AniStatus");
    private readonly int deadStatus_Hash = Animator.StringToHash("DeadStatus");

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetInteger(aniStatus_Hash, -1);
        float heightY = animator.transform.position.y;

        if (heightY > 0.5f)//跳起来了
        {
            animator.SetInteger(deadStatus_Hash, 0);
        }
        else if (GameManager.Instance.PlayerCtrl.touchTimes >= 2)//二连撞
        {
            animator.SetInteger(deadStatus_Hash, 1);
        }
        else
        {
            // The int overload excludes the maximum, so this yields 1, 2 or 3.
            int deadStatus = Random.Range(1, 4);//随机播放其中一种死亡动画
            animator.SetInteger(deadStatus_Hash, deadStatus);
            if(deadStatus == 1)//后退动画播放完后位置不正确  所以单独控制
                GameManager.Instance.PlayerCtrl.StartMoveBack();
        }
    }
}
