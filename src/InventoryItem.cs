/*
 * Splits one item's count into buckets keyed by a uint source type, and persists each bucket in
 * Storage under "inv"+type+"_"+uid, with a comma list of the used types under "inv"+uid. Setting
 * gameItemUID loads the buckets, count is their sum, and setting count puts the difference into
 * the bonus bucket. RemoveAndSave moves units into an untracked copy whose changes stay out of
 * Storage, draining bonus, drop, craft and ask first and then any other bucket.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class InventoryItem : CountedItem
{
	public const uint TYPE_BONUS = uint.MaxValue - 1;
	public const uint TYPE_DROP = uint.MaxValue - 2;
	public const uint TYPE_CRAFT = uint.MaxValue - 3;
	public const uint TYPE_GRIND = uint.MaxValue - 4;
	public const uint TYPE_ASK = uint.MaxValue - 5;
	public const uint TYPE_SYSTEM = uint.MaxValue - 1;

    public const uint TYPE_DEFAULT = TYPE_BONUS;
	public const uint REAL_MULTIPLY = 12600;
	private Dictionary<uint, int> typeCount = new Dictionary<uint, int>();
	/// <summary>
	/// This is false only on detached copies made by MakeUntracked, so their buckets live only in
	/// memory.
	/// </summary>
	private bool storageChange = true;

	
	public override string gameItemUID
	{
		get
		{
			return base.gameItemUID;
		}

        set
        {
            if (typeCount.Count > 0)
            {
                Debug.LogError("Impossible change itemUID in full inventory item!");
                return;
            }
			base.gameItemUID = value;
			
			string[] keys = Storage.GetString("inv" + value, ",").Split(new[] {","}, StringSplitOptions.RemoveEmptyEntries);
			foreach (string key in keys)
			{
				// Types are stored as signed ints, so TYPE_BONUS is written as -2 and parsing then
				// casting turns it back into uint.MaxValue - 1; empty entries from the surrounding
				// commas are skipped.
				typeCount[(uint) int.Parse(key)] = Storage.GetInt("inv" + key + "_" + value, 0);
			}
		}
	}

	public override int count
	{
	    get { return new System.Collections.Generic.List<KeyValuePair<uint, int>>(typeCount).Sum(t => t.Value); }
	    set
		{
			// Example: bonus 2 and drop 3 give a count of 5, and setting count to 4 sets bonus to
			// 2 + 4 - 5 = 1.
			CountSet(TYPE_BONUS, CountGet(TYPE_BONUS) + value - count);
		}
	}
	
	public int CountGet(uint type)
	{
		if (typeCount.ContainsKey(type))
		{
			return typeCount[type];
		}
		return 0;
	}
	
	public void CountSet(uint type, int val)
	{
		if (string.IsNullOrEmpty(gameItemUID))
		{
			Debug.LogError("Impossible set count, inventory item is not ininitialized!");
			return;
		}
		if (storageChange)
		{
			Storage.Begin();
			if ( !typeCount.ContainsKey(type))
			{
				var listStored = Storage.GetString("inv" + gameItemUID, ",");
				// A type is appended only if ",type," is not already found in the list, so each
				// type is listed once.
				if (listStored.IndexOf("," + (int) type + ",") == -1)
				{
					Storage.SetString("inv" + gameItemUID, listStored + ((int) type) + ",");
				}
			}
			Storage.SetInt("inv" + (int) type + "_" + gameItemUID, val);
			Storage.Commit();
		}
		typeCount[type] = val;
	}
	
	public void CountAdd(uint type, int val)
	{
		if (val != 0)
		{
            Debug.Log("Count get of " + type + " = " + CountGet(type));
            CountSet(type, CountGet(type) + val);
		}
	}
	
	public int countBonus
	{
		get
		{
			return CountGet(TYPE_BONUS);
		}
		set
		{
			CountSet(TYPE_BONUS, value);
		}
	}
	
	public int countDrop
	{
		get
		{
			return CountGet(TYPE_DROP);
		}
		set
		{
			CountSet(TYPE_DROP, value);
		}
	}
	
	public int countCraft
	{
		get
		{
			return CountGet(TYPE_CRAFT);
		}
		set
		{
			CountSet(TYPE_CRAFT, value);
		}
	}
	
	public int countAsk
	{
		get
		{
			return CountGet(TYPE_ASK);
		}
		set
		{
			CountSet(TYPE_ASK, value);
		}
	}
	
	public int countBuy
	{
	    // The named types sit just below uint.MaxValue, above this threshold, so only buy buckets
	    // are summed here.
	    get { return new System.Collections.Generic.List<KeyValuePair<uint, int>>(typeCount).Where(t => t.Key < 0xFFFFFF00).Sum(t => t.Value); }
	}


	//potential realValue when all amount will be bought for real 
	public static uint TypeBuy(uint crystalsCount, decimal realCost)
	{
		// Example: TypeBuy(100, 6) gives 100 * 12600 / 6 = 210000, which is used as the key of a
		// buy bucket.
		return (uint) (crystalsCount*REAL_MULTIPLY/realCost);
	}

	public decimal realValue
	{
		get
		{
		    // Each buy bucket adds count * 12600 / key, so 100 units under the key 210000 add 6.
		    return new System.Collections.Generic.List<KeyValuePair<uint, int>>(typeCount).Where(t => t.Key < 0xFFFFFF00).Sum(t => REAL_MULTIPLY * t.Value / (decimal)t.Key);
		}
	}

	public override void Remove(int removeCount = 1)
	{
		Debug.LogError("Remove don't allowed. Use RemoveAndSave instead.");
	}
	
	public InventoryItem RemoveAndSave(int removeCount = 1)
	{
		InventoryItem detached = ScriptableObject.CreateInstance<InventoryItem>();
		detached.MakeUntracked(gameItemUID);
		// Each stage moves a whole bucket to the copy and writes back any leftover once the
		// request is covered. With bonus 2, drop 5 and 4 removed, bonus goes to 0, removeCount
		// reaches -3, drop is set to 3 and the copy keeps 2 drop.
		if (countBonus > 0)
		{
			detached.countBonus = countBonus;
			removeCount -= countBonus;
			if (removeCount <= 0)
			{
				countBonus = -removeCount;
				detached.countBonus -= countBonus;
				return detached;
			}
			countBonus = 0;
		}
		if (countDrop > 0)
		{
			detached.countDrop = countDrop;
			removeCount -= countDrop;
			if (removeCount <= 0)
			{
				countDrop = -removeCount;
				detached.countDrop -= countDrop;
				return detached;
			}
			countDrop = 0;
		}
		if (countCraft > 0)
		{
			detached.countCraft = countCraft;
			removeCount -= countCraft;
			if (removeCount <= 0)
			{
				countCraft = -removeCount;
				detached.countCraft -= countCraft;
				return detached;
			}
			countCraft = 0;
		}
		if (countAsk > 0)
		{
			detached.countAsk = countAsk;
			removeCount -= countAsk;
			if (removeCount <= 0)
			{
				countAsk = -removeCount;
				detached.countAsk -= countAsk;
				return detached;
			}
			countAsk = 0;
		}

	    // The keys are copied first because CountSet writes into typeCount during the loop, and
	    // the order follows dictionary enumeration.
	    foreach (var key in typeCount.Keys.ToArray())
	    {
	        if (typeCount[key] > 0)
	        {
	            detached.CountSet(key, typeCount[key]);
	            removeCount -= typeCount[key];
	            if (removeCount <= 0)
	            {
	                CountSet(key, -removeCount);
	                detached.CountSet(key, detached.CountGet(key) - CountGet(key));
	                return detached;
	            }
	            CountSet(key, 0);
	        }
	    }

		// If the request exceeds the total, every unit ends up in the copy.
		return detached;
	}
	
	private void MakeUntracked(string uid)
	{
		storageChange = false;
		// The base UID is set directly to skip the setter's Storage load.
		base.gameItemUID = uid;
		typeCount = new Dictionary<uint, int>();
	}
}
