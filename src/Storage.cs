using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Static facade over one IStorageBackend. Most members dereference backend without a check, so
/// SetBackend must run first. Ready, HasBackend, state, Reload and IsLocal work without a backend.
/// </summary>
public class Storage {
  /// <summary>
  /// Weak references do not keep progress objects alive. A collected entry reads as a miss and is
  /// fetched again.
  /// </summary>
  private static Dictionary<string, System.WeakReference> cache = new Dictionary<string, System.WeakReference>();

  static IStorageBackend backend;
  static event EventStorageReady readyHandlers;

  public static event EventStorageReady OnReady
  {
    add {
      readyHandlers += value;
    }
    remove {
      readyHandlers -= value;
    }
  }
  public static bool Ready
  {
    get {
      return (backend != null) && backend.Ready;
    }
  }

  public static bool isLocationChanged
  {
    get {
      return backend.isLocationChanged;
    }
  }
  public static bool HasBackend
  {
    get {
      return backend != null;
    }
  }
  /// <summary>
  /// Wait for backend ready
  /// </summary>
  public static IEnumerator WaitForReady()
  {
    while(!Ready) yield return new WaitForEndOfFrame();
  }
  /// <summary>
  /// Is local version without server ?
  /// </summary>
  public static bool IsLocal
  {
    get {
      // Always false.
      return false;
    }
  }
  /// <summary>
  /// Is new backend ?
  /// </summary>
  public static bool IsFirstRun
  {
    get {
      return backend.IsFirstRun;
    }
  }
  /// <summary>
  /// Handlers are never removed here, so each call raises OnReady to every subscriber again.
  /// </summary>
  public static void SetReady()
  {
    Debug.Log("Storage Initialized");
    if (readyHandlers != null) readyHandlers();
  }

  /// <summary>
  /// Set current storage backend
  /// </summary>
  public static void SetBackend(IStorageBackend newBackend)
  {
    // Init runs as soon as the backend is assigned. The progress cache is not cleared on a switch.
    backend = newBackend;
    BackendInit();
  }
  static void BackendInit()
  {
    backend.Init();
  }

  /// <summary>
  /// Get current user setting
  /// </summary>
  public static int GetInt(string key, int defaultValue = 0)
  {
    return backend.GetInt(key, defaultValue);
  }
  public static void SetInt(string key, int value)
  {
    backend.SetInt(key, value);
  }
  public static float GetFloat(string key, float defaultValue = 0)
  {
    return backend.GetFloat(key, defaultValue);
  }
  public static void SetFloat(string key, float value)
  {
    backend.SetFloat(key, value);
  }
  public static string GetString(string key, string defaultValue = "")
  {
    return backend.GetString(key, defaultValue);
  }
  /// <summary>
  /// Set current user setting
  /// </summary>
  public static void SetString(string key, string value)
  {
    backend.SetString(key, value);
  }
  public static bool GetBool(string key, bool defaultValue = false)
  {
    return backend.GetBool(key, defaultValue);
  }
  public static void SetBool(string key, bool value)
  {
    backend.SetBool(key, value);
  }
  /// <summary>
  /// Is key exists
  /// </summary>
  public static bool HasKey(string key)
  {
    return backend.HasKey(key);
  }
  /// <summary>
  /// Remove key from store
  /// </summary>
  public static void DeleteKey(string key)
  {
    backend.DeleteKey(key);
  }
  /// <summary>
  /// Request to start new game state
  /// </summary>
  public static IEnumerator NewGame()
  {
    // The cache is cleared first, so progress objects from the old state are never returned for
    // the new game.
    ResetCache();
    return backend.NewGame();
  }
  /// <summary>
  /// Reload userdata
  /// </summary>
  public static void Reload(bool isLoadingSave = false)
  {
    if (backend != null) {
      backend.Reload(isLoadingSave);
    } else {
      Logging.Warn("Backend not loaded in Storage.Reload");
    }
  }

  public static void Begin()
  {
    backend.Begin();
  }

  public static void Commit()
  {
    backend.Commit();
  }

  public static List<CountedItem> GetItems()
  {
    return backend.GetItems();
  }

  public static void AddItem(string uid, int count = 1)
  {
    backend.AddItem(uid, count);
  }

