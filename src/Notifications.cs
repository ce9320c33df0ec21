/*
 * Sets up device notifications. Setup starts sending the device token and, once Storage is ready,
 * calls RequestDeviceToken in three cases: the player's level is above 7, no level matches their
 * experience, or they opted in earlier through Enable. The opt-in is kept in PlayerPrefs, so it
 * lasts across sessions.
 */
using System.Collections;
using System;
using System.Linq;
using UnityEngine;

public class Notifications
{
    public static void Setup()
    {
        SendDeviceToken();
        Singleton<Scheduler>.instance.StartCoroutine(DoSetup());
    }

    private static IEnumerator DoSetup()
    {
        yield return Scheduler.WaitFor(() => Storage.Ready);

        int exp = Singleton<Inventory>.instance.GetItem(Model.EXP_UID).count;

        // Picks the lowest level whose exp threshold is at least the current experience;
        // thresholds of 100 and 250 with exp 180 give the 250 level. The result is null when
        // experience exceeds every threshold.
        ExpLevel level = Model.levels.OrderBy(l => l.level).Where(l => l.exp >= exp).FirstOrDefault();

        if (level == null || level.level > 7 || PlayerPrefs.GetInt("Notifications.Enabled", 0) > 0)
        {
            RequestDeviceToken();
        }
    }

    /// <summary>
    /// Stores the opt-in that DoSetup checks on later runs, then calls RequestDeviceToken at once.
    /// </summary>
    public static void Enable()
    {
        PlayerPrefs.SetInt("Notifications.Enabled", 1);
        PlayerPrefs.Save();

        RequestDeviceToken();
    }

    private static string GetCraftId(string craft_engine_uid, string recipe_uid)
    {
        return craft_engine_uid + ":" + recipe_uid;
    }

    public static void AddCraftNotification(string craft_engine_uid, string recipe_uid)
    {   
    }

    public static void RemoveCraftNotification(string craft_engine_uid, string recipe_uid)
    {
    }

    public static void AddDecorCraftNotification(string decor_uid)
    {
    }

    public static void RemoveDecorCraftNotification(string decor_uid)
    {
    }

    public static void AddEnergyNotification(DateTime fullEnergyTime)
    {
    }

    public static void RemoveEnergyNotification()
    {
    }

    public static void AddGrindNotification(DateTime timeAllGrindComplete)
    {
        RemoveGrindNotification();
    }

    public static void RemoveGrindNotification()
    {
    }

    public static void AddBoxNotification(DateTime timeAllBoxComplete)
    {
        RemoveBoxNotification();
    }

    public static void RemoveBoxNotification()
    {
    }

    public static void AddReturnNotification(string period)
    {
    }

    public static void RemoveReturnNotification()
    {
    }

    private static DateTime NoSleepTime(DateTime anyTime)
    {
        // Window within one day, e.g. START 9, STOP 22: hour 7 becomes 9, hour 23 gets 24 - 23 + 9
        // = 10 hours added, so 9 the next day.
        if (Model.SC_NOTIFY_TIME_STOP > Model.SC_NOTIFY_TIME_START)
        {
            if (anyTime.Hour < Model.SC_NOTIFY_TIME_START)
            {
                return anyTime.AddHours(Model.SC_NOTIFY_TIME_START - anyTime.Hour);
            }
            else if (anyTime.Hour > Model.SC_NOTIFY_TIME_STOP)
            {
                // An hour equal to STOP is still allowed. Minutes are kept, so 23:40 becomes 9:40
                // on the next day.
                return anyTime.AddHours(24 - anyTime.Hour + Model.SC_NOTIFY_TIME_START);
            }
        }
        else
        {
            // Window across midnight, for example START 22 and STOP 7: hours 8..21 are moved to 22
            // on the same day, while hours 0..7 and 22..23 stay unchanged.
            if (anyTime.Hour < Model.SC_NOTIFY_TIME_START && anyTime.Hour > Model.SC_NOTIFY_TIME_STOP)
            {
                return anyTime.AddHours(Model.SC_NOTIFY_TIME_START - anyTime.Hour);
            }
        }

        return anyTime;
    }

    private static void RequestDeviceToken()
    {
        Logging.Info("Requesting Device Token");
    }

    private static void SendDeviceToken()
    {
        Singleton<Scheduler>.instance.StartCoroutine(DoSendDeviceToken());
    }

    private static IEnumerator DoSendDeviceToken() {
        yield break;
    }
}
