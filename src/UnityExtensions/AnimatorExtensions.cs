/*
 * A coroutine that waits for an animator state on the base layer to play to its end and then
 * calls back. It waits for the state to be entered (a trigger set just before takes effect on the
 * animator's next update, and a transition into the state may take a while), then until the state
 * has played once or been left. If the state is not entered within maxEnterFrames frames outside a
 * transition, the callback runs anyway, so a missing state cannot hold up whoever waits. Nothing
 * is called if the animator is destroyed meanwhile.
 */
using System;
using System.Collections;
using UnityEngine;

namespace UnityExtensions
{
    public static class AnimatorExtensions
    {
        private const int maxEnterFrames = 30;

        public static IEnumerator WaitStateFinish(this Animator animator, string state, Action done)
        {
            int frames = 0;
            while (animator != null && !animator.GetCurrentAnimatorStateInfo(0).IsName(state))
            {
                if (!animator.IsInTransition(0) && ++frames > maxEnterFrames)
                {
                    break;
                }
                yield return null;
            }

            while (animator != null && animator.GetCurrentAnimatorStateInfo(0).IsName(state))
            {
                if (!animator.IsInTransition(0) && animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f)
                {
                    break;
                }
                yield return null;
            }

            if (animator == null)
            {
                yield break;
            }
            if (done != null)
            {
                done();
            }
        }
    }
}
