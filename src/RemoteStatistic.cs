/*
 * Static analytics hub that turns game events into tracker and AppsFlyer calls. Init starts a
 * tracker session (outside the editor only), records the start of game loading, sets up AppsFlyer
 * and starts a coroutine that resends events saved on disk. Each public reporting method builds a
 * StatisticsInfo with a four-part name plus options and passes it to SendCustomEvent.
 * SendCustomEvent saves the event while storage is offline and sends it otherwise, and
 * DoSendCustomEvent deletes any saved copy after sending, so the replay loop works through the
 * backlog. The pause, third-party and revenue methods use the tracker field directly, so Init has
 * to run before them on a device.
 */
using UnityEngine;
using Kontagent;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine.Purchasing;

public static class RemoteStatistic {
	/// <summary>
	/// Created and replaced only by Init; in the editor it is never created and stays null.
	/// </summary>
	static KontagentTracker kontagentTracker;

    /// <summary>
    /// Cache for isFirstRun: -1 means the marker file has not been checked yet, 0 means a later
    /// run, 1 means the first run.
    /// </summary>
    static int _isFirstRun = -1;
    public static bool isInit { get; private set; }

    static RemoteStatistic() {
        isInit = false;
    }

    /// <summary>
    /// A second call stops and destroys the previous tracker before creating a new one. A failure
    /// while creating the tracker is only logged, and the rest of Init still runs.
    /// </summary>
    public static void Init(string userId)
    {
        if (!Application.isEditor)
        {
            try
            {
                if (kontagentTracker != null)
                {
                    kontagentTracker.StopSession();
                    kontagentTracker.Destroy();
                }
                kontagentTracker = new KontagentTracker(Config.KeyEMR, userId);
                kontagentTracker.StartSession();
                kontagentTracker.TrackDeviceInfo(new KontagentDeviceInfoVO() { majorVersion = Model.appVersion });
            }
            catch (Exception ex)
            {
                Logging.Error("stat_init: creation fail: " + ex.Message + "\n" + ex.StackTrace);
            }
        }

        // The game loading timer starts here, so LoadingFinish measures from this call.
        LoadingStart();

        InitAppsFlyer(userId);

        // The replay loop runs on the Scheduler singleton for the rest of the session; isInit
        // becomes true only after every step above has run.
        Singleton<Scheduler>.instance.StartCoroutine(ReplayEvents());
        isInit = true;
    }

	/// <summary>
	/// Each call adds the handlers again, and a duplicate subscription would send each inventory
	/// event twice.
	/// </summary>
	public static void InitInventoryEvents()
	{
        Singleton<Inventory>.instance.ItemAdded += OnInventoryItemAdded;
        Singleton<Inventory>.instance.ItemRemoved += OnInventoryItemRemoved;
    }


    /// <summary>
    /// A pause ends the tracker session and a resume starts a new one; in the editor nothing
    /// happens.
    /// </summary>
    public static void OnApplicationPause(bool pauseStatus) {
        if (!Application.isEditor)
        {
            if (pauseStatus)
            {
                kontagentTracker.StopSession();
            }
            else
            {
                kontagentTracker.StartSession();
            }
        }
    }

    /// <summary>
    /// Events with no name are dropped. When storage is offline the event is saved for ReplayEvents
    /// instead of being sent, and any exception is logged as a warning and not rethrown.
    /// </summary>
    public static void SendCustomEvent(StatisticsInfo stat) {
        if (stat.eventName == null)
            return;

        try {
            if(Storage.state == StorageState.OFFLINE) {
                stat.Save();
            } else {
                DoSendCustomEvent(stat);
            }
        } catch (Exception ex) {
            Logging.Warn("stat_evt: event send fail: " + ex.Message + "\n" + ex.StackTrace);
        }
    }

    /// <summary>
    /// eventName needs at least four entries: index 3 becomes the tracker event name and indexes 0
    /// to 2 its three subtypes, and the serialized options travel as JSON data. The value is always
    /// 0.
    /// </summary>
    static void DoSendCustomEvent(StatisticsInfo stat) {

        KontagentCustomEventVO kontagentEvent = new KontagentCustomEventVO();
        kontagentEvent.eventName = stat.eventName[3];
        kontagentEvent.eventValue = 0;
        kontagentEvent.st1 = stat.eventName[0];
        kontagentEvent.st2 = stat.eventName[1];
        kontagentEvent.st3 = stat.eventName[2];
        kontagentEvent.jsonData = stat.Serialize();
        if (!Application.isEditor)
        {
            kontagentTracker.TrackCustomEvent(kontagentEvent);
            Logging.Trace("stat_evt: " + stat.eventName[0] + " " + stat.eventName[1] + " " + stat.eventName[2] + " : " + stat.eventName[3] + "\n" + stat.Serialize());
        } else
        {
            Debug.Log("stat_evt: " + stat.eventName[0] + " " + stat.eventName[1] + " " + stat.eventName[2] + " : " + stat.eventName[3] + "\n" + stat.Serialize());
        }
        // Runs in the editor too, so a sent event, whether live or replayed, never stays on disk
        // to be sent again.
        stat.DeleteSavedData();
    }

