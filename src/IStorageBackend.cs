/*
 * Declares the storage backend as one partial interface in four regions: typed key-value settings,
 * save-game control, items, bonuses and crafting; local state such as readiness, energy, social
 * login and transactions; Lilobus scenes, boxes and decors; and network sync. C# merges the
 * partial declarations into a single interface, so an implementer must supply the members of every
 * region.
 */
using System.Collections;
using System.Collections.Generic;

#region Storage

public partial interface IStorageBackend
{
    #region Value

    /// <summary>
    /// Values come as typed get/set pairs keyed by string, and each getter also takes a default of
    /// its own type.
    /// </summary>
    int GetInt(string key, int defaultValue);
    void SetInt(string key, int value);

    float GetFloat(string key, float defaultValue);
    void SetFloat(string key, float value);

    string GetString(string key, string defaultValue);
    void SetString(string key, string value);

    bool GetBool(string key, bool defaultValue);
    void SetBool(string key, bool value);

    bool HasKey(string key);
    void DeleteKey(string key);

    #endregion

    #region Save Game

    /// <summary>
    /// NewGame returns an IEnumerator, so a caller can run it as a Unity coroutine across frames.
    /// </summary>
    IEnumerator NewGame();
    void Reload(bool isLoadingSave);

    /// <summary>
    /// Begin and Commit take no arguments and return nothing, so any state between them lives in
    /// the implementation.
    /// </summary>
    void Begin();
    void Commit();

    string userLocationUID { get; set; }

    #endregion

    #region Items

    List<CountedItem> GetItems();

    /// <summary>
    /// count defaults to 1, so a call with only a uid passes a single unit.
    /// </summary>
    void AddItem(string uid, int count = 1);
    void RemoveItem(string uid, int count = 1);

    #endregion

    #region Bonus Artikuls

    Bonus GiveBonus(string logic_uid, string argument_uid, string bonus_artikul_uid);

    Bonus GiveQuestBonus(string questUID, string bonusUID);

    Bonus LevelUp(string bonus_artikul_uid);

    #endregion

    #region Craft

    CraftProgress CraftStart(string craft_engine_uid, string recipe_uid);

    /// <summary>
    /// CraftStop returns a list of CountedItem, the same type that GetItems returns.
    /// </summary>
    List<CountedItem> CraftStop(string craft_engine_uid, string recipe_uid);

    /// <summary>
    /// The caller supplies the remaining craft time as a float.
    /// </summary>
    void CraftSpeedUp(string craft_engine_uid, string recipe_uid, float remainingTime);

    CraftProgress GetCraftProgress(string craft_engine_uid);

    #endregion

    #region Signals

    void BuyIngridients(string itemArtikulUID, int count);

    void BuyAllIngridientsWithDiscount(string itemArtikulUID);

    #endregion
}

#endregion

#region Storage Local

public partial interface IStorageBackend
{
    void Init();

    bool Ready { get; }

    // --- Energy
    void BuyEnergy();
    float secondsToNextEnergy { get; set; }

    /// <summary>
    /// timeNow is a read-only double, while secondsToNextEnergy above can also be set.
    /// </summary>
    double timeNow { get; }

    // --- Social
    string socialBindLogin { get; set; }
    void DoRequest(StorageRequest request);

    StorageState state { get; }
    bool isLocationChanged { get; }
    bool IsFirstRun { get; }
    bool IsCommit { get; }
    bool isDisconnected { get; }

    void ClearAppFiles();
    UserState user { get; }
    void SetLocationAsGrind();

    List<ABTestInfo> userABTests { get; }

    void TransactionSave(string info);
    void TransactionClear(string info);
}
#endregion

#region Storage Lilobus

public partial interface IStorageBackend
{

    List<SceneInfo> lilobusScenes { get; }
    List<LilobusBox> lilobusBoxes { get; }
    List<LilobusDecor> lilobusDecors { get; }

    void LilobusDecorPutToBox(BoxArtikulInfo box);

    void LilobusDecorPutToScene(BoxArtikulInfo box, DecorArtikulInfo decor);
    void LilobusDecorCraftStart(BoxArtikulInfo box, DecorArtikulInfo decor);
    void LilobusDecorCraftEnd(DecorArtikulInfo decor);
    void LilobusDecorCraftSpeedUp(DecorArtikulInfo decor);

    /// <summary>
    /// Takes user state as a raw byte block rather than typed values.
    /// </summary>
    void AddVars(byte[] userStateBlock);

}
#endregion

#region Storage Network
public partial interface IStorageBackend
{
    bool isIdle { get; }

    void SaveBoxPosition(LilobusBox box);

    void ForceSync();

    /// <summary>
    /// Box ID and next collection time are passed as unsigned integers.
    /// </summary>
    void UpdateLilobusBox(uint boxArtikulId, uint nextCollectionTime);
}
#endregion
