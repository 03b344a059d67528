/*
 * Lays out a trail of pickups as children of this object. MakeItem clears any earlier trail, moves
 * to the given z, and places floor(speed × time) rows one unit apart. The trail sways between the
 * middle and a side lane, and an extra item marks each switch. Preview and ClearAll are exposed as
 * Inspector buttons, and Awake publishes the latest instance as a static.
 */
using UnityEngine;
using UnityExtensions;

public class SkyItem : MyMonoBehaviour
{
    [SerializeField]
    GameObject prefab;
    public static SkyItem instance { get; private set; }

    public void MakeItem(float speed, float time, float zDistance)
    {
        ClearAll();
        Vector3 pos = this.transform.position;
        pos.z = zDistance;
        this.transform.position = pos;
        // Preview's speed 8 over 15 seconds gives 120 rows.
        var len = Mathf.FloorToInt(speed * time);
        // Rows until the next lane switch; the int Range excludes 15, so this is 3 to 14.
        int distance = Random.Range(3, 15);

        //-1 向左 1 向右
        int swayDirection = 0;
        for (int i = 0; i < len; i++)
        {
            var item = GameObject.Instantiate(prefab, transform);
            Vector3 p = Vector3.zero;
            if (swayDirection == -1)
            {
                p.x = -1.5f;
            }
            if (swayDirection == 1)
            {
                p.x = 1.5f;
            }
            p.z = i;
            item.transform.localPosition = p;

            distance--;

            // On a switch, one extra item goes at x = ±1 on the next row. i++ then skips that row,
            // so the main loop does not place a second item there. Leaving a side lane also uses
            // ±1, so both in and out transitions pass through the half-way x.
            if (distance <= 0)
            {
                float extraX = 0;
                //加1换侧
                if (swayDirection == 0)
                {
                    // 0 or 1, so each side is equally likely when leaving the middle.
                    var rad = Random.Range(0, 2);
                    if (rad == 0)
                    {
                        swayDirection = -1;
                        extraX = -1f;
                    }
                    else
                    {
                        swayDirection = 1;
                        extraX = 1f;
                    }
                }
                else if (swayDirection == -1)
                {
                    swayDirection = 0;
                    extraX = -1f;
                }
                else if (swayDirection == 1)
                {
                    swayDirection = 0;
                    extraX = 1f;
                }

                //多一排道具
                var item1 = GameObject.Instantiate(prefab, transform);
                item1.name = "extra" + i;
                Vector3 p1 = Vector3.zero;
                p1.x = extraX;
                p1.z = i + 1;
                item1.transform.localPosition = p1;
                //p.z需要再加1
                i++;
                distance = Random.Range(3, 15);
            }
        }
    }

    [InspectorButton("Clear")]
    public void ClearAll()
    {
        transform.DestroyAllChildren();
    }

    [InspectorButton("preview")]
    void Preview()
    {
        MakeItem(8, 15, 0);
    }

    protected void Awake()
    {
        // When several SkyItems exist, the last one to wake becomes the instance.
        instance = this;
    }
}