  public static void RemoveItem(string uid, int count = 1)
  {
    backend.RemoveItem(uid, count);
  }

  /// <summary>
  /// Give user bonus
  /// </summary>
  public static Bonus GiveBonus(string logic_uid, string argument_uid, string bonus_artikul_uid)
  {
    return backend.GiveBonus(logic_uid, argument_uid, bonus_artikul_uid);
  }

  /// <summary>
  /// Give a bonus from a quest, by quest UID and bonus UID. Will switch to next quest on completion
  /// </summary>
  /// <returns>The quest bonus.</returns>
  /// <param name="questUID">UID of parent quest</param>
  /// <param name="bonusUID">UID of bonus to be given</param>
  public static Bonus GiveQuestBonus (string questUID, string bonusUID)
  {
    return backend.GiveQuestBonus(questUID, bonusUID);
  }

  /// <summary>
  /// Give user badge bonus
  /// </summary>
  public static Bonus LevelUp(string bonus_artikul_uid)
  {
    return backend.LevelUp(bonus_artikul_uid);
  }

  public static void BuyEnergy()
  {
    backend.BuyEnergy();
  }

  public static CraftProgress CraftStart(string craft_engine_uid, string recipe_uid)
  {
    // The "CRAFT." and "LCRAFT." prefixes keep both kinds of progress apart in the one shared
    // dictionary.
    string key = "CRAFT."+craft_engine_uid;

    CraftProgress craft = backend.CraftStart(craft_engine_uid, recipe_uid);
    // Replaces any cached progress for this engine with the fresh one.
    cache[key] = new System.WeakReference(craft);

    return craft;
  }

  public static CraftProgress GetCraftProgress(string craft_engine_uid)
  {
    string key = "CRAFT."+craft_engine_uid;

    // The target is read once: a live check before a second read could see it collected between.
    CraftProgress craft = cache.ContainsKey(key) ? cache[key].Target as CraftProgress : null;
    if (craft != null) {
      return craft;
    }
    else {
      // A null result is stored too, but it reads back as a miss, so the next call asks the
      // backend again.
      craft = backend.GetCraftProgress(craft_engine_uid);
      cache[key] = new System.WeakReference(craft);
      return craft;
    }
  }

  public static LilobusCraftProgress GetLilobusCraftProgress(string boxArtikulUID)
  {
    string key = "LCRAFT."+boxArtikulUID;
    // On a hit the cached object is refreshed with Update. On a miss it is built locally, without
    // calling the backend.
    LilobusCraftProgress craft = cache.ContainsKey(key) ? cache[key].Target as LilobusCraftProgress : null;
    if (craft != null) {
      // Update cached data
      craft.Update();
      return craft;
    }
    else {
      craft = new LilobusCraftProgress(boxArtikulUID);
      cache[key] = new System.WeakReference(craft);
      return craft;
    }
  }

  public static void SaveBoxPosition(LilobusBox box)
  {
    backend.SaveBoxPosition(box);
  }

  public static void ResetCache()
  {
    cache.Clear();
  }

  public static List<CountedItem> CraftStop(string craft_engine_uid, string recipe_uid)
  {
    return backend.CraftStop(craft_engine_uid, recipe_uid);
  }

  public static void CraftSpeedUp(string craft_engine_uid, string recipe_uid, float remainingTime)
  {
    backend.CraftSpeedUp(craft_engine_uid, recipe_uid, remainingTime);
  }

  public static void BuyIngridients(string itemArtikulUID, int count)
  {
    backend.BuyIngridients(itemArtikulUID, count);
  }

  public static void BuyAllIngridientsWithDiscount(string recipeUID)
  {
    backend.BuyAllIngridientsWithDiscount(recipeUID);
  }

  public static void SetLocationAsGrind()
  {
    backend.SetLocationAsGrind();
  }

  // Lilobus interface

  /// <summary>
  /// Put decor from inventory to storage.
  /// </summary>
  public static void LilobusDecorPutToBox(BoxArtikulInfo box)
  {
    backend.LilobusDecorPutToBox(box);
  }

  /// <summary>
  /// Put decor to hero room/scene from inventory
  /// </summary>
  public static void LilobusDecorPutToScene(BoxArtikulInfo box, DecorArtikulInfo decor)
  {
    backend.LilobusDecorPutToScene(box, decor);
  }