    /// <summary>
    /// Loads one saved event at a time. With none it waits 5 seconds before checking again.
    /// Otherwise it sends the event and waits 0.1 seconds, so a backlog of 50 events clears in
    /// about 5 seconds. It calls DoSendCustomEvent directly, without the offline check or the
    /// try/catch of SendCustomEvent.
    /// </summary>
    static IEnumerator ReplayEvents() {
        while(true) {
            StatisticsInfo evt = StatisticsInfo.Load(-1);
            if (evt == null) {
                yield return new WaitForSeconds(5);
            } else {
                DoSendCustomEvent(evt);
                yield return new WaitForSeconds(0.1f);
            }
        }
    }
	
	/// <summary>
	/// Changes that carry no statistics are ignored; nothing is awaited, so the enumerator ends at
	/// once.
	/// </summary>
	public static IEnumerator OnInventoryItemAdded(InventoryChangedEventArgs args) {
        if (args.statistics != null)
            SendCustomEvent(args.statistics);
        yield break;
	}

    public static IEnumerator OnInventoryItemRemoved(InventoryChangedEventArgs args)
    {
        if (args.statistics != null)
            SendCustomEvent(args.statistics);
        yield break;
    }

    /// <summary>
    /// Falls back to the literal text "null" when the current scene has no SceneInfo, so the option
    /// always gets a value.
    /// </summary>
    static string SceneStatisticName {
        get {
            SceneInfo info = Reference.GetAsset<SceneInfo>(ScenePreferences.CurrentSceneUID);
            return info != null ? info.StatisticName : "null";
        }
    }

    //FACEBOOK///FACEBOOK///FACEBOOK///FACEBOOK///FACEBOOK///FACEBOOK///FACEBOOK///FACEBOOK///FACEBOOK///FACEBOOK///FACEBOOK///FACEBOOK///FACEBOOK///FACEBOOK///FACEBOOK///FACEBOOK///FACEBOOK///FACEBOOK///FACEBOOK///FACEBOOK
    public static void FBAccept(string evt, int friendsCount) {
        StatisticsInfo stat = new StatisticsInfo("window",
                              evt,
                              "selection",
                              "accept",
                              new StOptions()
                                  .Add("scene", SceneStatisticName)
                                  .Add("requests", friendsCount.ToString())); //количество пригласеных друзей

        SendCustomEvent(stat);
    }

    public static void FBOpen(string evt) {
        StatisticsInfo stat = new StatisticsInfo("window",
                              evt,
                              "selection",
                              "open",
                              new StOptions()
                                  .Add("scene", SceneStatisticName));
        SendCustomEvent(stat);
    }

    public static void FBReject(string evt) {
        StatisticsInfo stat = new StatisticsInfo("window",
                              evt,
                              "selection",
                              "close",
                              new StOptions()
                                  .Add("scene", SceneStatisticName));
        SendCustomEvent(stat);
    }

    public static void CraftStart(string recipe_uid)
    {
        // The recipe is looked up twice, once for its statistic name and once for the craft time,
        // which is sent as whole seconds in text form in "subsource".
        StatisticsInfo stat = new StatisticsInfo("producing",
                                                 "quest_receipt",
                                                 Model.Get<RecipeInfo>(recipe_uid).StatisticName,
                                                 "start",
                                                 new StOptions()
                                                     .Add("scene", SceneStatisticName)
                                                     .Add("source", "craft")
                                                     .Add("subsource", Model.Get<RecipeInfo>(recipe_uid).craft_seconds.ToString()));

        SendCustomEvent(stat);
    }


