/*
 * Scrolls four background layers, near and far clouds and near and far cities, each at its own
 * inspector speed, for a parallax effect. Start collects the RectTransforms whose names contain
 * each layer's name. LateUpdate then moves every layer each frame through MoveElements.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkyFrameWrapper : GuiFrameWrapper
{
    public float cloudNearSpeed;
    public float cloudFarSpeed;
    public float cityNearSpeed;
    public float cityFarSpeed;

    List<RectTransform> cloudNear;
    List<RectTransform> cloudFar;
    List<RectTransform> cityNear;
    List<RectTransform> cityFar;

    void Start()
    {
        this.id = GuiFrameID.SkyFrameWrapper;

        this.cloudNear = CommonTool.GetComponentsContainName<RectTransform>(this.gameObject, "CloudNearBg");
        this.cloudFar = CommonTool.GetComponentsContainName<RectTransform>(this.gameObject, "CloudFarBg");
        this.cityNear = CommonTool.GetComponentsContainName<RectTransform>(this.gameObject, "CityNearBg");
        this.cityFar = CommonTool.GetComponentsContainName<RectTransform>(this.gameObject, "CityFarBg");
    }

    void LateUpdate()
    {
        // Scrolling freezes when play is not running or when life has dropped to zero or below.
        if (!GameManager.Instance.isPlaying || GameManager.Instance.life <= 0)
        {
            return;
        }

        this.MoveElements(this.cloudNear, this.cloudNearSpeed);
        this.MoveElements(this.cloudFar, this.cloudFarSpeed);
        this.MoveElements(this.cityNear, this.cityNearSpeed);
        this.MoveElements(this.cityFar, this.cityFarSpeed);
    }

    void MoveElements(List<RectTransform> elements, float speed)
    {
        for (int i = 0; i < elements.Count; ++i)
        {
            elements[i].Translate(Vector3.left * speed * Time.deltaTime);

            // Once an element's offsetMax.x falls below zero, its local x is mirrored across zero,
            // so -900 becomes 900; it reappears on the other side and the strip loops.
            if (elements[i].offsetMax.x < 0)
            {
                elements[i].localPosition = new Vector3(-elements[i].localPosition.x, elements[i].localPosition.y, 0);
            }
        }
    }
}
