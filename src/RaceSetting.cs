/*
 * Tunable race numbers, serializable so they can be edited in the Inspector. RacePlayer reads them
 * through RaceController for speed, gravity, jumps and how many seconds a sprint lasts.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class RaceSetting
{
    [Header("重力")]
    public float gravity = 20f;
    [Header("标准赛跑速度")]
    public float standardSpeed = 8f;
    [Header("冲刺速度")]
    public float sprintSpeed = 12f;
    [Header("加速速度")]
    public float speedUpSpeed = 2;
    [Header("减速速度")]
    public float slowdownSpeed = -2;

    [Header("加减速持续时间")]
    public float changeSpeedTime = 0.2f;
    [Header("跳跃高度")]
    public float jumpValue = 8;

    [Header("最大冲刺时间（秒）")]
    public float sprintEnergyMax = 5.0f;
}
