/*
 * Stores the day of the first launch in player prefs and derives the current play day from it. It
 * also quits the app when the app is paused, unless CanQuitOnPause is turned off.
 */
using System;
using UnityEngine;

public class ApplicationManager : BaseGenericSingleton<ApplicationManager>
{
    private const string FIRST_LAUNCH_DAY_KEY = "FirstLaunchDay";

    private int firstLaunchDay;

    static ApplicationManager()
    {
        CanQuitOnPause = true;
    }

    public static bool CanQuitOnPause { get; set; }

    // The day of play: 1 on the day of the first launch.
    public int Day
    {
        // With a first launch on day N, a run on day N + 2 gives Day 3.
        get { return Today - firstLaunchDay + 1; }
    }

    private static int Today
    {
        // Counts whole local days from DateTime's zero point, so consecutive dates differ by
        // exactly 1.
        get { return (int)(DateTime.Now.Date.Ticks / TimeSpan.TicksPerDay); }
    }

    protected override void UniqueAwake()
    {
        base.UniqueAwake();

        // A stored value wins. On the first run, Today comes back as the default and is written,
        // so later runs keep it.
        firstLaunchDay = PersistenceManager.GetInt(FIRST_LAUNCH_DAY_KEY, Today);
        PersistenceManager.SetInt(FIRST_LAUNCH_DAY_KEY, firstLaunchDay);
        PersistenceManager.Save();
    }

    private void OnApplicationPause(bool paused)
    {
        if (paused && CanQuitOnPause)
        {
            Application.Quit();
        }
    }
}
