/*
 * Keeps a game clock that is seeded once from an outside time and advanced in whole seconds by
 * calling UpdateClock every frame. It gives the current time as a DateTime or as a list of ints,
 * either full or date only.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TimeController
{
    #region Singleton

    private static TimeController instance = null;

    private TimeController()
    {

    }

    public static TimeController Instance
    {
        get
        {
            if (instance == null)
                instance = new TimeController();
            return instance;
        }
    }

    #endregion

    #region Private Fields

    private float oneSecond;
    private DateTime initTime;

    #endregion

    #region Functions

    /// <summary>
    /// Expects six numeric strings from year to second; int.Parse throws on a missing or
    /// non-numeric part.
    /// </summary>
    public void InitTime(string[] time)
    {
        initTime = new DateTime(int.Parse(time[0]), int.Parse(time[1]), int.Parse(time[2]),
                                int.Parse(time[3]), int.Parse(time[4]), int.Parse(time[5]));
    }

    public void InitTime(DateTime time)
    {
        initTime = time;
    }

    public void UpdateClock()
    {
        // The default DateTime has zero ticks, so the clock stays still until InitTime has run.
        if (initTime.Ticks > 0)
        {
            if (oneSecond < 1)
            {
                oneSecond += Time.deltaTime;
            }
            else
            {
                // Keeps the extra fraction of a second. Example: at 1.03, the next 0.05-second
                // frame leaves 0.08 and adds one second. At most one second is added per frame.
                oneSecond += Time.deltaTime - 1;
                initTime = initTime.AddSeconds(1);
            }
        }
    }

    public DateTime GetTime(bool isShort = false)
    {
        if (isShort)
            return new DateTime(initTime.Year, initTime.Month, initTime.Day);
        return new DateTime(initTime.Year, initTime.Month, initTime.Day, initTime.Hour, initTime.Minute, initTime.Second);
    }

    public List<int> GetTimeList(bool isShort = false)
    {
        if (isShort)
            return new List<int>() { initTime.Year, initTime.Month, initTime.Day };
        // Same six-int layout as the stored box times.
        return new List<int>() { initTime.Year, initTime.Month, initTime.Day, initTime.Hour, initTime.Minute, initTime.Second };
    }

    #endregion
}
