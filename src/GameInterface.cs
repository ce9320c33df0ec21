/*
 * Root canvas of the game interface. It holds the anchors where bars, dialogs, bubbles, icons and
 * windows are parented, and it hides the main interface while any lock tag is held. Windows and
 * dialogs call Lock and Release with their own tag, and UpdateVisibility pushes the result to
 * every animator under mainInterface. Start waits for storage, builds the bars and menu, then
 * checks for new support requests every five seconds. Update refreshes the quest, map and lilobus
 * buttons each frame from quest, grind and box timers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


[RequireComponent(typeof(Canvas))]
public class GameInterface : Singleton<GameInterface>
{

	public RectTransform sceneIcons;
	public RectTransform bubbles;
	public RectTransform mainInterface;
	public RectTransform questInventory;
	public RectTransform experience;
	public RectTransform energy;
	public RectTransform money;
	public RectTransform mana;
	public RectTransform dialogs;
	public RectTransform comix;
	public RectTransform lilobus;
	public RectTransform mainMenuAnchor;
	public RectTransform btnSocialRequests;
	public RectTransform dummySpace;
	public RectTransform windows;
	public RectTransform animations;

	public Animator questButtonAnimation;
	public TextMeshProUGUI socialRequestsCount;
	public GameObject btnQuest;
	public GameObject btnMap;
	public GameObject btnSupport;
	public GameObject btnLilobus;
    public GameObject btnLilobusExit;
	public Animator menuAnimator;
	public bool showDebugConfig;

	/// <summary>
	/// Holds the tags of current lock holders. Because it is a set, locking the same tag twice
	/// needs only one Release to clear it.
	/// </summary>
	private HashSet<string> visibility = new HashSet<string>();

	/// <summary>
	/// Cache for GetRelativePositionByTag. A tag's first result is reused even if its object later
	/// moves.
	/// </summary>
	private Dictionary<string, Vector2> tagedPositions = new Dictionary<string, Vector2>();

	public bool visible {
		get {
			return this.visibility.Count == 0;
		}
	}


	private void UpdateVisibility() {
		bool visible = this.visible;
		// The dummy space shows whenever anything is locked, except when the only lock is
		// "lilobus". Warnings are muted around SetBool so animators without an interfaceVisible
		// parameter stay quiet.
		this.dummySpace.gameObject.SetActive( !visible && !( this.visibility.Count == 1 && this.visibility.Contains( "lilobus" ) ) );
		foreach (var anim in this.mainInterface.GetComponentsInChildren<Animator>()) {
			anim.logWarnings = false;
			anim.SetBool( "interfaceVisible", visible );
			anim.logWarnings = true;
		}
	}


	public System.Collections.IEnumerator Start() {
		this.btnLilobus.SetActive (Application.isEditor);
		this.btnLilobusExit.SetActive (false);
		Singleton<EventSystemSingleton>.InstantiateSingleton();
		// Everything below reads storage, inventory and preferences, so this waits for
		// Storage.Ready, checking at the end of each frame.
		while (!Storage.Ready) {
			yield return new WaitForEndOfFrame();
		}
		// Narrower screens match width and height equally. A 4:3 screen gives 1.5 - 1.333 = 0.167
		// > 0.1 and switches, while 16:9 gives a negative value and keeps the scaler's setting.
		if (1.5f - (float) Screen.width / Screen.height > 0.1f) {
			GetComponent<CanvasScaler>().matchWidthOrHeight = 0.5f;
		}
		var inventory = Instantiate( GamePreferences.instance.questInventory );
		inventory.transform.SetParent( this.questInventory, false );

		var exp = Instantiate( GamePreferences.instance.experienceBar );
		exp.transform.SetParent( this.experience, false );

		var mon = Instantiate( GamePreferences.instance.moneyBar );
		mon.transform.SetParent( this.money, false );

		// Owning the mana cap puts a mana bar in the energy anchor in place of the energy bar.
		if (Inventory.instance.GetItem( Model.MANA_CAP_UID ).count > 0) {
			var man = Instantiate( GamePreferences.instance.manaBar );
			man.transform.SetParent( this.energy, false );
		} else {
			var nrg = Instantiate( GamePreferences.instance.energyBar );
			nrg.transform.SetParent( this.energy, false );
		}

		var menu = Instantiate( GamePreferences.instance.mainMenuButton );
		menu.transform.SetParent( this.mainMenuAnchor, false );

		// The social requests button stays hidden unless OnGetRequests later finds requests.
		this.btnSocialRequests.gameObject.SetActive( false );
		this.UpdateSocialRequests();
		this.UpdateVisibility();
		if (Storage.GetBool( "GameOver", false )) {
			GameOverWindow.instance.Open();
		}

		ZendeskSoldavexWrapper.InitZenDesk();
		StartCoroutine(ZendeskCheckRequestsCoroutine());
	}

	private IEnumerator ZendeskCheckRequestsCoroutine()
	{
		while (true)
		{
			CheckZendeskNewRequests();
			yield return new WaitForSeconds(5);
		}
	}

	public void HighlightQuestButton(bool flag) {
		questButtonAnimation.SetBool("highlight", flag);
	}

	public void HighlightMapButton(bool flag) {
		if (btnMap.activeInHierarchy) {
			btnMap.GetComponent<Animator>().SetBool( "highlight", flag );
		}
	}

	public void HighlightLilobusButton(bool flag) {
		if (btnLilobus.activeInHierarchy) {
			btnLilobus.GetComponent<Animator>().SetBool( "highlight", flag );
		}
	}

	public void HighlightSupportButton(bool highlight)
	{
		if (btnSupport.activeInHierarchy) {
			btnSupport.GetComponent<Animator>().SetBool( "highlight", highlight );
		}
	}

	public void OpenBank() {
		BankNetworkChecker.Start();
	}

	public void ClickSocialRequests() {
		SocialRequestsInterface.instance.Open();
	}

	public void OfflineMessage() {
		MessageWindow.instance.Show( Model.GetText( "gui.disconnect" ), Model.GetText( "gui.disconnect_title" ), MessageWindow.Options.None );
	}

	public void UpdateSocialRequests() {
		if (Facebook.Unity.FB.IsLoggedIn) {
			Storage.DoRequest( new SRSAppRequests(), this.OnGetRequests );
		}
	}

	/// <summary>
	/// A failed request leaves the button as it was. A successful one shows the button with the
	/// count, or hides it when the count is zero.
	/// </summary>
	private void OnGetRequests(StorageRequest result) {
		if (result.success) {
			if ((result as SRSAppRequests).requests.Count > 0) {
				this.btnSocialRequests.gameObject.SetActive( true );
				this.socialRequestsCount.text = "" + (result as SRSAppRequests).requests.Count;
			} else {
				this.btnSocialRequests.gameObject.SetActive( false );
			}
		}
	}

	public void Release(string tag) {
		this.visibility.Remove( tag );
		this.UpdateVisibility();
	}

	public void Lock(string tag) {
		this.visibility.Add( tag );
		this.UpdateVisibility();
	}

    public void LilobusLock()
    {
	    btnLilobusExit.SetActive(true);
	    btnLilobus.SetActive(false);
    }

    public void LilobusUnlock()
    {
	    btnLilobusExit.SetActive (false);
	    btnLilobus.SetActive (true);
    }

	public void ToggleDebugConfig() {
		this.showDebugConfig = !this.showDebugConfig;
	}

	/// <summary>
	/// Reparenting keeps the world position, then scale and anchored position are reset so the icon
	/// sits at the container's anchor.
	/// </summary>
	public void AddInteractionIcon(GameObject icon) {
		icon.transform.SetParent( this.sceneIcons, true );
		icon.transform.localScale = Vector3.one;
		icon.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
	}

	public void AddBubble(GameObject bubble) {
		foreach (Transform child in this.bubbles) {
			Bubble b = child.GetComponent<Bubble>();
			// Every existing bubble on the same attachment gets timeToShow set to zero before the
			// new bubble is added.
			if (b.attachment == bubble.GetComponent<Bubble>().attachment) {
				b.timeToShow = 0;
			}
		}
		bubble.transform.SetParent( this.bubbles, true );
		bubble.transform.localScale = Vector3.one;
		bubble.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
	}

	public void AddAnimation(UIAnimation animation) {
		animation.transform.SetParent( this.animations, false );
	}

    public void ShowQuestInterface() {
        QuestInterface.instance.Open ();
    }

	public void RemoveBubbles() {
		foreach (Bubble b in this.bubbles.GetComponentsInChildren<Bubble>()) {
			b.Close();
		}
	}

	public void CloseAllWindows() {
		foreach (Transform window in this.windows) {
			// DontRequireReceiver lets children without a Close method pass without error.
			window.SendMessage( "Close", SendMessageOptions.DontRequireReceiver );
		}
	}

	public UnityEvent DummySpaceClicked;
	public void DummyClickProxy() {
		DummySpaceClicked.Invoke();
	}

	// The grind items that the map prefab's icons collect, read on the first frame.
	HashSet<string> mapGrindItems;

	public void Update() {
		this.btnQuest.SetActive( QuestInterface.instance.CurrentQuest != null );
		// Holding W closes all windows on every frame the key is down.
		if (Input.GetKey( KeyCode.W )) {
			this.CloseAllWindows();
		}

		// Only due times that an icon of the map collects count: its location's grind item, while
		// the mana cap is not owned.
		if (mapGrindItems == null)
			mapGrindItems = new HashSet<string>(GamePreferences.instance.mapWindow.GetComponentsInChildren<MapIconController>(true)
				.Where(i => i.locationInfo != null).Select(i => string.Empty + i.locationInfo.grindItemID));
		// Keys are matched as text, which is why mapGrindItems is built from each grindItemID
		// turned into a string. The map button lights when at least one such timer is past due.
		var grindCount = Storage.user.grindCollectTime.Where(g => g.Value < Storage.timeNow && mapGrindItems.Contains(g.Key)).Count();
		this.HighlightMapButton(grindCount > 0 && Inventory.instance.GetItem(Model.MANA_CAP_UID).count == 0);

		// A box counts once it has a decor id and a collection time that is set and already past,
		// that is 0 < next_collection_time < timeNow.
		var lilobusCount = Storage.lilobusBoxes
			.Where(b =>
			       b.decor_artikul_id != 0
			       && b.next_collection_time > 0
			       && b.next_collection_time < Storage.timeNow)
			.Count();

		this.HighlightLilobusButton(lilobusCount > 0);
	}

    /// <summary>
    /// On resume this waits one second before checking support requests; pausing does nothing.
    /// </summary>
    public System.Collections.IEnumerator OnApplicationPause(bool pause)
    {
	    if(pause)
	    {
		    yield break;
	    }
	    yield return new WaitForSeconds(1f);
		CheckZendeskNewRequests();
    }

	private void CheckZendeskNewRequests()
	{
		ZendeskSoldavexWrapper.IfHasAnyNewRequests(b => { HighlightSupportButton(b); });
	}

	public Vector2 GetRelativePositionByTag(string tag) {
		if (this.tagedPositions.ContainsKey( tag )) {
			return this.tagedPositions[tag];
		}
		// Measures the tagged object's position as a fraction of the animations rect. A temporary
		// RectTransform with zero pivot and anchors is placed at the object's origin, moved under
		// animations keeping its world position, then destroyed.
		var main = GameObject.FindGameObjectWithTag( tag );
		var newObject = new GameObject();

		var rt = newObject.AddComponent<RectTransform>();
		rt.pivot = Vector2.zero;
		rt.anchorMin = Vector2.zero;
		rt.anchorMax = Vector2.zero;

		if (main != null) {
			newObject.transform.SetParent( main.transform, false );
		}
		newObject.transform.localPosition = Vector3.zero;
		newObject.transform.localScale = Vector3.one;
		newObject.transform.SetParent( this.animations, true );

		// Example: anchoredPosition (480, 270) in a 1920 by 1080 rect gives (0.25, 0.25). Without
		// a tagged object, the temporary object starts at the world origin.
		var v = new Vector2( rt.anchoredPosition.x / this.animations.GetComponent<RectTransform>().rect.size.x, rt.anchoredPosition.y / this.animations.GetComponent<RectTransform>().rect.size.y );
		this.tagedPositions[tag] = v;
		Destroy( newObject );

		return v;
	}

	public void OpenMapWindow() {
        MapWindow.instance.OpenWithoutRelocation();
	}

	public void ClickLilobus() {
		// Inside the lilobus location this exits it. Online it loads the first lilobus scene.
		// Otherwise it shows a message.
		if (Model.Get<LocationInfo>(Storage.locationUID).type == LocationType.LILOBUS)
		{
			LilobusInterface.instance.Hide();
		} else if (Storage.state == StorageState.OK)
		{
			Preloader.ChangeLevel( Storage.lilobusScenes[0], null, true );
		} else {
			MessageWindow.instance.Show( Model.GetText("gui.lilobus_need_online") );
		}
	}

	public void ShowFeedback()
	{
		ZendeskSoldavexWrapper.ShowRequestListOrNewTicket();
	}

	public void ShowCustomFeedbackWindow()
	{
		ZendeskSoldavexWrapper.ShowRequestListOrNewTicket();
	}
}