    //TECHNICAL_METRICS///TECHNICAL_METRICS///TECHNICAL_METRICS///TECHNICAL_METRICS///TECHNICAL_METRICS///TECHNICAL_METRICS///TECHNICAL_METRICS///TECHNICAL_METRICS
    static bool isFirstRun {
        // On the first read it checks for the marker file. If the file is missing, it creates the
        // file and caches 1. The cached value stays the same for the whole process, so on a fresh
        // install every loading event of that run reports "1", and the next launch reports "0".
        get {
            if (_isFirstRun < 0)
            {
                string firstRunFile = Application.persistentDataPath + "/firstrun.dat";
                if (File.Exists(firstRunFile))
                {
                    _isFirstRun = 0;
                } else
                {
                    _isFirstRun = 1;
                    File.WriteAllText(firstRunFile, "false");
                }
            }
            return _isFirstRun > 0;
        }
    }

    /// <summary>
    /// Start times in TrueTime seconds. There is one scene timer, so a second LoadingSceneStart
    /// before the first finish replaces the earlier start.
    /// </summary>
    static float loadingGameStart;
    static float loadingSceneStart;

    /// <summary>
    /// The elapsed time is floored to whole seconds, so 3.7 is sent as "3". Start events pass the
    /// default 0.
    /// </summary>
    static void TrackLoading(string type, string action, float time = 0) {
        StatisticsInfo stat = new StatisticsInfo("technical_metrics",
                              "loading",
                              type,
                              action,
                              new StOptions()
                                  .Add("is_first", isFirstRun ? "1" : "0")
                                  .Add("user_id", RemoteBackend.externId)
                                  .Add("time", Mathf.FloorToInt(time).ToString())
                                  .Add("device", SystemInfo.deviceModel)
                                  .Add("ios_version", Environment.OSVersion.ToString())
                                  .Add("app_version", Model.appVersion));

        SendCustomEvent(stat);
    }

    /// <summary>
    /// Called from Init, so game loading is timed from initialization.
    /// </summary>
    public static void LoadingStart() {
        // The start and the finish are both read from TrueTime, so they count from the same
        // origin.
        loadingGameStart = TrueTime.realtimeSinceStartup;
        TrackLoading("game", "start");
    }

    /// <summary>
    /// If LoadingStart never ran, the start is still 0 and the reported time is the full time since
    /// startup.
    /// </summary>
    public static void LoadingFinish() {
        TrackLoading("game", "finish", TrueTime.realtimeSinceStartup - loadingGameStart);
    }

    public static void LoadingSceneStart(string scene) {
        loadingSceneStart = TrueTime.realtimeSinceStartup;
        TrackLoading(scene, "start");
    }

    /// <summary>
    /// The scene argument only labels the event; the time always comes from the last
    /// LoadingSceneStart.
    /// </summary>
    public static void LoadingSceneFinish(string scene) {
        TrackLoading(scene, "finish", TrueTime.realtimeSinceStartup - loadingSceneStart);
    }

    //EVENTS///EVENTS///EVENTS///EVENTS///EVENTS///EVENTS///EVENTS///EVENTS///EVENTS///EVENTS///EVENTS///EVENTS///EVENTS///EVENTS///EVENTS///EVENTS///EVENTS///EVENTS///EVENTS///
    static string Message(List<string> parameters) {
        // Reads the list as name/value pairs and drops a trailing odd entry, because the count is
        // halved. Example: ["a","1","b","2","c"] gives "{a:1, b:2}". Names and values are written
        // as they are, with no quotes or escaping.
        StringBuilder builder = new StringBuilder("{");
        int parametersCount = parameters.Count / 2;
        bool isFirst = true;
        for (int i = 0; i < parametersCount; i++) {
            string name = parameters[i * 2];
            string value = parameters[i * 2 + 1];
            if (!isFirst) {
                builder.Append(", ");
            } else {
                isFirst = false;
            }
            builder.AppendFormat("{0}:{1}", name, value);
        }
        builder.Append("}");
        return builder.ToString();
    }

    //AB TESTING///AB TESTING///AB TESTING///AB TESTING///AB TESTING///AB TESTING///AB TESTING///AB TESTING///AB TESTING///AB TESTING///AB TESTING///AB TESTING///AB TESTING///
    public static void NewABTest(ABTestInfo test) {
        // Sent without options; the test id and group name form the event name.
        var stat = new StatisticsInfo("ab_testing", test.ab_test_id.ToString(), test.groupAsString, "ab_testing");
        SendCustomEvent(stat);
    }

    public static void ClearFiles() {
    }


    public static void GrindIconOpen(string iconName)
    {
        StatisticsInfo stat = new StatisticsInfo("content", "icon", iconName, "receive");
        SendCustomEvent(stat);
    }

    public static void GrindIconClick(string iconName)
    {
        // Same event as GrindIconOpen, except the action is "clear" instead of "receive".
        StatisticsInfo stat = new StatisticsInfo("content", "icon", iconName, "clear");
        SendCustomEvent(stat);
    }

