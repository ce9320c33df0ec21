/*
 * Answers game requests at once from the cached user record _user and the model data: typed key
 * values, item counts, energy timing, bonus rolls, craft timers and the Lilobus rooms, boxes and
 * decors. Item changes go through Change into _user.items.val and set _dirty. Once GetItems has
 * run (_invPulled), live counts come from the Inventory singleton plus the _granted items it has
 * not taken yet, and Taken lowers _granted as the inventory reports additions. MakeBonus is the
 * shared reward path for new players, levels, quests and crafts: Roll picks entries by level and
 * probability, then the results are merged into the user record.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The values, items and rules the storage answers at once, from the model data.
/// </summary>
public partial class RemoteBackend
{
	/// <summary>
	/// UID of the scene asset whose location NewPlayer gives a new player.
	/// </summary>
	const string DEFAULT_SCENE_UID = "264DFE75-D467-4729-A5CE-61E161A3F973";

	/// <summary>
	/// One generator shared by every Roll call, so all rolls draw from one sequence.
	/// </summary>
	static System.Random random = new System.Random();

	#region Values

	/// <summary>
	/// Each typed getter looks only in its own dictionary, so an int stored under a key is not seen
	/// by GetFloat, which returns its default; setters never clear the other dictionaries, so one
	/// key can hold several typed values.
	/// </summary>
	public int GetInt(string key, int defaultValue) { return _user.locVarsInt.ContainsKey(key) ? _user.locVarsInt[key] : defaultValue; }
	public void SetInt(string key, int value) { _user.locVarsInt[key] = value; }
	public float GetFloat(string key, float defaultValue) { return _user.locVarsFloat.ContainsKey(key) ? _user.locVarsFloat[key] : defaultValue; }
	public void SetFloat(string key, float value) { _user.locVarsFloat[key] = value; }
	public string GetString(string key, string defaultValue) { return _user.locVarsString.ContainsKey(key) ? _user.locVarsString[key] : defaultValue; }
	public void SetString(string key, string value) { _user.locVarsString[key] = value; }
	public bool GetBool(string key, bool defaultValue) { return _user.locVarsBool.ContainsKey(key) ? _user.locVarsBool[key] : defaultValue; }
	public void SetBool(string key, bool value) { _user.locVarsBool[key] = value; }

	public bool HasKey(string key)
	{
		return _user.locVarsInt.ContainsKey(key) || _user.locVarsFloat.ContainsKey(key) || _user.locVarsString.ContainsKey(key) || _user.locVarsBool.ContainsKey(key);
	}

	public void DeleteKey(string key)
	{
		if (_user.locVarsInt.ContainsKey(key)) _user.locVarsInt.Remove(key);
		if (_user.locVarsFloat.ContainsKey(key)) _user.locVarsFloat.Remove(key);
		if (_user.locVarsString.ContainsKey(key)) _user.locVarsString.Remove(key);
		if (_user.locVarsBool.ContainsKey(key)) _user.locVarsBool.Remove(key);
	}

	/// <summary>
	/// Null when no location is set. The setter takes the location from the model by UID, sets
	/// _locPending and clears _locSaved, so isLocationChanged reads false after every set.
	/// </summary>
	public string userLocationUID
	{
		get { return _user.location.val != null ? _user.location.val.InstanceUID : null; }
		set {
			_user.location.val = Model.Get<LocationInfo>(value);
			_locPending = true;
			_locSaved = false;
		}
	}

	/// <summary>
	/// True once the last location set has been saved on the server.
	/// </summary>
	public bool isLocationChanged { get { return _locSaved; } }

	/// <summary>
	/// A new player starts in the default scene's location with the first level's bonus.
	/// </summary>
	void NewPlayer()
	{
		// When the default scene asset is not found, the location is left as it was.
		var scene = Reference.GetAsset<SceneInfo>(DEFAULT_SCENE_UID);
		if (scene != null) _user.location.val = scene.location;
		_user.registrationTime.val = (uint)timeNow;
		// With no levels in the model a new player gets no starting bonus.
		if (Model.levels.Count > 0) MakeBonus(Model.levels[0].bonusUID);
		_dirty = true;
	}

	#endregion

	#region Items

	/// <summary>
	/// Bonus items granted once the inventory has taken ours, that the inventory has not taken yet
	/// (a quest's waits for its window): they are the player's already.
	/// </summary>
	List<CountedItem> _granted = new List<CountedItem>();

	/// <summary>
	/// The live items: the inventory's with what it has yet to take once it has taken ours, else
	/// our own list.
	/// </summary>
	List<CountedItem> Snapshot()
	{
		// Before GetItems, or with no Inventory, our own list is returned itself rather than a
		// copy.
		if (!_invPulled || !Singleton<Inventory>.HasInstance) return _user.items.val;
		// Copies of the inventory's items, plus what it has yet to take: 3 of an item in the
		// inventory and 2 waiting in _granted count as 5.
		var items = Singleton<Inventory>.instance.GetAllItems().Select(i => CountedItem.CreateInstance(i.gameItemUID, i.count)).ToList();
		foreach (var item in _granted) Add(items, item.gameItemUID, item.count);
		return items;
	}

	int Count(string uid)
	{
		// An item that is not in the list counts as 0.
		var item = Snapshot().Find(i => i.gameItemUID == uid);
		return item != null ? item.count : 0;
	}

	void Change(string uid, int count)
	{
		Add(_user.items.val, uid, count);
		_dirty = true;
	}

	/// <summary>
	/// An absent uid gets a new entry at 0; the count never goes below zero, so 3 changed by -5
	/// gives 0, not -2.
	/// </summary>
	static void Add(List<CountedItem> items, string uid, int count)
	{
		var item = items.Find(i => i.gameItemUID == uid);
		if (item == null) items.Add(item = CountedItem.CreateInstance(uid, 0));
		item.count = Math.Max(0, item.count + count);
	}

	/// <summary>
	/// Takes money for what the caller does not take itself, from the inventory and our list.
	/// </summary>
	void Pay<T>(string uid, int count) where T : ItemTraffic
	{
		// Without an inventory only our list is reduced.
		if (Singleton<Inventory>.HasInstance) Singleton<Inventory>.instance.RemoveItem<T>(Model.Get<GameItem>(uid), count, false);
		Change(uid, -count);
	}

	public List<CountedItem> GetItems()
	{
		// From here on Snapshot reads the inventory and MakeBonus records its items in _granted.
		_invPulled = true;
		if (Singleton<Inventory>.HasInstance) Singleton<Inventory>.instance.ItemAdded += Taken;
		// Copies, so the caller's changes do not reach _user.items.
		return _user.items.val.Select(i => CountedItem.CreateInstance(i.gameItemUID, i.count)).ToList();
	}

	/// <summary>
	/// The inventory takes our bonus items later (a quest's when its window closes) without
	/// telling storage: they are no longer waiting, and its contents are saved again.
	/// </summary>
	IEnumerator Taken(InventoryChangedEventArgs args)
	{
		var granted = _granted.Find(i => i.gameItemUID == args.item.gameItemUID);
		// Only additions lower the waiting count, never below zero: 5 waiting and an addition of 3
		// leave 2.
		if (granted != null && args.change > 0) granted.count = Math.Max(0, granted.count - args.change);
		// Set on every addition the inventory reports, whether or not it was waiting.
		_dirty = true;
		yield break;
	}

	public void AddItem(string uid, int count = 1)
	{
		Change(uid, count);
	}

	public void RemoveItem(string uid, int count = 1)
	{
		// Restarts the recovery timer when energy was full before this removal; after GetItems the
		// live count gets count added back before the comparison with the maximum.
		if (uid == Model.ENERGY_UID && Count(Model.ENERGY_UID) + (_invPulled ? count : 0) >= Count(Model.ENERGYMAX_UID)) {
			// Recovery time is spread over the maximum: 600 seconds with a maximum of 10 gives the
			// next unit in 60 seconds; Math.Max keeps a zero maximum from dividing by zero.
			_user.nextEnergyTime.val = (uint)(timeNow + (float)Model.SC_ENERGY_RECOVER_TIME / Math.Max(1, Count(Model.ENERGYMAX_UID)));
		}
		Change(uid, -count);
	}

	public void BuyIngridients(string itemArtikulUID, int count)
	{
		// Each cost item of count pieces is subtracted from our list, then the pieces are added;
		// counts stop at zero.
		foreach (var cost in CountedItem.CreateInstance(itemArtikulUID, count).cost.items) Change(cost.gameItemUID, -cost.count);
		Change(itemArtikulUID, count);
	}

	public void BuyAllIngridientsWithDiscount(string itemArtikulUID)
	{
	}

	public void BuyEnergy()
	{
		// The price is taken before the fill check below.
		Pay<BuyEnergy>(Model.MONEY_UID, Model.SC_ENERGY_PRICE);
		// Fills to the maximum: maximum 10 with 4 left adds 6 to the inventory and to our list.
		int missing = Count(Model.ENERGYMAX_UID) - Count(Model.ENERGY_UID);
		if (missing <= 0) return;
		if (Singleton<Inventory>.HasInstance) Singleton<Inventory>.instance.AddItem<BuyEnergy>(Model.ENERGY_UID, missing, false);
		Change(Model.ENERGY_UID, missing);
	}

	public float secondsToNextEnergy
	{
		// Negative once the stored time has passed.
		get { return (float)(_user.nextEnergyTime.val - timeNow); }
		// Clamped at 0 before the cast to uint.
		set { _user.nextEnergyTime.val = (uint)Math.Max(0, timeNow + value); }
	}

	#endregion

	#region Bonuses

	/// <summary>
	/// The logic and argument ids are not read; this, GiveQuestBonus and LevelUp each just call
	/// MakeBonus.
	/// </summary>
	public Bonus GiveBonus(string logic_uid, string argument_uid, string bonus_artikul_uid)
	{
		return MakeBonus(bonus_artikul_uid);
	}

	public Bonus GiveQuestBonus(string questUID, string bonusUID)
	{
		return MakeBonus(bonusUID);
	}

	public Bonus LevelUp(string bonus_artikul_uid)
	{
		return MakeBonus(bonus_artikul_uid);
	}

	/// <summary>
	/// Rolls the bonus artikul and adds it to the player: the items to our list (the caller puts
	/// them in the inventory), the rooms, boxes and decors to the Lilobus lists.
	/// </summary>
	Bonus MakeBonus(string bonus_artikul_uid)
	{
		var bonus = new Bonus();
		bonus.scenes = new List<uint>();
		bonus.boxes = new List<uint>();
		bonus.decors = new List<uint>();
		// An empty uid or an unknown asset gives a bonus with nothing in its lists.
		var info = string.IsNullOrEmpty(bonus_artikul_uid) ? null : Reference.GetAsset<BonusArtikulInfo>(bonus_artikul_uid);
		// The level comes from the EXP count; with no levels in the model it is 1.
		if (info != null) Roll(info, Model.levels.Count > 0 ? Model.GetLevelByExp(Count(Model.EXP_UID)) : 1, bonus);
		foreach (var item in bonus.items) {
			Change(item.gameItemUID, item.count);
			// After GetItems the items also wait in _granted, so Snapshot counts them until the
			// inventory reports them taken.
			if (_invPulled) Add(_granted, item.gameItemUID, item.count);
		}
		foreach (var scene in bonus.scenes) {
			// Scenes and boxes already owned are not added twice.
			if (!_user.lilobusScenesIds.Contains(scene)) _user.lilobusScenesIds.Add(scene);
		}
		foreach (var box in bonus.boxes) {
			if (!_user.lilobusBoxes.Exists(b => b.box_artikul_id == box)) _user.lilobusBoxes.Add(new LilobusBox(box));
		}
		foreach (var decor in bonus.decors) Decor(decor);
		return bonus;
	}

	/// <summary>
	/// Entries are granted within their levels (max 0: no limit) with probability of 100000;
	/// logical_or picks one entry by probability.
	/// </summary>
	static void Roll(BonusArtikulInfo info, int level, Bonus bonus)
	{
		// max_level 0 means no upper bound: min 2 and max 0 keep the entry for every level from 2.
		var entries = info.Items.Where(e => level >= e.min_level && (e.max_level <= 0 || level <= e.max_level)).ToList();
		if (info.logical_or != 0) {
			// Weighted pick: with probabilities 30 and 70, x = 45 passes the first (45-30 = 15)
			// and stops on the second (15-70 < 0). With all weights 0, x is 0 and no entry is
			// picked.
			int x = random.Next(Math.Max(1, entries.Sum(e => e.probability)));
			entries = entries.Where(e => (x -= e.probability) < 0).Take(1).ToList();
		} else {
			// Each entry rolls on its own: 25000 is a 25% chance, 100000 or more always passes.
			entries = entries.Where(e => e.probability >= 100000 || random.Next(100000) < e.probability).ToList();
		}
		foreach (var e in entries) {
			switch (e.type) {
				case BonusArtikulItemType.EXP: bonus.items.Add(CountedItem.CreateInstance(Model.EXP_UID, e.quantity)); break;
				case BonusArtikulItemType.CRYSTALS: bonus.items.Add(CountedItem.CreateInstance(Model.MONEY_UID, e.quantity)); break;
				case BonusArtikulItemType.ITEM: bonus.items.Add(CountedItem.CreateInstance(Model.Get<GameItem>(e.artikul_id).InstanceUID, e.quantity)); break;
				// A nested bonus is rolled at the same level into the same result.
				case BonusArtikulItemType.BONUS: Roll(Model.Get<BonusArtikulInfo>(e.artikul_id), level, bonus); break;
				case BonusArtikulItemType.ROOM: bonus.scenes.Add(e.artikul_id); break;
				case BonusArtikulItemType.BOX: bonus.boxes.Add(e.artikul_id); break;
				case BonusArtikulItemType.DECOR: bonus.decors.Add(e.artikul_id); break;
			}
		}
	}

	#endregion

	#region Craft

	/// <summary>
	/// One craft per engine: starting again overwrites the end time and recipe. The stored end is
	/// in timeNow seconds, the returned one in TrueTime realtime.
	/// </summary>
	public CraftProgress CraftStart(string craft_engine_uid, string recipe_uid)
	{
		var recipe = Reference.GetAsset<RecipeInfo>(recipe_uid);
		_user.craftsEndTime[craft_engine_uid] = (uint)(timeNow + recipe.craft_seconds);
		_user.craftsLastRecipe[craft_engine_uid] = Model.ServerID(recipe_uid);
		return new CraftProgress(craft_engine_uid, recipe_uid, TrueTime.realtimeSinceStartup + recipe.craft_seconds);
	}

	public CraftProgress GetCraftProgress(string craft_engine_uid)
	{
		if (!_user.craftsEndTime.ContainsKey(craft_engine_uid)) return null;
		// Converts the remaining stored seconds into a local realtime end.
		return new CraftProgress(craft_engine_uid, Model.GetUID<RecipeInfo>(_user.craftsLastRecipe[craft_engine_uid]),
			TrueTime.realtimeSinceStartup + (float)(_user.craftsEndTime[craft_engine_uid] - timeNow));
	}

	/// <summary>
	/// The recipe's bonus once its time is over; nothing before.
	/// </summary>
	public List<CountedItem> CraftStop(string craft_engine_uid, string recipe_uid)
	{
		// With no craft, or one not yet over, the record is kept and nothing is granted.
		if (!_user.craftsEndTime.ContainsKey(craft_engine_uid) || _user.craftsEndTime[craft_engine_uid] > timeNow) {
			Logging.Warn("Craft is not over at " + craft_engine_uid);
			return new List<CountedItem>();
		}
		// The record is cleared before the bonus is granted, so a second stop finds no craft.
		_user.craftsEndTime.Remove(craft_engine_uid);
		_user.craftsLastRecipe.Remove(craft_engine_uid);
		return MakeBonus(Reference.GetAsset<RecipeInfo>(recipe_uid).bonus_artikul_uid).items;
	}

	public void CraftSpeedUp(string craft_engine_uid, string recipe_uid, float remainingTime)
	{
		// The price follows the remaining time; setting the end to now lets CraftStop grant at
		// once.
		Pay<BoostTraffic>(Model.MONEY_UID, Model.SpeedUpPrice(remainingTime));
		_user.craftsEndTime[craft_engine_uid] = (uint)timeNow;
	}

	#endregion

	#region Lilobus

	/// <summary>
	/// A new list built from the model on each read; the box and decor lists are returned live.
	/// </summary>
	public List<SceneInfo> lilobusScenes { get { return _user.lilobusScenesIds.Select(id => Model.Get<SceneInfo>(id)).ToList(); } }
	public List<LilobusBox> lilobusBoxes { get { return _user.lilobusBoxes; } }
	public List<LilobusDecor> lilobusDecors { get { return _user.lilobusDecors; } }

	LilobusBox Box(BoxArtikulInfo box)
	{
		// Null when the user has no box with that server id.
		return _user.lilobusBoxes.Find(b => b.box_artikul_id == box.server_id);
	}

	LilobusDecor Decor(uint id)
	{
		var decor = _user.lilobusDecors.Find(d => d.decor_artikul_id == id);
		if (decor == null) {
			decor = new LilobusDecor();
			decor.decor_artikul_id = id;
			decor.state = LilobusDecorState.OPENED;
			_user.lilobusDecors.Add(decor);
		}
		_dirty = true;
		return decor;
	}

	public void LilobusDecorPutToBox(BoxArtikulInfo box)
	{
		// A decor id of 0 marks the box as holding no decor.
		Box(box).decor_artikul_id = 0;
		_dirty = true;
	}

	public void LilobusDecorPutToScene(BoxArtikulInfo box, DecorArtikulInfo decor)
	{
		Box(box).decor_artikul_id = (uint)decor.server_id;
		_dirty = true;
	}

	public void LilobusDecorCraftStart(BoxArtikulInfo box, DecorArtikulInfo decor)
	{
		// Creates the decor record if missing, marks it crafting with its end time and places it
		// in the box.
		var d = Decor((uint)decor.server_id);
		d.state = LilobusDecorState.CRAFTING;
		d.end_time = (uint)(timeNow + decor.craft_time);
		Box(box).decor_artikul_id = (uint)decor.server_id;
	}

	/// <summary>
	/// The decor is made; the box holding it can be collected after the decor's collect time.
	/// </summary>
	public void LilobusDecorCraftEnd(DecorArtikulInfo decor)
	{
		Decor((uint)decor.server_id).state = LilobusDecorState.CRAFTED;
		// The box is found by the decor it holds; with none, only the decor's state changes.
		var box = _user.lilobusBoxes.Find(b => b.decor_artikul_id == decor.server_id);
		if (box != null) box.next_collection_time = (uint)(timeNow + decor.collect_time);
	}

	public void LilobusDecorCraftSpeedUp(DecorArtikulInfo decor)
	{
		var d = Decor((uint)decor.server_id);
		// The price follows the decor's remaining craft time.
		Pay<BoostTraffic>(Model.MONEY_UID, Model.SpeedUpPrice((float)(d.end_time - timeNow)));
		d.end_time = (uint)timeNow;
	}

	public void SaveBoxPosition(LilobusBox box)
	{
		// Only sets _dirty; the box argument is not read.
		_dirty = true;
	}

	public void UpdateLilobusBox(uint boxArtikulId, uint nextCollectionTime)
	{
		// The list slot gets a new LilobusBox built from the old one with the new time; the old
		// instance is not changed here.
		int index = _user.lilobusBoxes.FindIndex(b => b.box_artikul_id == boxArtikulId);
		var box = new LilobusBox(_user.lilobusBoxes[index]);
		box.next_collection_time = nextCollectionTime;
		_user.lilobusBoxes[index] = box;
	}

	#endregion
}
