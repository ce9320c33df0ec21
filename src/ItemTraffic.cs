/*
 * Builds a statistics event for an inventory change, recording the resulting balance. For money it
 * also records which of three buckets (bonus, drop, buy) the amount came from or went to. The
 * bucket totals live in one static array shared by every instance; the first Setup loads them from
 * Storage, migrating older per-source keys once, and each change writes them back. Subclasses must
 * set source before calling Setup, because receiving money picks its bucket from source.
 * PostSerialize adds the balance and the bucket amounts to the event payload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ItemTraffic : StatisticsInfo {
	bool trackMoney;
	
	private int balance;
	private uint bonus;
	private uint drop;
	private uint buy;
	/// <summary>
	/// Running totals indexed 0 bonus, 1 drop, 2 buy; the array stays null until the first
	/// InitTracking.
	/// </summary>
	private static uint[] moneyTracking;
	static ItemTraffic() {
	}

	public virtual void Setup(GameItem item, int change) {
		InitTracking();
		CountedItem countedItem = Inventory.instance.GetItem(item.InstanceUID);
		// Balance after the change: holding 10 with a change of -3 gives 7, and an item not yet
		// held gives just the change.
		balance = countedItem != null ? countedItem.count + change : change;
		Debug.Log("Set balance for " + item.InstanceUID + " = " + balance);
		
		string action = change < 0 ? "spend" : "receive";
        eventName = (item.isMoney) ? new[] { "inventory", "currency", "diamond", action } : new[] { "inventory", "common", item.StatisticName, action };
		
		if(item.isMoney) {
			TrackMoney(change);
		} else {
			drop = (uint)Mathf.Abs(change);
		}
	}

	public ItemTraffic WithSpecificSource(string src) {
		specificSource = src;
		return this;
	}

	public ItemTraffic WithSpecificSubject(string sbj) {
		specificSubject = sbj;
		return this;
	}

	public ItemTraffic WithCustomSubject(string sbj) {
		subject = SubjectType.Custom;
		customSubject = sbj;
		return this;
	}

	private void TrackMoney(int change) {
		trackMoney = true;
		if(change > 0) {
			TrackMoneyReceive((uint)change);
		}
		if(change < 0) {
			TrackMoneySpend((uint)Mathf.Abs(change));
		}
	}

	private void InitTracking() {
		if(moneyTracking != null) return;
		moneyTracking = new uint[3];
		// Migration runs before the read, so any totals it writes under the new key are picked up
		// by ReadMoneyTrack.
		InitOldMoneyTracking();
		ReadMoneyTrack();
	}

	private void InitOldMoneyTracking() {
		string key = "inv" + Model.MONEY_UID;
		if(!Storage.HasKey(key)) {
			return;
		}

		List<string> previous = new List<string>();
		previous.Add(key);
		uint old_bonus = 0;
		uint old_drop = 0;
		uint old_buy = 0;
		// The old index key lists comma-separated uids, each with its own stored amount; after
		// summing, every one of these keys is deleted.
		var uids = Storage.GetString(key, ",").Split(new[]{','}, StringSplitOptions.RemoveEmptyEntries);
		foreach(var uid in uids) {
			previous.Add("inv" + uid + "_" + Model.MONEY_UID);
            uint v = (uint)Storage.GetInt("inv" + uid + "_" + Model.MONEY_UID, 0);
			uint id = (uint)int.Parse(uid);

			if(id < UInt32.MaxValue - 255) {
				old_buy += v;
			} else if(id == InventoryItem.TYPE_DROP) {
				old_drop += v;
			} else {
				old_bonus += v;
			}
		}

		foreach(var pkey in previous) {
			Storage.DeleteKey(pkey);
		}

		moneyTracking[0] = old_bonus;
		moneyTracking[1] = old_drop;
		moneyTracking[2] = old_buy;

		WriteMoneyTrack();
	}
	
	private void ReadMoneyTrack() {
		var track = Storage.GetString("inv.money.track", "0,0,0");
		var parts = track.Split(new[]{','});
		moneyTracking = parts.Select(s => (uint)int.Parse(s)).ToArray();
	}
	
	private void WriteMoneyTrack() {
		Storage.SetString("inv.money.track", string.Join(",", moneyTracking.Select(i => i.ToString()).ToArray()));
	}
	
	private void TrackMoneyReceive(uint amount) {
		if(source == SourceType.Quest || source == SourceType.LevelUp || source == SourceType.Ask || source == SourceType.Invite) {
			moneyTracking[0] += amount;
			bonus = amount;
		} else if(source == SourceType.Cleaning || source == SourceType.Icon) {
			moneyTracking[1] += amount;
			drop = amount;
		} else if(source == SourceType.Buying) {
			moneyTracking[2] += amount;
			buy = amount;
		} else {
			Debug.LogWarning("Unexcepted source for receiving money: " + source);
			moneyTracking[0] += amount;
			drop = amount;
		}
		WriteMoneyTrack();
	}
	
	/// <summary>
	/// Spends from bonus first, then drop, then buy, recording how much each bucket gave. Example:
	/// totals [5,3,10] spending 7 take 5 from bonus and 2 from drop, leaving [0,1,10]; spending
	/// more than the total empties all three.
	/// </summary>
	private void TrackMoneySpend(uint count) {
		for(int i = 0; i < 3; ++i) {
			if(moneyTracking[i] <= count) {
				if( i == 0 ) {
					bonus = moneyTracking[0];
				} else if ( i == 1 ) {
					drop = moneyTracking[1];
				} else {
					buy = moneyTracking[2];
				}
				count -= moneyTracking[i];
				moneyTracking[i] = 0;
			} else {
				if( i == 0 ) {
					bonus = count;
				} else if( i == 1 ) {
					drop = count;
				} else {
					buy = count;
				}
				moneyTracking[i] -= count;
				break;
			}
		}
		WriteMoneyTrack();
	}

	protected override void PostSerialize(StOptions data) {
		data["balance"] = balance.ToString();
		if(trackMoney) {
			data["bonus_value"] = bonus.ToString();
			data["drop_value"] = drop.ToString();
			data["buy_value"] = buy.ToString();
		}
        data["drop_value"] = drop.ToString();
	}
}