  /// <summary>
  /// Step 1 - Set decor status as in progress and remove it from previous location
  /// </summary>
  public static void LilobusDecorCraftStart(BoxArtikulInfo box, DecorArtikulInfo decor)
  {
    backend.LilobusDecorCraftStart(box, decor);
  }

  /// <summary>
  /// Step 2 - Set decor status as completed. Should be available
  /// in current location after server request completes.
  /// </summary>
  public static void LilobusDecorCraftEnd(DecorArtikulInfo decor)
  {
    backend.LilobusDecorCraftEnd(decor);
  }

  /// <summary>
  /// Step 3 - Speed up crafting
  /// </summary>
  public static void LilobusDecorCraftSpeedUp(DecorArtikulInfo decor)
  {
    backend.LilobusDecorCraftSpeedUp(decor);
  }

  /// <summary>
  /// Gets current scene info
  /// </summary>
  /// <returns>The current scene.</returns>
  public static SceneInfo GetCurrentScene()
  {
    // A null default tells a missing key apart from a stored value. A missing or unknown uid falls
    // back to the fixed scene asset.
    string scene_uid = backend.GetString("CURRENT_SCENE_UID", null);
    SceneInfo info = null;
    if (scene_uid != null) {
      info = Reference.GetAsset<SceneInfo>(scene_uid);
    }
    if (info == null) {
      return Reference.GetAsset<SceneInfo>("264DFE75-D467-4729-A5CE-61E161A3F973");
    } else {
      return info;
    }
  }

  public static string locationUID {
    get {
      return backend.userLocationUID;
    }

    set {
      backend.userLocationUID = value;
      // Set where the game confirms a change of location: the location reached gets its grind time.
      SetLocationAsGrind();
    }
  }

  public static UserState user {
    get {
      return backend.user;
    }
  }

  public static List<SceneInfo> lilobusScenes {
    get {
      return backend.lilobusScenes;
    }
  }

  public static List<LilobusBox> lilobusBoxes {
    get {
      return backend.lilobusBoxes;
    }
  }

  public static List<LilobusDecor> lilobusDecors {
    get {
      return backend.lilobusDecors;
    }
  }

  public static float secondsToNextEnergy {
    get {
      return backend.secondsToNextEnergy;
    }
    set {
      backend.secondsToNextEnergy = value;
    }
  }

  /// <summary>
  /// Run custom request
  /// </summary>
  public static void DoRequest(StorageRequest request, StorageRequestAnswer onDone = null)
  {
    // onDone is multicast, so a request passed in twice with callbacks calls each callback.
    if (onDone != null) {
      request.onDone += onDone;
    }
    backend.DoRequest(request);
  }

  public static string socialBindLogin {
    get {
      return backend.socialBindLogin;
    }

    set {
      backend.socialBindLogin = value;
    }
  }

  public static StorageState state {
    get {
      // Reports WAIT until a backend is set.
      return (backend == null) ? StorageState.WAIT : backend.state;
    }
  }

  public static bool isDisconnected
  {
    get {
      return backend.isDisconnected;
    }
  }

  public static bool IsCommit
  {
    get {
      return backend.IsCommit;
    }
  }

  public static double timeNow {
    get {
      return backend.timeNow;
    }
  }

  public static void ClearAppFiles()
  {
    backend.ClearAppFiles();
  }

  public static List<ABTestInfo> userABTests
  {
    get {
      return backend.userABTests;
    }
  }

  public static void TransactionSave(string info)
  {
    backend.TransactionSave(info);
  }

  public static void TransactionClear(string info)
  {
    backend.TransactionClear(info);
  }

  public static void AddVars(byte[] userStateBlock)
  {
    // A null block is ignored instead of reaching the backend.
    if (userStateBlock != null) {
      backend.AddVars(userStateBlock);
    }
  }

  public static bool isIdle
  {
    get {
      return backend.isIdle;
    }
  }

  public static void ForceSync()
  {
    backend.ForceSync();
  }

  public static void UpdateLilobusBox(uint boxArtikulId, uint nextCollectionTime)
  {
    backend.UpdateLilobusBox(boxArtikulId, nextCollectionTime);
  }
}
