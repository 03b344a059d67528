using UnityEngine;

/// <summary>
/// 指定时间销毁特效
/// </summary>
public class DestroyEffect : MonoBehaviour
{
    /// <summary>
    /// 特效生存时间
    /// </summary>
    public float time;

    void Start()
    {
        Destroy(this.gameObject, this.time);
    }

}
