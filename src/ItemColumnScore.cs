/*
 * Groups the ItemScore children of one column so they reset and switch between single and double
 * looks together. Awake collects every child, inactive ones included, and records its local
 * position. OnEnable reactivates each child and puts it back there, undoing earlier pickups and
 * magnet pulls.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemColumnScore : Item
{
    ItemScore[] itemScores;

    List<Vector3> initPos;

    void Awake()
    {
        itemScores = GetComponentsInChildren<ItemScore>(true);

        initPos = new List<Vector3>();
        for (int i = 0; i < itemScores.Length; i++)
        {
            initPos.Add(itemScores[i].transform.localPosition);
        }
    }

    private void OnEnable()
    {
        for (int i = 0; i < itemScores.Length; i++)
        {
            itemScores[i].gameObject.SetActive(true);

            itemScores[i].transform.localPosition = initPos[i];
        }
    }

	public void SwitchStatus(bool isDouble)
	{
        // Only children still active are switched, so collected pieces stay hidden.
        for (int i = 0; i < itemScores.Length; i++)
        {
            if (itemScores[i].gameObject.activeInHierarchy)
            {
                itemScores[i].SwitchStatus(isDouble);
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // On touching an active Item, the column stops moving and becomes that item's child, so it
        // travels with it from then on.
        var item = other.GetComponent<Item>();
        if (item && item.itemActive)
        {
            moveSpeed = 0;
            transform.SetParent(item.transform);
        }
    }
}
