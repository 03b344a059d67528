/*
 * Provides the base for playground buildings. It holds the serialized ways, each a from/to pair
 * with a list of waypoints, along with the building's current level. It also spawns build effects
 * under the building.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class Way{
    public int from;
    public int to;
    public List<Transform> wayPoints;

    public Way()
    {
        wayPoints = new List<Transform>();
    }
}

public class PlaygroundBuildingItem : MonoBehaviour
{
    public List<Way> ways;
    [HideInInspector]
    public int buildingLevel;

    public Way GetRandomWay()
    {
        // Random.Range with ints excludes the upper bound, so any way can be chosen. The list must
        // hold at least one way.
        return ways[UnityEngine.Random.Range(0, ways.Count)];
    }

    protected void PlayEffect(string index)
    {
        GameObject obj = GameManager.Instance.GetEffect(EffectID.Build,index);
        if (!obj)
        {
            Debug.LogWarning("not found build effect:" + index);
            return;
        }

        obj = Instantiate(obj, transform);
        if (obj)
        {
            // Particles are scaled to twice the playground controller's X scale, so a scale of 0.5
            // gives particles a scale of 1.
            float scaleX = GameManager.Instance.PlaygroundCtrl.transform.localScale.x * 2;
            ParticleSystem[] allParticles = obj.GetComponentsInChildren<ParticleSystem>();
            for (int i = 0; i < allParticles.Length; i++)
            {
                allParticles[i].transform.localScale = Vector3.one * scaleX;
            }
        }
        // Moving the effect to the first sibling slot keeps the building model as the last child,
        // which the subclasses' refresh methods destroy when the level changes.
        obj.transform.SetAsFirstSibling();
    }
}
