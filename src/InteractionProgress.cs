/*
 * A timed interaction between one object and one item. The finish time is kept twice: completeAt
 * on the TrueTime.realtimeSinceStartup clock for this session, and in Storage as seconds since
 * 1970-01-01 under an "INTERACTION.object.item" key, so the timer outlives a restart. LoadOrCreate
 * turns a stored wall-clock time back into session time. Start, Boost and Cleanup update both
 * copies together.
 */
using UnityEngine;
using System;


public class InteractionProgress : IInteractionProgress {

    public string interactiveObjectUid;
    public string itemUid;
    /// <summary>
    /// -1 marks "not started". remainingTime is then already negative, so complete reads true
    /// before a start; started tells the two apart.
    /// </summary>
    public float completeAt = -1;
    /// <summary>
    /// Length of the interaction in seconds. It also divides the remaining time in value.
    /// </summary>
    public float interactionTime = 1;

    private bool _started;

    public InteractionProgress(string interactiveObjectUid, string itemUid)
    {
        this.interactiveObjectUid = interactiveObjectUid;
        this.itemUid = itemUid;
    }

    public InteractionProgress(string interactiveObjectUid, string itemUid, float completeAt)
    {
        this.interactiveObjectUid = interactiveObjectUid;
        this.itemUid = itemUid;
        this.completeAt = completeAt;
        this._started = true;

    }

    public bool started
    {
        get { return this._started; }
    }

    public bool complete
    {
        get { return this.remainingTime <= 0; }
    }

    public float value
    {
        get { return this.remainingTime / this.interactionTime; }
    }
    
    public Sprite sprite
    {
        get
        {
            return Reference.GetAsset<GameItem>(this.itemUid).sprite;
        }
    }

    string key
    {
        get
        {
            // Must stay the same format as the key built in LoadOrCreate, or saved timers would
            // not be found.
            return string.Format("INTERACTION.{0}.{1}", this.interactiveObjectUid, this.itemUid);
        }
    }

    public static InteractionProgress LoadOrCreate(string interactiveObjectUid, string itemUid)
    {
        string key = string.Format("INTERACTION.{0}.{1}", interactiveObjectUid, itemUid);
        if (Storage.HasKey(key))
        {
            var seconds = Convert.ToDouble(Storage.GetString(key, string.Empty));
            DateTime date = new DateTime(1970,1,1);
            date = date.AddSeconds(seconds);
            // Seconds from now to the saved finish. Example: a finish saved 100 s ahead gives an
            // end 100 s after the current session time. A finish already past gives a negative
            // value, so the interaction is complete.
            var completesAfter = (float)(date - DateTime.UtcNow).TotalSeconds;
            float end = TrueTime.realtimeSinceStartup + completesAfter;
            return new InteractionProgress(interactiveObjectUid, itemUid, end);
        }
        else{
            return new InteractionProgress(interactiveObjectUid, itemUid);
        }
    }

    public float remainingTime
    {
        get
        {
            return this.completeAt - TrueTime.realtimeSinceStartup;
        }
    }

    public void Start()
    {
        // The same finish moment in both clocks: wall-clock seconds since 1970 for Storage, and
        // session time for completeAt.
        double seconds = (DateTime.UtcNow.AddSeconds(interactionTime) - new DateTime(1970, 1, 1)).TotalSeconds;
        this.completeAt = TrueTime.realtimeSinceStartup + this.interactionTime;
		Storage.SetString(this.key, seconds.ToString());
        this._started = true;

    }

    public void Cleanup()
    {
        // Removes the saved time and returns to the not-started state.
        Storage.DeleteKey(this.key);
        this.completeAt = -1;
        this._started = false;
    }

    public void Boost()
    {
        var countedItem = ScriptableObject.CreateInstance<CountedItem>();
        // The price comes from the time still left and is paid in money before the timer is cut to
        // half a second.
        countedItem.count = Model.SpeedUpPrice(this.remainingTime);
        countedItem.gameItemUID = Model.MONEY_UID;

        Inventory.instance.RemoveItem<BoostTraffic>(countedItem.gameItem, countedItem.count, false)
            .WithSpecificSource(interactionTime.ToString())
            .WithCustomSubject("item_interaction")
            .WithSpecificSubject(key);
        this.completeAt = TrueTime.realtimeSinceStartup + 0.5f;
        double seconds = (DateTime.UtcNow.AddSeconds(0.5) - new DateTime(1970, 1, 1)).TotalSeconds;
		Storage.SetString(this.key, seconds.ToString());
    }
}
