/*
 * Turns a horizontal swipe of the first touch into moveLeft or moveRight callbacks. Each frame,
 * the touch phase updates the start point and offset, and release arms the check. The check fires
 * once the offset passes 20 pixels either way and then disarms.
 */
using System;
using UnityEngine;

public class SwitchModelOnTouch : MonoBehaviour
{
    public Action moveLeft;
    public Action moveRight;

    bool activeInput = false;

    Vector2 startPos;

    Vector2 direction;

    void Update()
    {
        TouchInput();
    }

    void KeyInput()
    {
        if (Input.anyKeyDown)
        {
            activeInput = true;
        }

        if (activeInput)
        {
            if (Input.GetKey(KeyCode.LeftArrow))
            {
                moveLeft();
                activeInput = false;
            }
            else if (Input.GetKey(KeyCode.RightArrow))
            {
                moveRight();
                activeInput = false;
            }
        }
    }

    void TouchInput()
    {
        if (Input.touchCount > 0)
        {
            //获取第一个触摸
            Touch touch = Input.GetTouch(0);
            switch (touch.phase)
            {
                case TouchPhase.Began:
                    //记录起始点坐标
                    startPos = touch.position;
                    direction = Vector2.zero;
                    activeInput = false;
                    break;
                case TouchPhase.Moved:
                    //记录当前坐标
                    direction = touch.position - startPos;
                    break;
                case TouchPhase.Ended:
                    activeInput = true;
                    break;
            }
        }

        // Once armed after release, this runs every frame until a callback fires or a new touch
        // begins, so a short swipe stays armed.
        if (activeInput)
        {
            DirectionAngleInput();
        }
    }

    void DirectionAngleInput()
    {
        float angle = CommonTool.GetAngle(direction);

		// A rightward swipe, with x offset above 20, calls moveLeft, and below -20 calls
		// moveRight: from (100,300) to (160,310) gives x 60 and moveLeft. The offset changes only
		// in Moved, so the last moved point counts.
		if (direction.x > 20)
        {
            moveLeft();
            activeInput = false;
        }
		else if (direction.x < -20)
        {
			moveRight();
			activeInput = false;
		}
    }

}
