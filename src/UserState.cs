/*
 * Holds player state in two copies: a live value that game code reads and writes, and a
 * storedValue that trails it. Each write through UserStateProperty.val, the dict indexer, Add,
 * Remove and Clear, or the list Add, Remove, RemoveAt, Clear and indexer, updates the live copy at
 * once. It also enqueues a change record on the owning UserState and marks it changed.
 * ApplyChanges, run as a coroutine, replays the records onto storedValue in order, at most 50 per
 * frame. Init must run before any property is used, because it creates the queue and every
 * property bound to this state.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class UserState {

	/// <summary>
	/// Caps the records applied per frame: 120 pending changes are applied as 50, 50 and 20 over
	/// three frames.
	/// </summary>
	const int APPLYES_PER_FRAME = 50;

	Queue<QueuedUserStateProperty> queue;

	/// <summary>
	/// Each Change call sets this, and ApplyChanges clears it once the queue is drained; isChanged
	/// exposes it.
	/// </summary>
	bool stateChanged = false;

	public UserStateProperty<uint> deffered_command_order;
	public UserStateProperty<string> socialIdFB;
	// push-notification
	public UserStateProperty<string> remote_notification_device_token;
	public UserStateProperty<LocationInfo> location;
	public UserStateProperty<uint> nextEnergyTime;
	public UserStateProperty<uint> registrationTime;

	public UserStatePropertyDict<bool> locVarsBool;
	public UserStatePropertyDict<int> locVarsInt;
	public UserStatePropertyDict<float> locVarsFloat;
	public UserStatePropertyDict<string> locVarsString;
	public UserStatePropertyDict<bool> lilobusVarsBool;
	public UserStatePropertyDict<int> lilobusVarsInt;
	public UserStatePropertyDict<float> lilobusVarsFloat;
	public UserStatePropertyDict<string> lilobusVarsString;

	public UserStateProperty<List<CountedItem>> items;

	public UserStatePropertyList<BonusInstance> bonusInstancesLevel;
	public UserStatePropertyDict<UserStatePropertyList<BonusInstance>> bonusInstancesScene;
	public UserStatePropertyDict<UserStatePropertyList<BonusInstance>> bonusInstancesCraft;
	public UserStatePropertyDict<UserStatePropertyList<BonusInstance>> bonusInstancesQuest;

	public UserStatePropertyDict<uint> craftsEndTime;
	public UserStatePropertyDict<uint> craftsLastRecipe;
	public UserStatePropertyDict<uint> grindCollectTime;

	public UserStatePropertyList<uint> lilobusScenesIds;
	public UserStatePropertyList<LilobusBox> lilobusBoxes;
	public UserStatePropertyList<LilobusDecor> lilobusDecors;

	public void Init() {

		queue = new Queue<QueuedUserStateProperty>();

		deffered_command_order = new UserStateProperty<uint>(this, 0);
		socialIdFB = new UserStateProperty<string>(this, string.Empty);
		remote_notification_device_token = new UserStateProperty<string>(this, string.Empty);
		location = new UserStateProperty<LocationInfo>(this, null);
		nextEnergyTime = new UserStateProperty<uint>(this, 0);
		registrationTime = new UserStateProperty<uint>(this, 0);

		locVarsBool = new UserStatePropertyDict<bool>(this);
		locVarsInt = new UserStatePropertyDict<int>(this);
		locVarsFloat = new UserStatePropertyDict<float>(this);
		locVarsString = new UserStatePropertyDict<string>(this);
		lilobusVarsBool = new UserStatePropertyDict<bool>(this);
		lilobusVarsInt = new UserStatePropertyDict<int>(this);
		lilobusVarsFloat = new UserStatePropertyDict<float>(this);
		lilobusVarsString = new UserStatePropertyDict<string>(this);

		items = new UserStateProperty<List<CountedItem>>(this, null);

		bonusInstancesLevel = new UserStatePropertyList<BonusInstance>(this);
		bonusInstancesScene = new UserStatePropertyDict<UserStatePropertyList<BonusInstance>>(this);
		bonusInstancesCraft = new UserStatePropertyDict<UserStatePropertyList<BonusInstance>>(this);
		bonusInstancesQuest = new UserStatePropertyDict<UserStatePropertyList<BonusInstance>>(this);

		craftsEndTime = new UserStatePropertyDict<uint>(this);
		craftsLastRecipe = new UserStatePropertyDict<uint>(this);
		grindCollectTime = new UserStatePropertyDict<uint>(this);

		lilobusScenesIds = new UserStatePropertyList<uint>(this);
		lilobusBoxes = new UserStatePropertyList<LilobusBox>(this);
		lilobusDecors = new UserStatePropertyList<LilobusDecor>(this);
	}

	public bool isChanged { get { return stateChanged; } }

	public void ChangePropertyValue<T>(UserStateProperty<T> p, T value) {
		stateChanged = true;
		queue.Enqueue(new QueuedUserStateProperty<T>(p, value) );
	}

	public void ChangeList<T>(ChangeListType type, UserStatePropertyList<T> list, T value, int index = 0) {
		stateChanged = true;
		queue.Enqueue(new QueuedUserStateListChange<T>(type, list, value, index) );
	}

	public void ChangeDict<T>(ChangeListType type, UserStatePropertyDict<T> dict, string key, T value) {
		stateChanged = true;
		queue.Enqueue(new QueuedUserStateDictChange<T>(type, dict, key, value) );
	}

	/// <summary>
	/// Stops after the record that was newest at the call, so records enqueued while the coroutine
	/// runs wait for a later call. In that case stateChanged stays true because the queue is not
	/// empty.
	/// </summary>
	public IEnumerator ApplyChanges() {
		if ( queue.Count == 0 ) {
			stateChanged = false;
			yield break;
		}

		// ElementAt enumerates a Queue from its head, so Count - 1 is the most recently enqueued
		// record.
		var top = queue.ElementAt(queue.Count - 1);

		while ( true ) {
			for ( int i = 0; i < APPLYES_PER_FRAME; ++i ) {
				if ( queue.Count == 0 ) {
					stateChanged = false;
					yield break;
				}
				
				var first = queue.Dequeue();
				first.ApplyValue();
				// Compares by reference, matching the exact record snapshotted as top.
				if ( first == top ) {
					stateChanged = queue.Count != 0;
					yield break;
				}
			}
			yield return null;
		}
	}
}

/// <summary>
/// The untyped bases let one queue hold records of every T, and let each record keep its target.
/// </summary>
public class UserStateProperty {
	protected UserState state;
}

public class QueuedUserStateProperty {
	public UserStateProperty prop;
	public virtual void ApplyValue() { }
}

public class UserStateProperty<T> : UserStateProperty {

	public T storedValue;
	public T lastValue;

	public UserStateProperty(UserState uState, T initValue) {
		state = uState;
		// Both copies start at initValue; storedValue changes only when ApplyChanges replays a
		// queued write.
		lastValue = storedValue = initValue;
	}

	public T val {
		get { return lastValue; }
		set {
			// Reads see the new value at once. Each record carries its own value, so storedValue
			// passes through every write in order even if val changes again first.
			lastValue = value;
			state.ChangePropertyValue<T>(this, value);
		}
	}

}

public class QueuedUserStateProperty<T> : QueuedUserStateProperty {
	public T newValue;

	public QueuedUserStateProperty(UserStateProperty p, T value) {
		this.prop = p;
		this.newValue = value;
	}

	public override void ApplyValue() {
		(prop as UserStateProperty<T>).storedValue = newValue;
	}
}

public class UserStatePropertyDict<T> : Dictionary<string, T> {

	protected UserState state;

	public Dictionary<string, T> storedValue;

	private UserStatePropertyDict() { }
	public UserStatePropertyDict(UserState uState) {
		state = uState;
		storedValue = new Dictionary<string, T>();
	}


	/// <summary>
	/// These members hide rather than override Dictionary's, so changes are queued only when made
	/// through a UserStatePropertyDict reference; through a Dictionary&lt;string, T&gt; variable
	/// they reach the base directly.
	/// </summary>
	new public T this[string key] {
		get {
			return base[key];
		}

		set {
			base[key] = value;
			state.ChangeDict<T>(ChangeListType.REPLACE, this, key, value);
		}
	}

	new public void Add(string key, T value) {
		base.Add(key, value);

		state.ChangeDict<T>(ChangeListType.ADD, this, key, value);
	}

	new public void Remove(string key) {
		// The value is read before removal, so a missing key throws KeyNotFoundException and
		// nothing is queued.
		state.ChangeDict<T>(ChangeListType.REMOVE, this, key, base[key]);
		base.Remove(key);
	}

	new public void Clear() {
		if ( Keys.Count > 0 ) {
			// An empty dictionary queues nothing; the first entry only fills the value parameter,
			// which CLEAR ignores.
			state.ChangeDict<T>(ChangeListType.CLEAR, this, null, this.First().Value);
			base.Clear();
		}
	}
}

public class QueuedUserStateDictChange<T> : QueuedUserStateProperty {
	UserStatePropertyDict<T> dict;
	public ChangeListType type;
	public T changedProperty;
	public string key;

	public QueuedUserStateDictChange(ChangeListType type, UserStatePropertyDict<T> dict, string key, T property) {
		this.type = type;
		this.dict = dict;
		this.key = key;
		this.changedProperty = property;
	}

	public override void ApplyValue() {
		switch ( type ) {
			case ChangeListType.ADD:
				// The live Add throws on a duplicate key before anything is queued, so this Add
				// matches storedValue while records are applied in order.
				dict.storedValue.Add(key, changedProperty);
				break;
			case ChangeListType.REPLACE:
				dict.storedValue[key] = changedProperty;
				break;
			case ChangeListType.REMOVE:
				dict.storedValue.Remove(key);
				break;
			case ChangeListType.CLEAR:
				dict.storedValue.Clear();
				break;
		}
	}
}

public class UserStatePropertyList<T> : List<T> {
		
		protected UserState state;
		
		public List<T> storedValue;
		
		private UserStatePropertyList() { }
		public UserStatePropertyList(UserState uState) {
			state = uState;
			storedValue = new List<T>();
		}
		
		new public void Add(T item) {
			base.Add(item);
			
			// The queued index is 0 and unused, because ADD always appends to storedValue.
			state.ChangeList<T>(ChangeListType.ADD, this, item, 0);
		}
		
		new public void Remove(T item) {
			// IndexOf runs before the removal, so an item not in the list queues -1.
			state.ChangeList<T>(ChangeListType.REMOVE, this, item, IndexOf(item));
			base.Remove(item);
		}
		
		/// <summary>
		/// The element value is queued with its index; on apply a non-null value removes the first
		/// equal item from storedValue, which may not be the one at this index.
		/// </summary>
		new public void RemoveAt(int index) {
			state.ChangeList<T>(ChangeListType.REMOVE, this, base[index], index);
			base.RemoveAt(index);
		}
		
		new public void Clear() {
			if ( Count > 0 ) {
				// An empty list queues nothing; base[0] only fills the value parameter, which
				// CLEAR ignores.
				state.ChangeList<T>(ChangeListType.CLEAR, this, base[0], 0);
				base.Clear();
			}
		}
		
		new public T this[int i] {
			get { return base[i]; }
			set {
				base[i] = value;
				state.ChangeList<T>(ChangeListType.REPLACE, this, value, i);
			}
		}
		
		/// <summary>
		/// These throw instead of changing the live list without a matching queued record.
		/// </summary>
		new public void Insert(int index, T item) {
			throw new Exception("Insert is not realized");
		}
		
		new public void RemoveAll(Predicate<T> match) {
			throw new Exception("RemoveAll is not realized");
		}
		
		new public void RemoveRange(int index, int count) {
			throw new Exception("RemoveRange not realized");
		}
		
		new public void Reverse() {
			throw new Exception("Reverse not realized");
		}
		
		new public void Reverse(int index, int count) {
			throw new Exception("Reverse not realized");
		}
}

public class QueuedUserStateListChange<T> : QueuedUserStateProperty {
		UserStatePropertyList<T> list;
		public ChangeListType type;
		public T changedProperty;
		public int index;
		
		public QueuedUserStateListChange(ChangeListType type, UserStatePropertyList<T> list, T property, int index = 0) {
			this.type = type;
			this.list = list;
			this.index = index;
			this.changedProperty = property;
		}
		
		public override void ApplyValue() {
			switch ( type ) {
			case ChangeListType.ADD:
				list.storedValue.Add(changedProperty);
				break;
			case ChangeListType.REMOVE:
				// A null value falls back to RemoveAt(index), the index it had in the live list; -1
				// (not there) removes nothing.
				if ( changedProperty != null ) list.storedValue.Remove(changedProperty);
				else if ( index >= 0 ) list.storedValue.RemoveAt(index);
				break;
			case ChangeListType.REPLACE:
				// Writes the live index into storedValue, so that list must already hold an
				// element at that position when the record is applied.
				list.storedValue[index] = changedProperty;
				break;
			case ChangeListType.CLEAR:
				list.storedValue.Clear();
				break;
			}
		}
	}
