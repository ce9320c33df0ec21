/*
 * Login runs as a chain of coroutines: wait for the model bundle, pre-register, test the
 * connection, load the state blob, rebuild the UserState from it and report ready to Storage.
 * After that, each Update starts at most one job: save the whole state when it is dirty, sync the
 * time while offline, or send the next queued request, with _busy keeping a single request in
 * flight. A failed save or an unanswered queued request switches to OFFLINE, where queued requests
 * are simulated locally and saves are retried every five seconds. WriteState and ReadState must
 * keep the same field order, because the blob carries no field tags.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Storage backend on the game server: keeps the player's state in a UserState, answers the
/// storage calls at once and sends the whole state (one blob) after the outermost Commit.
/// Requests go one at a time, in order, the state save first.
/// </summary>
public partial class RemoteBackend : MonoBehaviour, IStorageBackend
{
	public static class Cline
	{
		public enum CCODE : uint
		{
			_SYNC_TIME = 1, _LOCATIONINFO = 2, _GRIND_ITEM = 3, _LILOBUS_BOX = 4, _BUY = 5, _DEVICE_TOKEN = 6,
			_GET_SAVE_LIST = 7, _GET_SAVE_LIST_ALL = 8, _DEBUG_SAVE = 9, _DEBUG_LOAD = 10,
			_SOCIAL_EMPTY = 20, _SOCIAL_BIND = 21, _SOCIAL_INFO_RATE = 22, _INVITE_LIST = 23, _REQUEST_ACCEPT = 24,
			_LOAD_STATE = 100, _SAVE_STATE = 101, _NEW_GAME = 102,
		}
	}

	const string EXTERN_ID_FILE = "externId";
	/// <summary>
	/// Written as the first byte of every state blob; ReadState starts reading past it.
	/// </summary>
	const byte STATE_VERSION = 1;

	static string _externId;

	/// <summary>
	/// Made once per install and kept in a file; read by logging, so it logs nothing itself.
	/// </summary>
	public static string externId
	{
		get {
			if (_externId == null) {
				_externId = Binary.FileRead(EXTERN_ID_FILE);
				// An empty read makes a new id, a GUID as 32 hex digits, and writes it so that
				// later runs reuse it.
				if (_externId == string.Empty) {
					_externId = Guid.NewGuid().ToString("N");
					Binary.FileWrite(EXTERN_ID_FILE, _externId);
				}
			}
			return _externId;
		}
	}

	UserState _user;
	StorageState _state = StorageState.WAIT;
	/// <summary>
	/// _ready: login finished and the state is loaded; _dirty: the state must be saved; _force:
	/// save even inside Begin/Commit; _busy: a request is in flight; _applying: ApplyUserChanges is
	/// running; _locPending/_locSaved: the location is still to be saved, or a Save has succeeded
	/// with it.
	/// </summary>
	bool _ready, _firstRun, _dirty, _force, _busy, _applying, _invPulled, _locPending, _locSaved;
	/// <summary>
	/// Nesting depth of Begin/Commit; while it is above zero, an online save waits unless forced or
	/// 30 seconds have passed.
	/// </summary>
	int _depth;
	double _serverTime;
	/// <summary>
	/// A _syncedAt below zero means no server time yet; _lastSave is the realtime of the last save
	/// or time-sync attempt.
	/// </summary>
	float _syncedAt = -1, _lastSave;
	List<ABTestInfo> _abTests = new List<ABTestInfo>();
	Queue<StorageRequest> _queue = new Queue<StorageRequest>();

	class LoadState : StorageRequestOne
	{
		public byte[] blob;
		public LoadState() { cmdID = (uint)Cline.CCODE._LOAD_STATE; }
		public override void ParseOkAnswer(ref int i)
		{
			// Answer layout: [UInt32 length][length bytes of state], then whatever the base
			// request reads from the index past the blob.
			blob = new byte[Binary.ReadUInt32(command.answer, ref i)];
			Buffer.BlockCopy(command.answer, i, blob, 0, blob.Length);
			i += blob.Length;
			base.ParseOkAnswer(ref i);
		}
	}

	class SaveState : StorageRequestOne
	{
		byte[] blob;
		public SaveState(byte[] blob) { cmdID = (uint)Cline.CCODE._SAVE_STATE; this.blob = blob; }
		public override void WriteCommandParam(MemoryStream dat)
		{
			Binary.MSWriteUInt32(dat, (uint)blob.Length);
			dat.Write(blob, 0, blob.Length);
		}
	}

	#region Session

	public void Init()
	{
		// A fresh UserState exists before Login starts, so Update and the user property have an
		// object to work on.
		_user = new UserState();
		_user.Init();
		StartCoroutine(Login());
	}

	IEnumerator Login()
	{
		_ready = false;
		_state = StorageState.WAIT;
		string error;
		while (AssetBundles.AssetBundleManager.GetLoadedAssetBundle(Constants.Bundles.ModelBundlePath, out error) == null) yield return null;
		Model.Init();

		var preReg = new SRPreReg();
		// own is true for login requests: they go out even when OFFLINE, and an error is left to
		// the request instead of switching to offline.
		yield return StartCoroutine(Send(preReg, true));
		if (!preReg.success) {
			_state = preReg.wrongVersion ? StorageState.WRONG_VERSION : StorageState.DISCONNECT;
			yield break;
		}
		_firstRun = preReg.firstRegistration;
		// A/B tests are applied, and each one is reported to statistics, before the state is
		// loaded.
		_abTests = preReg.active_ab_test;
		foreach (var abTest in _abTests) {
			abTest.Apply();
			RemoteStatistic.NewABTest(abTest);
		}

		var test = new SROTestConnection();
		yield return StartCoroutine(Send(test, true));
		var load = new LoadState();
		// The state is requested only after a successful connection test.
		if (test.success) yield return StartCoroutine(Send(load, true));
		// Login ends here with _ready still false, so Update starts nothing.
		if (!load.success) {
			_state = StorageState.DISCONNECT;
			yield break;
		}
		// Server time and the realtime it arrived are stored together; timeNow adds the time
		// passed since then.
		_serverTime = test.serverTime;
		_syncedAt = Time.realtimeSinceStartup;
		ReadState(load.blob);

		_state = StorageState.OK;
		_ready = true;
		Storage.SetReady();
	}

	public IEnumerator NewGame()
	{
		var request = new StorageRequestOne();
		request.cmdID = (uint)Cline.CCODE._NEW_GAME;
		// Returns the Restart coroutine for the caller to run; flush is false, so unsaved changes
		// are dropped before the new game.
		return Restart(false, request);
	}

	public void Reload(bool isLoadingSave)
	{
		// Loading a save drops the pending changes; any other reload saves them first.
		StartCoroutine(Restart(!isLoadingSave, null));
	}

	/// <summary>
	/// Logs in again once the request in flight is done, after saving (flush) or dropping the
	/// changes; the first request (a new game) goes before, and its login waits for the model the
	/// new game unloads.
	/// </summary>
	IEnumerator Restart(bool flush, StorageRequest first)
	{
		// Only a loaded state is saved; clearing _ready stops Update from starting new work during
		// the restart.
		flush &= _ready;
		_ready = false;
		while (_busy) yield return null;
		if (flush && _dirty) yield return StartCoroutine(Save());
		if (first != null) yield return StartCoroutine(Send(first, true));
		_dirty = false;
		_invPulled = false;
		var login = StartCoroutine(Login());
		// With a first request, the restart ends as soon as Login starts; otherwise it ends when
		// Login does.
		if (first == null) yield return login;
	}

	public bool Ready { get { return _ready; } }
	public StorageState state { get { return _state; } }
	public bool isDisconnected { get { return _state == StorageState.DISCONNECT || _state == StorageState.WRONG_VERSION || _state == StorageState.PROJECT_CLOSED; } }
	public bool IsFirstRun { get { return _firstRun; } }
	public List<ABTestInfo> userABTests { get { return _abTests; } }
	public UserState user { get { return _user; } }
	public bool isIdle { get { return !_busy && _queue.Count == 0 && !_dirty && !_user.isChanged; } }

	/// <summary>
	/// Server time in seconds, moved on by the clock since the last sync.
	/// </summary>
	public double timeNow
	{
		get {
			if (_syncedAt < 0) return (DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
			// Example: server time 1000 received at realtime 20 gives 1005 at realtime 25.
			return _serverTime + (Time.realtimeSinceStartup - _syncedAt);
		}
	}

	public string socialBindLogin
	{
		get { return _user.socialIdFB.val; }
		set { _user.socialIdFB.val = value; }
	}

	public void ClearAppFiles()
	{
		Binary.FileDelete(Model.SETTINGS_FILENAME);
	}

	public void TransactionSave(string info) { }
	public void TransactionClear(string info) { }
	/// <summary>
	/// The player's location, if it has a grind item with no time yet, gets one due now: its first
	/// bonus waits on the map.
	/// </summary>
	public void SetLocationAsGrind()
	{
		var location = _user.location.val;
		// Keys are the item id as decimal text, so grindItemID 7 gives "7"; an existing time is
		// left alone.
		if (location != null && location.grindItemID != 0 && !_user.grindCollectTime.ContainsKey("" + location.grindItemID))
			_user.grindCollectTime["" + location.grindItemID] = (uint)timeNow;
	}

	#endregion

	#region Sync

	public void Begin()
	{
		_depth++;
	}

	public void Commit()
	{
		// Extra Commits are clamped at zero, so the depth never goes negative.
		_depth = Math.Max(0, _depth - 1);
	}

	public bool IsCommit { get { return _depth > 0; } }

	public void ForceSync()
	{
		// Makes the next free Update save even inside Begin/Commit while online.
		_dirty = _force = true;
	}

	public void DoRequest(StorageRequest request)
	{
		// A request without a command runs at once; the others wait in the queue for Update.
		if (request.command == null) {
			request.Run();
		} else {
			_queue.Enqueue(request);
		}
	}

	void Update()
	{
		// A changed UserState marks the state dirty and starts ApplyUserChanges; _applying keeps a
		// second run from starting.
		if (_user != null && _user.isChanged && !_applying) {
			_dirty = true;
			StartCoroutine(ApplyUserChanges());
		}
		if (!_ready || _busy) return;
		float sinceSave = Time.realtimeSinceStartup - _lastSave;
		// Offline, a dirty state is retried every 5 seconds. Online, it is saved when no Begin is
		// open, when forced, or 30 seconds after the last attempt; for example, with _depth 1 and
		// the last save 31 s ago, the save goes out.
		if (_dirty && (_state == StorageState.OFFLINE ? sinceSave > 5f : _depth == 0 || _force || sinceSave > 30f)) {
			StartCoroutine(Save());
		} else if (_state == StorageState.OFFLINE && sinceSave > 5f) {
			// Offline with nothing to save, a time sync tries to reach the server every 5 seconds.
			StartCoroutine(SyncTime());
		} else if (_queue.Count > 0) {
			// own is false, so while offline the request is simulated instead of sent.
			StartCoroutine(Send(_queue.Dequeue(), false));
		}
	}

	IEnumerator ApplyUserChanges()
	{
		_applying = true;
		yield return StartCoroutine(_user.ApplyChanges());
		_applying = false;
	}

	IEnumerator Save()
	{
		bool location = _locPending;
		// The flags are cleared before sending, so changes made while the save is in flight mark
		// the state dirty again.
		_dirty = _force = _locPending = false;
		// Set at the attempt, so the 5 and 30 second waits count from the last try.
		_lastSave = Time.realtimeSinceStartup;
		var request = new SaveState(WriteState());
		yield return StartCoroutine(Send(request, true));
		if (request.success) {
			if (_state == StorageState.OFFLINE) _state = StorageState.OK;
			_locSaved |= location;
		} else {
			// A failed save keeps the state dirty and the location pending, and takes an OK
			// backend offline.
			_dirty = true;
			_locPending |= location;
			if (_state == StorageState.OK) _state = StorageState.OFFLINE;
		}
	}

	/// <summary>
	/// Asks the server for its time while offline; an answer brings us back online.
	/// </summary>
	IEnumerator SyncTime()
	{
		_lastSave = Time.realtimeSinceStartup;
		var request = new SROSyncTime();
		yield return StartCoroutine(Send(request, true));
		// Only an OFFLINE backend is brought back, with its time reset as at login.
		if (request.success && _state == StorageState.OFFLINE) {
			_state = StorageState.OK;
			_serverTime = request.serverTime;
			_syncedAt = Time.realtimeSinceStartup;
		}
	}

	/// <summary>
	/// Sends a request to ServerPath/name (or its special URL) and hands the answer to it. The
	/// game's requests run their Simulate while offline, and a lost connection makes us offline.
	/// </summary>
	IEnumerator Send(StorageRequest request, bool own)
	{
		CommandInfo command = request.command;
		// While OFFLINE, queued requests are simulated and never sent.
		if (!own && _state == StorageState.OFFLINE) {
			RunOffline(request);
			yield break;
		}
		// _busy is set before the data is prepared, so Update starts nothing else; both exits
		// below clear it.
		_busy = true;
		WWW www;
		if (string.IsNullOrEmpty(command.specialURL)) {
			try {
				request.PrepareCommandData(this);
			} catch (Exception e) {
				Debug.LogException(e);
				_busy = false;
				request.Fail();
				yield break;
			}
			// Posts the command data to the server path plus the command name; a special URL is
			// fetched as it is.
			www = new WWW(Config.instance.ServerPath + "/" + command.name, command.data);
		} else {
			www = new WWW(command.specialURL);
		}
		yield return www;
		_busy = false;
		command.www = www;
		command.answerError = string.IsNullOrEmpty(www.error) ? null : www.error;
		command.answer = command.answerError == null ? www.bytes : null;
		// Own requests and those with failOnErrors get the error through Run; any other failed
		// request takes the backend offline and is simulated.
		if (command.answerError != null && !own && !request.failOnErrors) {
			Logging.Warn("Server is not answering, offline: " + command.answerError);
			_state = StorageState.OFFLINE;
			RunOffline(request);
		} else {
			request.Run();
		}
	}

	void RunOffline(StorageRequest request)
	{
		request.Simulate();
		// A commandless request runs as usual; one with a command is finished without Run, since
		// no answer arrived.
		if (request.command == null) {
			request.Run();
		} else {
			request.Finish();
		}
	}

	/// <summary>
	/// The stand-in server sends no bonus instances: [UInt16 n] x BonusInstance.
	/// </summary>
	public void CmdReadBonuses(byte[] data, ref int i)
	{
		for (int n = Binary.ReadUInt16(data, ref i); n > 0; n--) {
			new BonusInstance().Read(data, ref i);
		}
	}

	/// <summary>
	/// [UInt32 length][values as in the state blob].
	/// </summary>
	public void AddVars(byte[] userStateBlock)
	{
		int i = 0;
		// i starts at the length field; a zero length adds nothing, otherwise the values are
		// merged into the current ones.
		if (Binary.ReadUInt32(userStateBlock, ref i) > 0) ReadVars(userStateBlock, ref i);
	}

	#endregion

	#region State blob

	/// <summary>
	/// [UInt8 version][items][boxes][decors][scenes][location, energy time, registration time,
	/// social id, device token][bool, int, float and string values][crafts][grind times]. The server
	/// reads the items and boxes.
	/// </summary>
	byte[] WriteState()
	{
		var ms = new MemoryStream();
		Binary.MSWriteUInt8(ms, STATE_VERSION);
		var items = Snapshot();
		Binary.MSWriteUInt16(ms, (uint)items.Count);
		foreach (var item in items) {
			Binary.MSWriteString(ms, item.gameItemUID);
			Binary.MSWriteInt32(ms, item.count);
		}
		Binary.MSWriteUInt16(ms, (uint)_user.lilobusBoxes.Count);
		foreach (var box in _user.lilobusBoxes) {
			Binary.MSWriteUInt32(ms, box.box_artikul_id);
			Binary.MSWriteUInt32(ms, box.decor_artikul_id);
			Binary.MSWriteInt32(ms, box.x);
			Binary.MSWriteInt32(ms, box.y);
			Binary.MSWriteInt32(ms, box.rotation);
			Binary.MSWriteUInt32(ms, box.next_collection_time);
		}
		Binary.MSWriteUInt16(ms, (uint)_user.lilobusDecors.Count);
		foreach (var decor in _user.lilobusDecors) {
			Binary.MSWriteUInt32(ms, decor.decor_artikul_id);
			Binary.MSWriteUInt8(ms, (int)decor.state);
			Binary.MSWriteUInt32(ms, decor.end_time);
		}
		Binary.MSWriteUInt16(ms, (uint)_user.lilobusScenesIds.Count);
		foreach (var scene in _user.lilobusScenesIds) Binary.MSWriteUInt32(ms, scene);
		Binary.MSWriteString(ms, userLocationUID ?? string.Empty);
		Binary.MSWriteUInt32(ms, _user.nextEnergyTime.val);
		Binary.MSWriteUInt32(ms, _user.registrationTime.val);
		Binary.MSWriteString(ms, _user.socialIdFB.val);
		Binary.MSWriteString(ms, _user.remote_notification_device_token.val);
		// Everything from here on must match the order in which ReadState reads.
		WriteVars(ms);
		WriteDict(ms, _user.craftsEndTime, _user.craftsLastRecipe);
		WriteDict(ms, _user.grindCollectTime, null);
		return ms.ToArray();
	}

	void ReadState(byte[] d)
	{
		_user = new UserState();
		_user.Init();
		_locPending = _locSaved = false;
		_granted.Clear();
		_user.items.val = new List<CountedItem>();
		if (d.Length == 0) {
			NewPlayer();
		} else {
			// Starts at 1, past the version byte, which is not read.
			int i = 1;
			for (int n = Binary.ReadUInt16(d, ref i); n > 0; n--) {
				_user.items.val.Add(CountedItem.CreateInstance(Binary.ReadString(d, ref i), Binary.ReadInt32(d, ref i)));
			}
			for (int n = Binary.ReadUInt16(d, ref i); n > 0; n--) {
				var box = new LilobusBox();
				box.box_artikul_id = Binary.ReadUInt32(d, ref i);
				box.decor_artikul_id = Binary.ReadUInt32(d, ref i);
				box.x = Binary.ReadInt32(d, ref i);
				box.y = Binary.ReadInt32(d, ref i);
				box.rotation = Binary.ReadInt32(d, ref i);
				box.next_collection_time = Binary.ReadUInt32(d, ref i);
				_user.lilobusBoxes.Add(box);
			}
			for (int n = Binary.ReadUInt16(d, ref i); n > 0; n--) {
				var decor = new LilobusDecor();
				decor.decor_artikul_id = Binary.ReadUInt32(d, ref i);
				decor.state = (LilobusDecorState)Binary.ReadUInt8(d, ref i);
				decor.end_time = Binary.ReadUInt32(d, ref i);
				_user.lilobusDecors.Add(decor);
			}
			for (int n = Binary.ReadUInt16(d, ref i); n > 0; n--) _user.lilobusScenesIds.Add(Binary.ReadUInt32(d, ref i));
			string location = Binary.ReadString(d, ref i);
			_user.location.val = location == string.Empty ? null : Model.Get<LocationInfo>(location);
			_user.nextEnergyTime.val = Binary.ReadUInt32(d, ref i);
			_user.registrationTime.val = Binary.ReadUInt32(d, ref i);
			_user.socialIdFB.val = Binary.ReadString(d, ref i);
			_user.remote_notification_device_token.val = Binary.ReadString(d, ref i);
			ReadVars(d, ref i);
			ReadDict(d, ref i, _user.craftsEndTime, _user.craftsLastRecipe);
			ReadDict(d, ref i, _user.grindCollectTime, null);
		}
		// ApplyChanges is an enumerator; draining it here applies the loaded state's changes at
		// once instead of over frames.
		var changes = _user.ApplyChanges();
		while (changes.MoveNext()) { }
	}

	void WriteVars(MemoryStream ms)
	{
		// Four sections in the order bool, int, float, string, each a UInt16 count followed by
		// key/value pairs.
		Binary.MSWriteUInt16(ms, (uint)_user.locVarsBool.Count);
		foreach (var v in _user.locVarsBool) { Binary.MSWriteString(ms, v.Key); Binary.MSWriteBool(ms, v.Value); }
		Binary.MSWriteUInt16(ms, (uint)_user.locVarsInt.Count);
		foreach (var v in _user.locVarsInt) { Binary.MSWriteString(ms, v.Key); Binary.MSWriteInt32(ms, v.Value); }
		Binary.MSWriteUInt16(ms, (uint)_user.locVarsFloat.Count);
		foreach (var v in _user.locVarsFloat) { Binary.MSWriteString(ms, v.Key); Binary.MSWriteFloat(ms, v.Value); }
		Binary.MSWriteUInt16(ms, (uint)_user.locVarsString.Count);
		foreach (var v in _user.locVarsString) { Binary.MSWriteString(ms, v.Key); Binary.MSWriteString(ms, v.Value); }
	}

	void ReadVars(byte[] d, ref int i)
	{
		// Assigning by key overwrites or adds, so AddVars merges into the existing values.
		for (int n = Binary.ReadUInt16(d, ref i); n > 0; n--) _user.locVarsBool[Binary.ReadString(d, ref i)] = Binary.ReadBool(d, ref i);
		for (int n = Binary.ReadUInt16(d, ref i); n > 0; n--) _user.locVarsInt[Binary.ReadString(d, ref i)] = Binary.ReadInt32(d, ref i);
		for (int n = Binary.ReadUInt16(d, ref i); n > 0; n--) _user.locVarsFloat[Binary.ReadString(d, ref i)] = Binary.ReadFloat(d, ref i);
		for (int n = Binary.ReadUInt16(d, ref i); n > 0; n--) _user.locVarsString[Binary.ReadString(d, ref i)] = Binary.ReadString(d, ref i);
	}

	/// <summary>
	/// [UInt16 n] x (String key, UInt32 value[, UInt32 second value]).
	/// </summary>
	static void WriteDict(MemoryStream ms, UserStatePropertyDict<uint> dict, UserStatePropertyDict<uint> second)
	{
		Binary.MSWriteUInt16(ms, (uint)dict.Count);
		foreach (var v in dict) {
			Binary.MSWriteString(ms, v.Key);
			Binary.MSWriteUInt32(ms, v.Value);
			// second must hold every key of dict; the two values of a key are written together.
			if (second != null) Binary.MSWriteUInt32(ms, second[v.Key]);
		}
	}

	static void ReadDict(byte[] d, ref int i, UserStatePropertyDict<uint> dict, UserStatePropertyDict<uint> second)
	{
		for (int n = Binary.ReadUInt16(d, ref i); n > 0; n--) {
			string key = Binary.ReadString(d, ref i);
			dict[key] = Binary.ReadUInt32(d, ref i);
			if (second != null) second[key] = Binary.ReadUInt32(d, ref i);
		}
	}

	#endregion
}