    //AppsFlyer
    public static void InitAppsFlyer(string userId) {
        // AppsFlyer is set up only outside the editor and uses the same user id that Init gives
        // the tracker.
        if (!Application.isEditor) {
            Debug.Log("AppsFlyer INIT: Android");
            AppsFlyer.init(Config.AppsFlyerKey);
            AppsFlyer.setAppID("YOUR_APP_ID");
            AppsFlyer.setCustomerUserID(userId);
            AppsFlyer.setIsDebug(true);
        }
    }

    public static void EntryPointError(string err)
    {
        // Unlike SceneStatisticName, the location lookup reads the SceneInfo without a null check,
        // so a current scene asset must exist.
        var stat = new StatisticsInfo("temporary",
                    "error",
                    "entry_point_error",
                    "receive",
                    new StOptions()
                        .Add("scene", SceneStatisticName)
                        .Add("location", Reference.GetAsset<SceneInfo>(ScenePreferences.CurrentSceneUID).location.StatisticName)
                        .Add("error_key", err));

        SendCustomEvent(stat);
    }

    public static void DialogTextClosed(string text_locale_key, int milliseconds)
    {
        // Duration is sent in milliseconds, and size is the character length of the localized text
        // for the given key.
        var stat = new StatisticsInfo("temporary",
                    "window",
                    "dialog",
                    "close",
                    new StOptions()
                        .Add("scene", SceneStatisticName)
                        .Add("location", Reference.GetAsset<SceneInfo>(ScenePreferences.CurrentSceneUID).location.StatisticName)
                        .Add("dialog_key", text_locale_key)
                        .Add("duration", milliseconds.ToString())
                        .Add("size", Model.GetText(text_locale_key).Length.ToString()));

        SendCustomEvent(stat);
    }

    public static void Exception(string msg)
    {
        var stat = new StatisticsInfo("technical_metrics",
                            "exception",
                            "Logging",
                            "error",
                            new StOptions()
                                .Add("info", msg));

        SendCustomEvent(stat);
    }

    public static void LevelUp(string action, int level)
    {
        // The level number becomes part of the name, so level 5 gives "level_5".
        var stat = new StatisticsInfo("content",
                            "level",
                            "level_" + level,
                            action);

        SendCustomEvent(stat);
    }


    internal static void SendAppsflyerTrackingData(string af_status, string media_source, string campaign, string raw)
    {

        // Goes straight to the tracker with no editor check and no offline saving; the raw
        // AppsFlyer data travels as the JSON payload.
        KontagentThirdPartyVO thirdPartyMessage = new KontagentThirdPartyVO();
        thirdPartyMessage.tu = "ad";
        thirdPartyMessage.s = thirdPartyMessage.su = RemoteBackend.externId;
        thirdPartyMessage.st1 = af_status;
        thirdPartyMessage.st2 = media_source;
        thirdPartyMessage.st3 = campaign;
        thirdPartyMessage.jsonData = raw;
        kontagentTracker.TrackThirdParty(thirdPartyMessage);
    }

    public static void BankBuy(Product product, string transactionId, int diamonds)
    {        
        // The tracker receives the price value from Model, and AppsFlyer receives that value
        // divided by 100, so 499 is reported as revenue "4.99". Balance is the player's current
        // money count at the time of purchase. In the editor only the tracker call is skipped.
        KontagentRevenueVO revenue = new KontagentRevenueVO();
        revenue.s = RemoteBackend.externId;
        revenue.value = Model.GetContagentProductPrice(product.definition.storeSpecificId);
        revenue.st1 = "regular";
        revenue.st2 = "general";
        revenue.st3 = product.definition.storeSpecificId;
        revenue.jsonData = JsonModel.Dumps(new Dictionary<string, string>() {
            { "currency", product.metadata.isoCurrencyCode },
            { "transaction_id", transactionId },
            { "balance", Singleton<Inventory>.instance.GetItem(Model.MONEY_UID).count.ToString() },
            { "pack_value", diamonds.ToString() },
        }, true);
        if (!Application.isEditor)
        {
            kontagentTracker.TrackRevenue(revenue);
        }

        AppsFlyer.trackRichEvent("af_purchase", new Dictionary<string, string>() {
            { "af_content_id", product.definition.storeSpecificId },
            { "af_content_type", "bank" },
            { "af_currency", product.metadata.isoCurrencyCode},
            { "af_revenue", "" + (revenue.value / 100f) }
        });
        Debug.Log("Track revenue " + revenue.value + "(" + diamonds + ")");
    }
}
