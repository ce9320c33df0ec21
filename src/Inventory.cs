/*
 * Keeps the player's item counts in a dictionary keyed by item UID, loaded from Storage once
 * Storage is ready. AddItem and RemoveItem update the counts, with mana capped at the
 * mana-capacity item, and can write the change to Storage. Each change is announced through
 * ItemAdded or ItemRemoved, whose callbacks run as coroutines on this component. Every call
 * returns an ItemTraffic of the type the caller asks for, set up with the item and its change.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using StateMachine.Action;

[AddComponentMenu("")]
[DoNotRequirePrefab]
public class Inventory : Singleton<Inventory>
{
	public delegate IEnumerator InventoryChangedCallback(InventoryChangedEventArgs args);

	public class InventoryChangedEvent
	{
		/// <summary>
		/// Because this is a HashSet, a callback added twice still runs only once per Invoke.
		/// </summary>
		private HashSet<InventoryChangedCallback> delegates = new HashSet<InventoryChangedCallback>();

		public void Add(InventoryChangedCallback cb)
		{
			delegates.Add(cb);
		}

		public void Remove(InventoryChangedCallback cb)
		{
			delegates.Remove(cb);
		}

		public void Invoke(InventoryChangedEventArgs args)
		{
			Inventory inv = Singleton<Inventory>.instance;

			HashSet<InventoryChangedCallback> newDelegates = new HashSet<InventoryChangedCallback>();
			// Each callback starts as a coroutine on the Inventory component, so Invoke does not
			// wait for callbacks to finish, and null entries are dropped from the rebuilt set.
			foreach (var del in delegates)
			{
				if (del != null)
				{
					inv.GetComponent<MonoBehaviour>().StartCoroutine(del(args));
					newDelegates.Add(del);
				}
			}
			delegates = newDelegates;
		}

		public static InventoryChangedEvent operator +(InventoryChangedEvent ev, InventoryChangedCallback cb)
		{
			ev.Add(cb);
			return ev;
		}

		public static InventoryChangedEvent operator -(InventoryChangedEvent ev, InventoryChangedCallback cb)
		{
			ev.Remove(cb);
			return ev;
		}
	}

	public InventoryChangedEvent ItemAdded = new InventoryChangedEvent();
	public InventoryChangedEvent ItemRemoved = new InventoryChangedEvent();

	private bool showInventory = false;
	private Dictionary<string, CountedItem> items = new Dictionary<string, CountedItem>();

	public IEnumerator Start()
	{
		// Storage readiness is polled once per frame, and the statistics events are set up only
		// after the items are loaded.
		while (!Storage.Ready)
		{
			yield return new WaitForEndOfFrame();
		}
		SetItems(Storage.GetItems());
		RemoteStatistic.InitInventoryEvents();
		yield break;
	}

	/// <summary>
	/// This is a lazy iterator over the live dictionary, so changing the inventory while
	/// enumerating it makes the enumeration throw.
	/// </summary>
	public static IEnumerable<CountedItem> Items
	{
		get
		{
			foreach (var item in Singleton<Inventory>.instance.items.Values)
			{
				yield return item;
			}
		}
	}

	//Add Item
	public T AddItem<T>(GameItem item, int count = 1, bool notify = true, IInventoryChangeProcess process = null) where T : ItemTraffic
	{
		return AddItem<T>(item.InstanceUID, count, notify, process);
	}

	public T AddItem<T>(string itemUID, int count = 1, bool notify = true, IInventoryChangeProcess process = null) where T : ItemTraffic
	{
		CountedItem item = ScriptableObject.CreateInstance<CountedItem>();
		item.gameItemUID = itemUID;
		item.count = count;
		return AddItem<T>(item, notify, process);
	}

	public T AddItem<T>(CountedItem item, bool notify = true, IInventoryChangeProcess process = null) where T : ItemTraffic
	{
		// The traffic is set up with the requested change before the inventory is updated.
		T itemTraffic = System.Activator.CreateInstance(typeof(T)) as T;
		itemTraffic.Setup(item.gameItem, item.count);

		if (items.ContainsKey(item.gameItemUID))
		{
			CountedItem i = items[item.gameItemUID];
			i.count = i.count + item.count;
		}
		else
		{
			items[item.gameItemUID] = ScriptableObject.CreateInstance<CountedItem>();
			items[item.gameItemUID].gameItemUID = item.gameItemUID;
			items[item.gameItemUID].count = item.count;
		}

		//mana capacity
		if (item.gameItemUID == Model.MANA_UID && items.ContainsKey(Model.MANA_CAP_UID) && items[item.gameItemUID].count > items[Model.MANA_CAP_UID].count)
		{
			// Example with a cap of 10, 8 held and 5 added: the held count becomes 13, item.count
			// shrinks to 5 - 3 = 2 and the held count ends at 10. The caller's CountedItem is
			// changed by this.
			item.count -= items[item.gameItemUID].count - items[Model.MANA_CAP_UID].count;
			// The traffic is set up again with the capped change, on the count held before it.
			items[item.gameItemUID].count = items[Model.MANA_CAP_UID].count - item.count;
			itemTraffic.Setup(item.gameItem, item.count);
			items[item.gameItemUID].count = items[Model.MANA_CAP_UID].count;
		}

		// Passing notify false skips the Storage write, as SetItems does while loading, but
		// listeners are told either way.
		if (notify)
		{
			Storage.AddItem(item.gameItemUID, item.count);
		}

		ItemAdded.Invoke(new InventoryChangedEventArgs(items[item.gameItemUID], item.count, process, itemTraffic));
		return itemTraffic;
	}


    //Remove Item
    public T RemoveItem<T>(GameItem item, int count = 1, bool notify = true) where T : ItemTraffic
    {
        T itemTraffic = System.Activator.CreateInstance(typeof(T)) as T;

        CountedItem i;
        if ( !items.TryGetValue(item.InstanceUID, out i))
        {
            itemTraffic.Setup(item, 0);
            return itemTraffic;
        }

        // The traffic records only what was actually held: holding 3 and removing 5 gives -3, the
        // count clamps to 0 and the entry is removed.
        itemTraffic.Setup(item, -Mathf.Min(i.count, count));

        i.count = Mathf.Max(0, i.count - count);

        if (i.count == 0)
        {
            items.Remove(item.InstanceUID);
        }

        if (notify)
        {
            Storage.RemoveItem(item.InstanceUID, count);
        }

        ItemRemoved.Invoke(new InventoryChangedEventArgs(i, count, null, itemTraffic));
        return itemTraffic;
    }


	public bool HasItem(GameItem item, int count = 1)
	{
		// A missing UID returns false even when the requested count is 0.
		if (!items.ContainsKey(item.InstanceUID))
		{
			return false;
		}
		return items[item.InstanceUID].count >= count;
	}

	public bool HasItem(CountedItem item)
	{
		return HasItem(item.gameItem, item.count);
	}

    //How much item left to buy
    public Price GetIngridientCost(CountedItem item)
    {
        CountedItem countedItem;
        // When the item is held, the held entry's cost is subtracted from the required cost;
        // otherwise the full cost is returned.
        if (items.TryGetValue(item.gameItemUID, out countedItem))
        {
            return item.cost - countedItem.cost;
        }
        return item.cost;
    }

    public CountedItem GetItem(string uid)
    {
        CountedItem countedItem;
        if (items.TryGetValue(uid, out countedItem))
        {
            return countedItem;
        }

        // For a missing UID, a fresh zero-count item is returned but not stored, so changing it
        // does not touch the inventory.
        CountedItem item = ScriptableObject.CreateInstance<CountedItem>();
        item.gameItemUID = uid;
        item.count = 0;
        return item;
    }

    public List<CountedItem> GetAllItems()
	{
		List<CountedItem> it = new List<CountedItem>();
		foreach (string k in items.Keys)
		{
			it.Add(items[k]);
		}
		return it;
	}

    public List<CountedItem> GetInventoryItems()
    {
        List<CountedItem> it = new List<CountedItem>();

        foreach (string k in items.Keys)
	    {
			//do not display
			if (k == Model.ENERGY_UID || k == Model.ENERGYMAX_UID || k == Model.EXP_UID || k == Model.MONEY_UID || k == Model.MANA_UID || k == Model.MANA_CAP_UID)
			     continue;
			// Besides the listed resource UIDs, entries with zero or negative counts are also left
			// out.
			if (items[k].count <= 0)
                continue;

			it.Add(items[k]);
        }
        return it;
    }

    public bool HasItems(IEnumerable<CountedItem> requiredItems)
    {
        // A null list counts as satisfied, as does an empty one.
        if (requiredItems == null)
        {
            return true;
        }
        foreach (CountedItem item in requiredItems)
        {
            if (!HasItem(item))
            {
                return false;
            }
        }
        return true;
    }

	private void SetItems(List<CountedItem> newItems)
	{
		// The dictionary is replaced, then each fresh entry is brought to its stored count through
		// AddItem or RemoveItem with notify false, so listeners hear about loaded items without
		// anything being written back to Storage.
		items = new Dictionary<string, CountedItem>();
		foreach (CountedItem item in newItems)
		{
			items[item.gameItemUID] = ScriptableObject.CreateInstance<CountedItem>();
			items[item.gameItemUID].gameItemUID = item.gameItemUID;
			if (items[item.gameItemUID].count < item.count)
			{
				AddItem<UntrackableTraffic>(item.gameItemUID, item.count - items[item.gameItemUID].count, false);
			}
			else if (items[item.gameItemUID].count > item.count)
			{
				RemoveItem<UntrackableTraffic>(item.gameItem, items[item.gameItemUID].count - item.count, false);
			}
			else if (item.count != 0)
			{
				// When the counts already match and are nonzero, ItemAdded is raised directly,
				// with no traffic.
				ItemAdded.Invoke(new InventoryChangedEventArgs(items[item.gameItemUID], items[item.gameItemUID].count, null, null));
			}
		}
	}
}
