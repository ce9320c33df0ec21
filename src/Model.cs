/*
 * Static store for the game's reference data. Init loads three assets from the model bundle (an id
 * map, experience levels and server constants), fills the lookup dictionaries, builds the speed-up
 * price tables and loads the locale. Get<T>(uint) turns the type name into a prefix and looks up
 * prefix plus id in map_serverid_uid to find a GUID. Get<T>(string) then loads that GUID and
 * caches the result in artikuls. Init must run before Get<T>(uint), ServerID and SpeedUpPrice,
 * since those rely on the maps and tables it fills. The locale is loaded lazily on first use when
 * Init has not loaded it yet.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using TMPro;
using System.Xml.Serialization;
using System.Text;
using System.Linq;
using AssetBundles;
using Constants;
using Ionic.Zlib;


/// <summary>
/// Load Model
/// </summary>
public class Model
{
    public const string SETTINGS_FILENAME = "settings.json";

    public const string VAR_LAST_MESSAGE_ID = "sysLastMessageId";

    public const int SKILL_MAX_ENERGY = 2;
    public const int SKILL_ENERGY     = 5;

    public static string DEFAULT_LANGUAGE    = "en";
    public static string[] LANGS             = new string[]{"en", "ru"};

    /// <summary>
    /// A prefix joined with a server id forms a key of map_serverid_uid; Get&lt;T&gt;(uint) and
    /// GetUID choose the prefix from the type name.
    /// </summary>
    public static string PREFIX_LOCATION     = "loc";
    public static string PREFIX_SCENE        = "scn";
    public static string PREFIX_SCENE_BONUS  = "sbn";
    public static string PREFIX_ITEM         = "itm";
    public static string PREFIX_BONUS_ARTIKUL= "bar";
    public static string PREFIX_BOX_ARTIKUL  = "box";
    public static string PREFIX_BOX_TYPE     = "bxt";
    public static string PREFIX_DECOR_ARTIKUL= "dcr";
    public static string PREFIX_PLATO_ARTIKUL= "plt";
    public static string PREFIX_RECIPE       = "rec";
    public static string PREFIX_CRAFT        = "crf";
    public static string PREFIX_CRAFT_RECIPE = "crr";
    public static string PREFIX_GRIND_MAP_ITEM = "gmt";

    /// item UID'S
    public static string EXP_UID = "E6E10118-58ED-4A0C-801A-08B89D035BF4";
    public static string EXP_TITLE = "gui.exp";
    public static string EXP_TEXTURE = "ExperienceBig";

    public static string ENERGY_UID = "B558845B-1ABC-4B87-927C-78BFEF116B74";
    public static string ENERGY_TITLE = "gui.energy";
    public static string ENERGY_TEXTURE = "EnergyBig";
    
    public static string ENERGYMAX_UID = "5E4E153E-C935-479D-8F2F-EDBA843B6E9E";
    public static string ENERGYMAX_TITLE = "gui.energy_max";
    public static string ENERGYMAX_TEXTURE = "EnergyBig";

    public static string MONEY_UID = "854BD680-8D39-48EE-9EC1-5A3AF70666DA";
    public static string MONEY_TITLE = "gui.money";
    public static string MONEY_TEXTURE = "CristallBig";

    public static string MANA_UID = "3B381F2A-60A7-46A6-92DE-0F2D0D7564AB";
    public static string MANA_CAP_UID = "436A60C0-967B-46A7-BB73-788275192794";

    public static string FAIRY_CLASTER_UID = "0BE207A5-D6FA-4E95-B86A-181C882D6690";

    public static string TUTORIAL_CLASTER_NAME = "Tutorial";

    /// <summary>
    /// Init fills this list in asset order; GetLevelByExp expects it sorted by exp.
    /// </summary>
    public static List<ExpLevel> levels = new List<ExpLevel>();


    /// <summary>
    /// speedUpLimits holds the time thresholds in seconds and speedUpPrices holds the price at each threshold, at
    /// matching indexes; both are filled by InitSpeedUpCoef.
    /// </summary>
    private static int[] speedUpLimits;
    private static int[] speedUpPrices;

    /// <summary>
    /// Cache keyed by GUID. A failed load is stored as null, so later calls return null without
    /// trying again or warning.
    /// </summary>
    static Dictionary<string, ReferenceInfo> artikuls   = new Dictionary<string, ReferenceInfo>();
    static Dictionary<string, uint> map_uid_serverid    = new Dictionary<string, uint>();
    /// <summary>
    /// Keys are container plus server id as text; values are GUIDs.
    /// </summary>
    static Dictionary<string, string> map_serverid_uid  = new Dictionary<string, string>();
    static Dictionary<string, uint> map_uid_param1      = new Dictionary<string, uint>();
    
    /// <summary>
    /// Stays null until LoadLanguage runs; the locale property calls it on first access.
    /// </summary>
    private static Dictionary<string, string> _locale    = null;
    private static HashSet<string> _locale_template;
    private static TMPro.TextMeshProFont font;
    /// <summary>
    /// Values are stored as strings. The SC_ getters parse them on every read, so a missing name
    /// throws KeyNotFoundException and bad text throws FormatException.
    /// </summary>
    public static Dictionary<string, string> server_consts = new Dictionary<string, string>();

    public static bool IsInit = false;

    public static string appVersion = "0.0.0";

    private static Dictionary<string, string> locale
    {
        get
        {
            if (_locale == null)
            {
                LoadLanguage();
            }

            return _locale;
        }
    }

    /// <summary>
    /// Holds the keys whose value contains "#"; GetText expands these as templates.
    /// </summary>
    public static HashSet<string> locale_template
    {
        get
        {
            if (_locale_template == null)
            {
                LoadLanguage();
            }
            
            return _locale_template;
        }
    }

    #region Common consts for a whole family of games
    
    /// <summary>
    /// Время восстановления 1 энергии (время в секундах)
    /// </summary>
    public static int SC_ENERGY_RECOVER_TIME
    {
        // int.Parse here uses the current culture and runs again on every call.
        get { return int.Parse(server_consts["ENERGY_RECOVER_TIME"]); }
    }

    /// <summary>
    /// Цена восстановления энергии (в кристаллах)
    /// </summary>
    public static int SC_ENERGY_PRICE
    {
        get { return int.Parse(server_consts["ENERGY_PRICE"]); }
    }

    /// <summary>
    /// Формазц времени выращивания (количество секунд, которое выращивается бесплатно)
    /// </summary>
    public static string SC_PL_SPEEDUP_FORMULA_FREE_TIME
    {
        get { return server_consts["PL_SPEEDUP_FORMULA_FREE_TIME"]; }
    }

    /// <summary>
    /// Формазц выращивания (список коэфициентов, используется совместно с PL_SPEEDUP_FORMULA_LIMIT)
    /// </summary>
    public static string SC_PL_SPEEDUP_FORMULA
    {
        get { return server_consts["PL_SPEEDUP_FORMULA"]; }
    }

    /// <summary>
    /// Формазц времени выращивания (список секунд, используется совместно с PL_SPEEDUP_FORMULA)
    /// </summary>
    public static string SC_PL_SPEEDUP_FORMULA_LIMIT
    {
        get { return server_consts["PL_SPEEDUP_FORMULA_LIMIT"]; }
    }

    /// <summary>
    /// Максимальный обмен просьбами энергии с игроками
    /// </summary>
    public static int SC_LIMIT_ASK_ENERGY
    {
        get { return int.Parse(server_consts["LIMIT_ASK_ENERGY"]); }
    }

    /// <summary>
    /// Максимальное количество просьб энергии для друга
    /// </summary>
    public static int SC_LIMIT_ASK_ENERGY_FRIENDS
    {
        get { return int.Parse(server_consts["LIMIT_ASK_ENERGY_FRIENDS"]); }
    }

    /// <summary>
    /// Сколько можно отправить просьб 1 другу в течение суток
    /// </summary>
    public static int SC_LIMIT_UNIQUE_FRIEND_ANSWER
    {
        get { return int.Parse(server_consts["LIMIT_UNIQUE_FRIEND_ANSWER"]); }
    }

    /// <summary>
    /// Сколько можно отправить предметов в одной просьбе
    /// </summary>
    public static int SC_LIMIT_ITEMS_PER_ASK
    {
        get { return int.Parse(server_consts["LIMIT_ITEMS_PER_ASK"]); }
    }

    /// <summary>
    /// Раз в сколько секунд можно посылать просьбы
    /// </summary>
    public static int SC_LIMIT_ASK_INTERVAL
    {
        get { return int.Parse(server_consts["LIMIT_ASK_INTERVAL"]); }
    }

    /// <summary>
    /// Сколько секунд хранится просьба
    /// </summary>
    public static int SC_LIMIT_ASK_TTL
    {
        get { return int.Parse(server_consts["LIMIT_ASK_TTL"]); }
    }

    /// <summary>
    /// Lilobus: Default decor crafting time in seconds
    /// </summary>
    public static uint SC_SOCIAL_EVENT_MIN_TIME
    {
        get { return uint.Parse(server_consts["SOCIAL_EVENT_MIN_TIME"]); }
    }

    /// <summary>
    /// Количество грайнда, после которого будет push
    /// </summary>
    public static uint SC_PUSH_MIN_GRINDS_COUNT
    {
        get { return uint.Parse(server_consts["PUSH_MIN_GRINDS_COUNT"]); }
    }

    /// <summary>
    /// Параметры платежей для (Apple iOS) - строковый параметр
    /// </summary>
    public static string SC_IOS_PAYMENT_PARAMS
    {
        get { return server_consts["IOS_PAYMENT_PARAMS"]; }
    }

    /// <summary>
    /// ЗАПРЕЩЕННЫЕ СТРАНЫ ДЛЯ (Apple iOS) - строковый параметр 
    /// </summary>
    public static string SC_IOS_PAYMENT_COUNTRIES
    {
        get { return server_consts["IOS_PAYMENT_COUNTRIES"]; }
    }

    /// <summary>
    /// Соответствие идентификаторов игровых объектов и объектов в маркете - строковый параметр
    /// </summary>
    public static string SC_IOS_PAYMENT_IDS
    {
        get { return server_consts["IOS_PAYMENT_IDS"]; }
    }

    /// <summary>
    /// Параметры платежей для (Google Android) - строковый параметр
    /// </summary>
    public static string SC_ANDROID_PAYMENT_PARAMS
    {
        get { return server_consts["ANDROID_PAYMENT_PARAMS"]; }
    }

    /// <summary>
    /// Версия игрового клинта для которого рабоют все параметры
    /// </summary>
    public static string SC_CLIENT_APP_VERSION
    {
        get { return server_consts["CLIENT_APP_VERSION"]; }
    }

    /// <summary>
    /// Строка калбэков метрики контагента (iOS)
    /// </summary>
    public static string SC_IOS_PAYMENT_KONTAGENT
    {
        get { return server_consts["IOS_PAYMENT_KONTAGENT"]; }
    }

    /// <summary>
    /// Lilobus: Длительность скидки на крафт предметов в секундах
    /// </summary>
    public static int SC_CRAFT_DISCOUNT_DURATION
    {
        get { return int.Parse(server_consts["CRAFT_DISCOUNT_DURATION"]); }
    }

    /// <summary>
    /// Lilobus: Величина скидки на крафт предметов (0=без скидки, 1.0=100% скидка)
    /// </summary>
    public static float SC_CRAFT_DISCOUNT_VALUE
    {
        // Parsed with the invariant culture, so "0.5" reads the same whatever the device's locale.
        get { return float.Parse(server_consts["CRAFT_DISCOUNT_VALUE"], System.Globalization.CultureInfo.InvariantCulture); }
    }

    /// <summary>
    /// Список уровней которые могут выпадать в укомплектовке
    /// </summary>
    public static int SC_DECOR_TIMER_SHOW
    {
        get { return int.Parse(server_consts["DECOR_TIMER_SHOW"]); }
    }

    /// <summary>
    /// THM 2016 Event: Short inactivity period in seconds
    /// </summary>
    public static int SC_RETURN_TIME_SHORT
    {
        get { return int.Parse(server_consts["RETURN_TIME_SHORT"]); }
    }

    /// <summary>
    /// THM 2016 Event: Long inactivity period in seconds
    /// </summary>
    public static int SC_RETURN_TIME_LONG
    {
        get { return int.Parse(server_consts["RETURN_TIME_LONG"]); }
    }

    /// <summary>
    /// Время начала предоставления PUSH уведомлений  (в часах)
    /// </summary>
    public static int SC_NOTIFY_TIME_START
    {
        get { return int.Parse(server_consts["NOTIFY_TIME_START"]); }
    }

    /// <summary>
    /// Время окончания предоставления PUSH уведомлений (в часах)
    /// </summary>
    public static int SC_NOTIFY_TIME_STOP
    {
        get { return int.Parse(server_consts["NOTIFY_TIME_STOP"]); }
    }

    public static string BIRTH_LOCATION_ID
    {
        get { return server_consts["BIRTH_LOCATION_ID"]; }
    }

    #endregion

    #region Инициализация модели
    /// <summary>
    /// The value is stored as given; it is only checked when a getter parses it.
    /// </summary>
    public static void ChangeServerConst(string name, string value)
    {
        server_consts[name] = value;
        // Any change to a speed-up formula constant rebuilds speedUpLimits and speedUpPrices, so SpeedUpPrice sees the
        // new values. The int overload below does not trigger this rebuild.
        if (name.IndexOf("_SPEEDUP_FORMULA") != -1)
        {
            InitSpeedUpCoef();
        }
    }

    public static void ChangeServerConst(string name, int value)
    {
        // Stores the number as its decimal text, because all getters parse strings.
        server_consts[name] = string.Empty + value;
    }

    /// <summary>
    /// IsInit is set only at the end, so a failed bundle load returns early with IsInit still false
    /// and a later call tries again.
    /// </summary>
    public static void Init()
    {
        if (IsInit)
        {
            return;
        }

        Debug.Log ("Init Model");

		// These defaults are written before the bundle is read, so any bundle entry with the same
		// name overrides them.
		Model.server_consts ["RETURN_TIME_SHORT"] = "259200"; //3 days
		Model.server_consts ["RETURN_TIME_LONG"] = "604800";  //7 days
		Model.server_consts ["NOTIFY_TIME_START"] = "10";
		Model.server_consts ["NOTIFY_TIME_STOP"] = "22";


        MapGuid map_uid_serverid = AssetBundleManager.LoadAssetFromBundle<MapGuid>(Bundles.ModelBundlePath, "map_uid_serverid");
        ExpLevels exp_levels = AssetBundleManager.LoadAssetFromBundle<ExpLevels>(Bundles.ModelBundlePath, "exp_levels");
        ServerConsts server_consts = AssetBundleManager.LoadAssetFromBundle<ServerConsts>(Bundles.ModelBundlePath, "server_consts");

        // Reads the saved language before the locale is loaded at the end of Init.
        DEFAULT_LANGUAGE = PlayerPrefs.GetString("DEFAULT_LANGUAGE", DEFAULT_LANGUAGE);
        // The Unity object operators treat a missing or destroyed asset as false here.
        if (!map_uid_serverid || !exp_levels || ! server_consts)
        {
            Logging.Error("Do you check 'Import Resources'?"); 
            return; 
        }
        
           
        // The loop indexes container, ServerIds and Param1 with the same i as GUIDs, so each must
        // be at least as long. With container "box" and server id 7, the key is "box7", which is
        // what Get<BoxArtikulInfo>(7) looks up.
        for (int i = 0; i < map_uid_serverid.GUIDs.Length; ++i)
        {
            Model.map_serverid_uid [map_uid_serverid.container [i] + map_uid_serverid.ServerIds [i]] = map_uid_serverid.GUIDs [i];
            // If a GUID repeats, its later entry overwrites the earlier one.
            Model.map_uid_serverid [map_uid_serverid.GUIDs [i]] = (uint)map_uid_serverid.ServerIds [i];
            Model.map_uid_param1 [map_uid_serverid.GUIDs [i]] = (uint)map_uid_serverid.Param1[i];
        }

        // exp, level, serverBonusArtikulIDs and bonusGUIDs are read together at each index.
        for (int i = 0; i < exp_levels.exp.Length; ++i)
        {
            ExpLevel expLevel = new ExpLevel();
            expLevel.exp           = exp_levels.exp[i];
            expLevel.level         = exp_levels.level[i];
            expLevel.bonusArtikulID = (uint)exp_levels.serverBonusArtikulIDs[i];
            expLevel.bonusUID       = exp_levels.bonusGUIDs[i];

            Model.levels.Add(expLevel);
        }

        Debug.Log("Bundles.ModelBundlePath = " + Bundles.ModelBundlePath + ", Bundles.ServerConsts = " + Bundles.ServerConsts);
        // names and stringValues are paired by index.
        for (int i = 0; i < server_consts.names.Length; ++i)
        {
            Debug.Log("   " + server_consts.names[i] + " <- " + server_consts.stringValues[i]);
            Model.server_consts[server_consts.names[i]] = server_consts.stringValues[i];
        }

        // Needs both speed-up formula constants to be present; a missing one throws here.
        InitSpeedUpCoef();

        // Skips the load if the lazy locale property has already loaded one.
        if (_locale == null)
        {
            LoadLanguage();
        }

        IsInit = true;
    }

    /// <summary>
    /// The two lists are paired by index and trimmed to the shorter length. For example, limits
    /// "60,3600" and prices "1,10" give speedUpLimits {60,3600} and speedUpPrices {1,10}.
    /// </summary>
    static void InitSpeedUpCoef()
    {
        string[] limitParts = SC_PL_SPEEDUP_FORMULA_LIMIT.Split(new string[] {","  }, StringSplitOptions.RemoveEmptyEntries);
        string[] priceParts = SC_PL_SPEEDUP_FORMULA.Split(new string[] {","  }, StringSplitOptions.RemoveEmptyEntries);
        
        speedUpLimits = new int[Math.Min(limitParts.Length, priceParts.Length)];
        speedUpPrices = new int[Math.Min(limitParts.Length, priceParts.Length)];
        
        for (int i = 0; i < speedUpLimits.Length; i++)
        {
            // int.Parse throws on any part that is not a number, which leaves the tables partly
            // filled.
            speedUpLimits [i] = int.Parse(limitParts[i]);
            speedUpPrices [i] = int.Parse(priceParts[i]);
        }
    }

    #endregion

    #region Работа с Locale
    /// <summary>
    /// Both collections are replaced first, so a reload drops keys that AddLocale added earlier.
    /// Outside the editor, an English or Russian system language takes the place of
    /// DEFAULT_LANGUAGE. Any other system language keeps it, and if that locale asset is missing
    /// the load falls back to DEFAULT_LANGUAGE.
    /// </summary>
    public static void LoadLanguage()
    {
        string lang = DEFAULT_LANGUAGE;
        _locale = new Dictionary<string, string>();
        _locale_template = new HashSet<string>();

        if (!Application.isEditor)
        {
            if (Application.systemLanguage == SystemLanguage.English)
                lang = LANGS[0];

            if (Application.systemLanguage == SystemLanguage.Russian)
                lang = LANGS[1];
        }

        GameLocale loc = null;

        if (Application.isPlaying)
        {
            Logging.Info("Loading language '" + lang + "', System.SystemLanguage = " + Application.systemLanguage);
        }
        loc = AssetBundleManager.LoadFromModel<GameLocale>("locale_" + lang);
        
        if (loc == null)
        {
            if (Application.isPlaying)
            {
                Logging.Warn("Load language failed, fallback to DEFAULT_LANGUAGE (" + DEFAULT_LANGUAGE + ")");
            }
            loc = AssetBundleManager.LoadFromModel<GameLocale>("locale_" + DEFAULT_LANGUAGE);
        }

        if (loc != null)
        {
            if (loc.keys == null)
            {
                Logging.Warn("(loc.keys == null) for lang " + lang);
            }
            else if (loc.values == null)
            {
                Logging.Warn("(loc.values == null) for lang " + lang);
            }
            else
            {
                // keys and values are paired by index.
                for (int i = 0; i < loc.keys.Length; i++)
                {
                    AddLocale(loc.keys [i], loc.values [i]);
                }
            }
        } else
    		Debug.LogError ("Still no locale loaded");
    }

    private static void LoadExtraKeysFromNewLocaleAsset()
    {
        // Loads from Resources rather than the model bundle and adds these keys on top of the
        // current locale without clearing it.
        GameLocale loc = Resources.Load<GameLocale>("new_locale");
        if (loc != null)
        {
            for (int i = 0; i < loc.keys.Length; i++)
            {
                AddLocale(loc.keys[i], loc.values[i]);
            }
        }
    }

    public static void SetLanguage(string lang)
    {
        // The assignment inside the call both updates DEFAULT_LANGUAGE and saves it before the
        // reload.
        PlayerPrefs.SetString("DEFAULT_LANGUAGE", DEFAULT_LANGUAGE = lang);
        LoadLanguage();
    }
    #endregion

    public static int SpeedUpPrice(float seconds)
    {
        // Floors first, so 59.9 seconds is priced as 59.
        return SpeedUpPrice(Mathf.FloorToInt(seconds));
    }

    /// <summary>
    /// Any positive time up to the free time costs 0. Above the largest threshold the price is speedUpPrices
    /// of that last entry. Between two thresholds the price is interpolated linearly. For example,
    /// with speedUpLimits {60,3600} and speedUpPrices {1,10}, 1830 seconds gives 1 + 1770*9/3540 = 5.5, which rounds to
    /// 6. Below the first threshold the price is 1.
    /// </summary>
    public static int SpeedUpPrice(int seconds)
    {
        // Parsed on every call; a free time of 0 or less turns the free window off.
        int freeTime = int.Parse(SC_PL_SPEEDUP_FORMULA_FREE_TIME);
    
        if (freeTime > 0)
        {
            if (seconds <= freeTime)
            {
                return 0;
            }
        }

        float result = 0;
        // Zero or negative seconds stay at 0 when no free window catches them.
        if (seconds > 0)
        {
            result = 1;
            // Scans from the largest threshold down, and the first threshold strictly below
            // seconds picks the segment; only the last entry has no next point to interpolate
            // toward.
            for (int i = speedUpLimits.Length - 1; i >= 0; --i)
            {
                if (seconds > speedUpLimits [i])
                {
                    result = speedUpPrices [i];
                    if (i < speedUpLimits.Length - 1)
                    {
                        result += (float)((seconds - speedUpLimits [i]) * (speedUpPrices [i + 1] - speedUpPrices [i])) / (float)(speedUpLimits [i + 1] - speedUpLimits [i]);
                    }
                    break;
                }
            }
        }
        
        return Mathf.RoundToInt(result);
    }

	/// <summary>
	/// Get the specified key.
	/// </summary>
	/// <param name="key">Key.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T Get<T>(string key) where T : ReferenceInfo
    {
        // A key is loaded at most once; the result, null included, stays cached for every later
        // call.
        if (!artikuls.ContainsKey(key))
        {
            artikuls[key] = AssetBundleManager.LoadFromModelDatabase<T>(key);
            if (artikuls[key] == null)
            {
                Logging.Warn("Can't load from model artikul " + typeof(T).Name + " path " + key);
            }
        }

        // "as T" gives null if the cached asset was stored under this key as a different type.
        return artikuls[key] as T;
    }

    public static T Get<T>(uint id) where T : ReferenceInfo
    {
        // used to refer model templates (usually have guid), 
        // not to be serialized to data server-side
        string key = string.Empty;
        // A type missing from this switch gets an empty prefix, so the key is just the id digits.
        switch (typeof(T).Name)
        {
            case "BonusArtikulInfo":
                key = PREFIX_BONUS_ARTIKUL;
                break;
            case "RecipeInfo":
                key = PREFIX_RECIPE;
                break;
            case "GameItem":
                key = PREFIX_ITEM;
                break;
            case "LocationInfo":
                key = PREFIX_LOCATION;
                break;
            case "SceneInfo":
                key = PREFIX_SCENE;
                break;
            case "CraftInfo":
                key = PREFIX_CRAFT;
                break;
            case "GrindMapItemInfo":
                key = PREFIX_GRIND_MAP_ITEM;
                break;
            case "BoxArtikulInfo":
                key = PREFIX_BOX_ARTIKUL;
                break;
            case "BoxTypeInfo":
                key = PREFIX_BOX_TYPE;
                break;
            case "DecorArtikulInfo":
                key = PREFIX_DECOR_ARTIKUL;
                break;
            case "PlatoArtikulInfo":
                key = PREFIX_PLATO_ARTIKUL;
                break;
        }
        
        if (map_serverid_uid.ContainsKey(key + id))
        {
            return Model.Get<T>(map_serverid_uid[key + id]);
        }
        else
        {
            // On a miss, the error lists only the map keys that start with "loc", then the method
            // returns null.
            Logging.Error("map_serverid_uid doesn't contain " + key + id + ", map size: " + map_serverid_uid.Count
                          + ", keys\n" + String.Join("\n", map_serverid_uid.Keys.Select(k => k).Where(k => k.StartsWith("loc")).ToArray()));
        }

        return null;
    }

    /// <summary>
    /// Uses the same prefix mapping as Get&lt;T&gt;(uint) for only seven types, and returns the
    /// GUID without loading the asset.
    /// </summary>
    public static string GetUID<T>(uint id) where T : ReferenceInfo
    {
        // used to refer model templates (usually have guid), not to be serialized to data server-side
        string key = string.Empty;
        switch (typeof(T).Name)
        {
            case "BonusArtikulInfo":
                key = PREFIX_BONUS_ARTIKUL;
                break;
            case "RecipeInfo":
                key = PREFIX_RECIPE;
                break;
            case "GameItem":
                key = PREFIX_ITEM;
                break;
            case "LocationInfo":
                key = PREFIX_LOCATION;
                break;
            case "SceneInfo":
                key = PREFIX_SCENE;
                break;
            case "CraftInfo":
                key = PREFIX_CRAFT;
                break;
            case "GrindMapItemInfo":
                key = PREFIX_GRIND_MAP_ITEM;
                break;
        }
        
        if (map_serverid_uid.ContainsKey(key + id))
        {
            Debug.Log("Key + id = " + key + id + " serverid = " + map_serverid_uid[key + id]);
            return map_serverid_uid[key + id];
        }
        else
        {
            Logging.Error("map_serverid_uid doesn't contain " + key + id);
        }

        return null;
    }
    
    public static uint ServerID(string uid)
    {
        // A missing uid is logged, and then the indexer below throws KeyNotFoundException.
        if (!map_uid_serverid.ContainsKey(uid))
        {
            Debug.LogError("No uid found: " + uid);
        }
        return map_uid_serverid[uid];
    }

    public static bool HasServerID(string uid)
    {
        return map_uid_serverid.ContainsKey(uid);
    }

    public static uint ServerParam1(string uid)
    {
        // No check is made, so an unknown uid throws KeyNotFoundException.
        return map_uid_param1[uid];
    }
    
    public static uint HashUInt32(string uid1, string uid2 = "")
    {
        // Hashes the joined string, so ("ab","c") and ("a","bc") give the same value.
        return (uint)(uid1+uid2).GetHashCode();
    }

    public static string JoinUIDs(string uid1, string uid2)
    {
        return uid1+uid2;
    }

    public static string GetText(string key)
    {
        // An unknown key is returned as is. For a template, the text after each "#" up to the
        // first ";" is a nested key that is replaced by its own GetText result. For example, "Pay
        // #gui.money; now" becomes "Pay " + GetText("gui.money") + " now". A part without ";" is
        // put back with its "#", and any further ";" parts are joined back unchanged.
        if (locale.ContainsKey(key))
        {
            if(locale_template.Contains(key)) {
                key = locale[key];
                string[] a1 = key.Split(new string[] {"#"}, StringSplitOptions.None);
                key = a1[0];
                for(int i = 1; i < a1.Length; ++i)
                {
                    string[] a2 = a1[i].Split(new string[] {";"}, StringSplitOptions.None);
                    if(a2.Length <= 1) key += "#" + a2[0];
                    else key += GetText(a2[0]) + a2[1];
                    for(int j = 2; j < a2.Length; j++) {
                        key += ";" + a2[j];
                    }
                }
                return key;
            }
            return locale[key];
        }
        return key;
    }

    public static string GetText(string key, int value)
    {
        // A key that is not a template ignores value and goes through GetText(key). For a
        // template, the first "#" is replaced by value and the rest are joined back with "#".
        if(locale_template.Contains(key)) {
            key = locale[key];
            string[] a = key.Split(new string[] {"#"}, StringSplitOptions.None);
            key = a.Length <= 1 ? a[0] : a[0] + value + a[1];
            for(int i = 2; i < a.Length; i++) {
                key += "#" + a[i];
            }
            // "{a|b|c}" picks a plural form from value. If value mod 100 is 11 to 14, or its last
            // digit is 0 or 5 to 9, the third form is used; a last digit of 1 gives the first and
            // 2 to 4 gives the second. So 21 gives a, 3 gives b, and 12 gives c. Any count of
            // forms other than three leaves the text unchanged, braces included.
            a = key.Split(new string[] {"{"}, StringSplitOptions.None);
            if(a.Length > 1) {
                string[] a2 = a[1].Split(new string[] {"}"}, StringSplitOptions.None);
                a[1] = a2[1];
                a2 = a2[0].Split(new string[] {"|"}, StringSplitOptions.None);
                if(a2.Length == 3) {
                    value = Math.Abs(value) % 100;
                    if(value >= 11 && value <= 14) {
                        value = 0;
                    }
                    value = value % 10;
                    key = a[0] + a2[value == 1 ? 0 : value == 2 || value == 3 || value == 4 ? 1 : 2] + a[1];
                }
            }
            return key;
        }
        else {
            return GetText(key);
        }
    }

    public static void AddLocale (string key, string value)
    {
        // The single ellipsis character is stored as three dots.
        locale[key] = value.Replace("…", "...");
        // Any "#", also one at index 0, marks the key as a template.
        if (value.IndexOf("#") >= 0)
        {
            locale_template.Add (key);
        }
    }

    public static bool HasLocaleKey(string key)
	{
		return locale.ContainsKey (key);
	}

	public static bool HasLocaleValue(string value)
	{
		return locale.ContainsValue (value);
	}

    public static string FindLocaleKeyForValue(string value)
    {
        // First throws InvalidOperationException when no value matches; with duplicate values it
        // returns whichever match is enumerated first.
        return locale.Where(s => s.Value == value).First().Key;
    }

    public static int GetLevelByExp(int exp)
    {
        // With levels (0,1), (100,2) and (250,3), exp 150 first meets 250 and returns 3-1=2, while
        // exp 300 returns the last level, 3. This is correct only if levels are sorted by exp with
        // consecutive numbers, and an empty list throws in Last().
        IEnumerable <ExpLevel> list = levels.Where(s => s.exp > exp);
        if (list.Count () > 0)
        {
            return list.First().level - 1;
        }
        else
        {
            return levels.Last().level;
        }
    }

    #region Time format

    public static string TimeToString (double seconds, TimeFormat formatType = TimeFormat.TIME_HHMMSS)
    {
        // Every format returns "0" for zero or negative input.
        if (seconds <= 0)
        {
            return "0";
        }

        TimeSpan ts = TimeSpan.FromSeconds(seconds);
        
        string timeFormat = string.Empty;

        if (formatType == TimeFormat.TIME_HHMMSS)
        {
            // Hours are not wrapped at 24, so 90061 seconds gives "25:01:01"; "###00" pads to at
            // least two digits.
            timeFormat += Mathf.FloorToInt ((float)ts.TotalHours).ToString ("###00") + ":";
            timeFormat += ts.Minutes.ToString ("00") + ":";
            timeFormat += ts.Seconds.ToString ("00");
        } 

        else if (formatType == TimeFormat.TIME_HHMMorMMSS)
        {
            // 3725 seconds gives "01:02" (hours and minutes), while 125 seconds gives "02:05"
            // (minutes and seconds).
            if (Mathf.FloorToInt ((float)ts.TotalHours) > 0)
            {
                timeFormat += Mathf.FloorToInt((float)ts.TotalHours).ToString("###00") + ":";
                timeFormat += ts.Minutes.ToString("00");
            }
            else
            {
                timeFormat += ts.Minutes.ToString("00") + ":";
                timeFormat += ts.Seconds.ToString("00");
            }
        }

        else if (formatType == TimeFormat.TIME_HHh_MMm_SSs)
        {
            // Each shown unit is followed by its localized suffix and a space, so the result ends
            // in a space. Minutes are shown whenever hours are, so 3605 seconds gives hours 1,
            // minutes 0, seconds 5.
            if (ts.TotalDays >= 1)
            {
                timeFormat += Mathf.FloorToInt((float)ts.TotalDays).ToString("F0") + GetText("gui.day") + " ";
            }

            if (ts.Hours > 0)
            {
                timeFormat += ts.Hours.ToString() + GetText("gui.hour") + " ";
            }

            if (ts.Hours > 0 || ts.Minutes > 0)
            {
                timeFormat += ts.Minutes.ToString() + GetText("gui.minute") + " ";
            }

            if (ts.Seconds > 0)
            {
                timeFormat += ts.Seconds.ToString() + GetText("gui.second") + " ";
            }

        }

        else if (formatType == TimeFormat.TIME_HHh_MMm_or_MMm_SSs)
        {
            // Shows at most two units, counting from the first one that is non-zero. 90061 seconds
            // stops after day 1 and hour 1; 3725 stops after hour 1 and minute 2; 45 shows only
            // seconds.
            int groupCount = 0;

            if (ts.TotalDays >= 1)
            {
                groupCount++;
                timeFormat += Mathf.FloorToInt((float)ts.TotalDays).ToString("F0") + GetText("gui.day") + " ";
            }

            if (groupCount > 0 || ts.Hours > 0)
            {
                groupCount++;
                timeFormat += ts.Hours.ToString() + GetText("gui.hour") + " ";
            }

            if (groupCount == 2)
            {
                return timeFormat;
            }

            if (groupCount > 0 || ts.Minutes > 0)
            {
                groupCount++;
                timeFormat += ts.Minutes.ToString() + GetText("gui.minute") + " ";
            }

            if (groupCount == 2)
            {
                return timeFormat;
            }

            if (groupCount > 0 || ts.Seconds > 0)
            {
                groupCount++;
                timeFormat += ts.Seconds.ToString() + GetText("gui.second") + " ";
            }
        }
        else
        {
            // Any other format gives total seconds with one decimal, for example "12.5s".
            timeFormat = ts.TotalSeconds.ToString("#######0.0s");    
        }
        
        return timeFormat;         
    }

    #endregion

    #region сonvert ContagentProductPricing
    internal static uint GetBonusId(string productId)
    {
        // Looks up productId in the "id=value;id=value" list of IOS_PAYMENT_PARAMS and gives 0
        // when it is not found.
        return GetValueFromKeyValueList<uint>(productId, Model.SC_IOS_PAYMENT_PARAMS, ";", "=", "BonusId");
    }

    internal static int GetContagentProductPrice(string productId)
    {
        return GetValueFromKeyValueList<int>(productId, Model.SC_IOS_PAYMENT_KONTAGENT, ";", "=", "Kontagent");
    }

    static T GetValueFromKeyValueList<T>(string identifier, string listString, string valuesSeparator, string keyValueSeparator, string loggingContext)
        where T : struct, IConvertible // presumably this generic is meant to work with numbers only
    {
        // массив пар в виде "краткийАйдификаторИзСервера=значение"
        string[] pairs = listString.Split(new string[] { valuesSeparator }, StringSplitOptions.RemoveEmptyEntries);
   
        string val = null;
   
        foreach (string pair in pairs)
        {
            string[] keyValue = pair.Split('='); // токены "краткийАйдификаторИзСервера", "кол-во"
      
            if (keyValue.Length != 2)
            {
                Debug.Log("Can't parse price pair " + pair + " because it does not have the = sign. In list " + listString);
            }
            else
            {
                if (keyValue[0].Trim() == identifier.Trim())
                {
                    // сохраняем значение для дальнейшей обработки - конвертации в инт64
                    val = keyValue[1];
                }
            }
        }

        if (string.IsNullOrEmpty(val))
        {
            Logging.Warn(loggingContext + " item value not found for item " + identifier + " in str " + listString);
        }
        else
        {
            T res;
            if (GenericParser.TryParse<T>(val, out res))
            {
                return res;
            }
            else
            {
                Logging.Warn("Error parsing int " + val + " for " + loggingContext + " for item " + identifier + " in " + listString);
            }
        }

        // A missing identifier, or a value GenericParser.TryParse rejects, is logged and gives
        // default(T), which is 0 for numbers.
        return default(T);
    }
    #endregion
}
