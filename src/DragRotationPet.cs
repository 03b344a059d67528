/*
 * Turns the target around the world up axis as the user swipes, and listens to EasyTouch.On_Swipe
 * only while enabled; a swipe moving x pixels horizontally rotates it by -x degrees.
 */
using UnityEngine;
using HedgehogTeam.EasyTouch;

/// <summary>
/// 拖拽宠物旋转
/// </summary>
public class DragRotationPet : MonoBehaviour
{
    /// <summary>
    /// 旋转目标
    /// </summary>
    public GameObject target;

    void OnEnable()
    {
        EasyTouch.On_Swipe += OnSwipe;
    }

    private void OnSwipe(Gesture gesture)
    {
        if (this.target != null)
        {
            //水平旋转
            Vector3 deltaRot1 = new Vector3(0, -gesture.deltaPosition.x, 0);
            this.target.transform.Rotate(deltaRot1, Space.World);
        }
    }

    void OnDisable()
    {
        EasyTouch.On_Swipe -= OnSwipe;
    }
}
