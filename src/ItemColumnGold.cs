/*
 * Column of gold coins that restores its coins each time it is enabled and sticks to any active
 * item it touches. Awake caches the coins, including inactive ones, and their local positions.
 * OnEnable puts those back index by index.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 金币柱子
/// </summary>
public class ItemColumnGold : Item
{
    ItemGold[] itemGolds;

    //存储所有子金币的初始位置
    List<Vector3> initPos;

    void Awake()
    {
        this.itemGolds = base.GetComponentsInChildren<ItemGold>(true);

        this.initPos = new List<Vector3>();
        for (int i = 0; i < this.itemGolds.Length; ++i)
        {
            this.initPos.Add(this.itemGolds[i].transform.localPosition);
        }
    }

    void OnEnable()
    {
        //重载子金币的初始状态
        for (int i = 0; i < this.itemGolds.Length; ++i)
        {
            this.itemGolds[i].gameObject.SetActive(true);
            this.itemGolds[i].transform.localPosition = this.initPos[i];
        }
    }

    public void SwitchStatus(bool isDouble)
    {
        for (int i = 0; i < this.itemGolds.Length; ++i)
        {
            // Only coins still active are switched; collected ones stay as they are.
            if (this.itemGolds[i].gameObject.activeInHierarchy)
            {
                this.itemGolds[i].SwitchStatus(isDouble);
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        Item item = other.GetComponent<Item>();
        // Touching an active item stops this column and parents it to that item, so it moves along
        // with it.
        if (item && item.itemActive)
        {
            this.moveSpeed = 0;
            base.transform.SetParent(item.transform);
        }
    }
}
