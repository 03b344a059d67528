/*
 * Serves the current park. SwitchPlaygroundModel destroys the previous playground object, loads
 * and caches the playground prefab for a Park value, loads that park's fun and food building
 * tables from JSON text assets, and instantiates the new model. The building tables are filled
 * only by that call, so GetFunBuildingInfo, GetFoodBuildingInfo and PlaygroundRedPoint need it to
 * have run first. Building models are loaded on each request from paths built from the park,
 * building index and level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Security.Cryptography;

public class ParkController
{

    private static ParkController instance = null;

    /// <summary>
    /// Both slots take the park value, so a park whose string form is P loads "Park/P/P".
    /// </summary>
    const string playgroundDir = "Park/{0}/{1}";
    /// <summary>
    /// Building index 2 at level 3 gives "Park/P/FunBuilding02/Level03".
    /// </summary>
    const string funBuildingDir = "Park/{0}/FunBuilding0{1}/Level0{2}";
    const string foodBuildingDir = "Park/{0}/FoodBuilding0{1}/Level0{2}";


    List<ParkBuildingInfo> funBuildingInfoList;
    List<ParkBuildingInfo> foodBuildingInfoList;
    /// <summary>
    /// Playground prefabs by park; a failed load is stored as null too, so it is not retried.
    /// </summary>
    Dictionary<Park, UnityEngine.Object> modelResourceDict;

    /// <summary>
    /// Prevent create object
    /// </summary>
    private ParkController()
    {
        modelResourceDict = new Dictionary<Park, UnityEngine.Object>();
    }

    public static ParkController Instance
    {
        get { return instance ?? (instance = new ParkController()); }
    }

    public GameObject CurModel { get; private set; }


    /// <summary>
    /// True when any fun or food building is below level 5 and the table row at its current level
    /// costs no more gold and bricks than the player holds. The level &lt; 5 test runs first, so
    /// cost fields are read only for those buildings.
    /// </summary>
    public bool PlaygroundRedPoint
    {
        get
        {
            List<int> Funlevels = GameManager.Instance.GetFunBuildingAllLevel();
            List<int> Foodlevels = GameManager.Instance.GetFoodBuildingAllLevel();
            for (int i = 0; i < Funlevels.Count; i++)
            {
                int level = 0;
                try
                {
                    level = Funlevels[i];
                }
                catch
                {
                    level = 0;
                }
                ParkBuildingInfo obj = GetFunBuildingInfo(level);
                if (level < 5 && GameManager.Instance.TotalGold >= obj.goldCost && GameManager.Instance.TotalBrick >= obj.brickCost)
                    return true;
            }
            for (int i = 0; i < Foodlevels.Count; i++)
            {
                int level = 0;
                try
                {
                    level = Foodlevels[i];
                }
                catch
                {
                    level = 0;
                }
                ParkBuildingInfo obj = GetFoodBuildingInfo(level);
                if (level < 5 && GameManager.Instance.TotalGold >= obj.goldCost && GameManager.Instance.TotalBrick >= obj.brickCost)
                    return true;
            }

            return false;
        }
    }

    #region 数据管理

    /// <summary>
    /// Replaces funBuildingInfoList with this park's table; if the asset is missing, the previous
    /// park's table stays in place.
    /// </summary>
    private void InitFunParkData(Park parkId)
    {
        string name = "Data/FunParkInfo_" + parkId;
        var txt = Resources.Load(name) as TextAsset;
        if (txt == null)
        {
            MyDebug.LogYellow("Load File Error!" + name);
            return;
        }

        funBuildingInfoList = JsonHelper.FromJson<ParkBuildingInfo>(txt.text);
    }

    private void InitFoodParkData(Park parkId)
    {
        string name = "Data/FoodParkInfo_" + parkId;

        var txt = Resources.Load(name) as TextAsset;
        if (txt == null)
        {
            MyDebug.LogYellow("Load File Error!" + name);
            return;
        }

        foodBuildingInfoList = JsonHelper.FromJson<ParkBuildingInfo>(txt.text);
    }


    #endregion

    #region 资源管理
    private UnityEngine.Object GetModelResource(Park id)
    {
        UnityEngine.Object obj = null;

        //load object
        if (modelResourceDict.ContainsKey(id))
        {
            obj = modelResourceDict[id];
        }
        else
        {
            obj = Resources.Load(string.Format(playgroundDir, id, id));
            modelResourceDict.Add(id, obj);
        }

        return obj;
    }

    /// <summary>
    /// Destroys the current model before loading. If the prefab is missing, it returns null without
    /// loading tables or creating a new model.
    /// </summary>
    public GameObject SwitchPlaygroundModel(Park id)
    {
        UnityEngine.Object.Destroy(CurModel);
        UnityEngine.Object obj = GetModelResource(id);

        if (obj == null)
        {
            MyDebug.LogYellow("Can not load reousce:" + id);
            return null;
        }

        // Tables load before the model is created, so later info lookups match the new park.
        InitFunParkData(id);
        InitFoodParkData(id);
        CurModel = UnityEngine.Object.Instantiate(obj) as GameObject;

        return CurModel;
    }

    //根据park id和建筑level显示
    public UnityEngine.Object GetFunBuildingModel(Park park, int buildingIndex, int level)
    {
        string assetName = string.Format(funBuildingDir, park, buildingIndex, level);
        Debug.Log("load building:" + assetName);
        return Resources.Load(assetName);
    }

    //根据park id和建筑level显示
    public UnityEngine.Object GetFoodBuildingModel(Park park, int buildingIndex, int level)
    {
        string assetName = string.Format(foodBuildingDir, park, buildingIndex, level);
        return Resources.Load(assetName);
    }

    //根据park id和建筑level显示
    public ParkBuildingInfo GetFunBuildingInfo(int level)
    {
        // Returns null for a level at or past the end of the table.
        if (level >= funBuildingInfoList.Count)
            return null;

        return funBuildingInfoList[level];
    }

    //根据park id和建筑level显示
    public ParkBuildingInfo GetFoodBuildingInfo(int level)
    {
        if (level >= foodBuildingInfoList.Count)
            return null;

        return foodBuildingInfoList[level];
    }
    #endregion
}

/// <summary>
/// One row of a building table; rows are looked up by level index.
/// </summary>
[Serializable]
public class ParkBuildingInfo
{
    public int level;
    public int goldCost;
    public int brickCost;
    public int gain;
}
