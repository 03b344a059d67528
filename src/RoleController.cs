/*
 * Keeps one lazily created instance that loads every asset under Resources/Role once. It hands
 * those assets out and keeps at most one spawned role alive at a time.
 */
using UnityEngine;

public class RoleController
{
    private Object[] roleList;
    private GameObject curRole;

    private RoleController()
    {
        InitModelList();
    }

    private static RoleController instance = null;
    public static RoleController Instance
    {
        get
        {
            return instance ?? (instance = new RoleController());
        }
    }

    private void InitModelList()
    {
        roleList = Resources.LoadAll("Role");
    }

    public Object[] GetAllRoleModels()
    {
        return roleList;
    }

    public Object GetRoleModel(int index)
    {
        return roleList[index];
    }

    private Vector3 playgroundStartPos = new Vector3(-0.8f, 0, -41.9f);
    private Vector3 playgroundStartAng = new Vector3(0, 180, 0);

    /// <summary>
    /// Destroys the current role first, so a failed switch leaves no role. An index outside the
    /// list throws, and a null entry is logged and returns null. The new role always spawns at the
    /// same park position, turned 180° about y.
    /// </summary>
    public GameObject SwitchRole(int targetID)
    {
        if (curRole)
        {
            Object.Destroy(curRole);
        }

        Object targetModel = roleList[targetID];

        if (targetModel == null)
        {
            MyDebug.LogYellow("Can not load reousce:" + targetID);
            return null;
        }

        curRole = Object.Instantiate(targetModel, playgroundStartPos, Quaternion.Euler(playgroundStartAng)) as GameObject;

        return curRole;
    }
}
