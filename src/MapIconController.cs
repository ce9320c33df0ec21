/*
 * Drives one map icon per location. Each non-replacement icon registers its sibling index by name
 * in a static table, and currentIndex is derived from the current location's entry. Each icon
 * compares its own index with currentIndex to choose an Animator "state" value. A replacement icon
 * takes the index of the icon it replaces. StateUpdate sets the initial state a frame after Start,
 * and Update runs the grind countdown and a hold-to-force-location gesture. OnClick advances to
 * the next location, collects grind rewards, closes the map or shows a bubble. GetPathPosition
 * walks the polyline in points, and MapLoadingController uses it to scroll the map.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Linq;

[System.Serializable]
[RequireComponent(typeof(Animator))]
class MapIconController : UIAttachment, IPointerDownHandler, IPointerUpHandler {

    /// <summary>
    /// Values written to the Animator integer "state".
    /// </summary>
    public const int STATE_LOCKED = 0;
    public const int STATE_UNLOCKED = 1;
    public const int STATE_SELECTED = 2;
    public const int STATE_COMPLETED = 3;
    public const int STATE_BONUS = 4;
    public const int STATE_CLOSED = 5;
  
    /// <summary>
    /// Seconds a press must be held before the location is forced; the window ends one second
    /// later.
    /// </summary>
    const float TIME_FORCE_LOCATION = 3;
  
    [System.NonSerialized]
    public Animator animator;
    [LocationFilter]
    public string locationUID;
    public GameObject replaceIcon;
    private MapIconController replacedBy;
    /// <summary>
    /// Static and shared by all icons; it maps GameObject names to sibling indices.
    /// </summary>
    static Dictionary<string, int> locationTable = new Dictionary<string, int>();
  
    [System.NonSerialized]
    public TextMeshProUGUI textTime;
    [System.NonSerialized]
    private bool _isRefreshed = false;
  
    private int locationIndex;
    private Image avatar;
    private float timePress = 0;
    private bool disableClick = false;
  
    [LocationFilter]
    public string iconFromLocation;
    LocationInfo locationForStart = null;
  
    public List<Vector2> points = new List<Vector2>();
  
    public LocationInfo locationInfo {
        get {
            if (string.IsNullOrEmpty(locationUID)) {
                return null;
            }
            return Reference.GetAsset<LocationInfo>(locationUID);
        }
    }
  
    /// <summary>
    /// Reading this property clears the flag, so only the first reader after a StateUpdate sees
    /// true.
    /// </summary>
    public bool isRefreshed {
        get {
            if (_isRefreshed) {
                _isRefreshed = false;
                return true;
            }
            return false;
        }
    }
  
    /// <summary>
    /// The cached time is re-read from grindCollectTime only when that dictionary's count changes.
    /// The key is grindItemID turned into a string.
    /// </summary>
    int _grindItemCheckCount = -1;
    private uint _next_collection_time = 0;
    uint next_collection_time {
        get {
            if (_grindItemCheckCount != Storage.user.grindCollectTime.Count) {
                _grindItemCheckCount = Storage.user.grindCollectTime.Count;
                if (Storage.user.grindCollectTime.ContainsKey(string.Empty + locationInfo.grindItemID)) {
                    _next_collection_time = Storage.user.grindCollectTime[string.Empty + locationInfo.grindItemID];
                }
            }
            return _next_collection_time;
        }
        // The setter writes both the cache and the stored dictionary.
        set {
            _next_collection_time = value;
            Storage.user.grindCollectTime[string.Empty + locationInfo.grindItemID] = value;
        }
    }

    /// <summary>
    /// A replacement icon takes the index of the icon it replaces and hides itself once that
    /// location is done (when the current location's icon has not registered yet, StateUpdate
    /// decides that a frame later); otherwise it registers itself by name.
    /// </summary>
    public void Awake() {
        if (replaceIcon != null) {
        locationIndex = replaceIcon.transform.GetSiblingIndex ();
        if (locationTable.ContainsKey(Model.Get<LocationInfo>(Storage.locationUID).OriginalName) && isCompleted) {
          gameObject.SetActive(false);
        } else {
                replaceIcon.GetComponent<MapIconController>().replacedBy = this;
        }          
      } else {
        // Giving "Tutorial" the value -1 makes currentIndex 0 when the current location is named
        // Tutorial.
        locationTable["Tutorial"] = -1;
        locationIndex = gameObject.transform.GetSiblingIndex();
        locationTable[name] = locationIndex;
      }
    }
    
    public void Start() {
        animator = GetComponent<Animator >();
        textTime = GetComponentInChildren<TextMeshProUGUI>();
        textTime.text = string.Empty;
        UpdateAvatar();
        StartCoroutine(StateUpdate());
    }
    
    private void UpdateAvatar() {
        // The avatar is the child Image named "avatar", or null if there is none.
        avatar = GetComponentsInChildren<Image>().Where(delegate(Image i) {
            return i.name==("avatar");
        }).FirstOrNull();
        if (locationInfo != null) {
            if (replaceIcon != null) {
                // A replacement icon starts the location of the icon it replaces.
                locationForStart = replaceIcon.GetComponent<MapIconController>().locationInfo;
            } else {
                locationForStart = locationInfo;
            }
            if (!string.IsNullOrEmpty (iconFromLocation)) {
                avatar.sprite = Reference.GetAsset<LocationInfo>(iconFromLocation).sprite;
            } else {
                avatar.sprite = locationForStart.sprite;
            }
        }
    }
    
    
    public void OnPointerDown(PointerEventData eventData) {
        disableClick = false;
        // Hold timing is recorded only with the dev GUI enabled; otherwise timePress stays 0 and
        // OnPointerUp skips forcing.
        if (Config.DevGuiEnabled) {
            timePress = TrueTime.realtimeSinceStartup;
        }
        avatar.CrossFadeAlpha(0.5f, 0.1f, false);
    }
    
    public void OnPointerUp(PointerEventData eventData) {
        avatar.CrossFadeAlpha(1.0f, 0.1f, false);
        if (timePress != 0) {
            timePress = TrueTime.realtimeSinceStartup - timePress;
            // Only a hold between 3 and 4 seconds forces the location: 3.5 s forces it, while 4.2
            // s does nothing.
            if (timePress > TIME_FORCE_LOCATION && timePress < TIME_FORCE_LOCATION + 1) {
                if (locationForStart != null) {
                    GetComponentInChildren<Image>().color = Color.white;
                    Storage.SetBool("sysForcedLocation", true);
                    Preloader.ChangeLocation(locationForStart);
                    Singleton<MapWindow>.instance.ClickClose();
                }
            }
            timePress = 0;
        }
    }

    public IEnumerator StateUpdate() {
    // Waiting to the end of the frame lets the other icons register their indices and replacedBy
    // links first.
    yield return new WaitForEndOfFrame(); 
    if (replaceIcon != null) {
      // A replacement icon that is the selected one in NORMAL mode shows as locked. If it is
      // completed instead, it hides itself.
      if (isCompleted || (locationIndex == currentIndex && MapWindow.mode == MapWindowMode.NORMAL)) { 
        _isRefreshed = true;
        if (locationIndex == currentIndex && MapWindow.mode == MapWindowMode.NORMAL) {
                animator.SetInteger("state", MapIconController.STATE_LOCKED);
        } else {
            gameObject.SetActive(false);            
        }
        yield break;
      }
    }

        animator = GetComponent<Animator>();
        // In TRAVEL mode the selected icon shows as selected. If it has been replaced, it shows as
        // locked and waits for the replacement's StateUpdate.
        if (locationIndex == currentIndex && MapWindow.mode == MapWindowMode.TRAVEL) {
        if (replacedBy == null) {
            animator.SetInteger("state", MapIconController.STATE_SELECTED);
        } else {
            animator.SetInteger("state", MapIconController.STATE_LOCKED);
            yield return StartCoroutine(replacedBy.StateUpdate());
        }
        } else if (locationIndex < currentIndex) {
            if (animator.GetInteger("state") != STATE_COMPLETED) {
                animator.SetInteger("state", MapIconController.STATE_COMPLETED);
                GetComponent<Button>().image = GetComponentsInChildren<Image>().Where(delegate(Image i) {
                    return i.name == ("out");
                }).FirstOrNull();
            }
        }
        // Icons close when a mana cap is held, or when this icon is not a replacement and has no
        // collection time. They must also lie at least two indices before currentIndex; with
        // currentIndex 5, index 3 closes but index 4 does not.
        if (Singleton<Inventory>.instance.GetItem(Model.MANA_CAP_UID).count > 0 ||
        (replaceIcon == null && next_collection_time == 0)
        ) {
            if (locationIndex < currentIndex - 1 && animator.GetInteger("state") != MapIconController.STATE_CLOSED) {
                animator.SetInteger("state", MapIconController.STATE_CLOSED);
            }
        }
    if (animator.GetInteger("state") == MapIconController.STATE_LOCKED && GetComponent<Button>().image.name != "out") {
      GetComponent<Button>().image = GetComponentsInChildren<Image>().Where(delegate(Image i) {
            return i.name == ("out");
        }).FirstOrNull();
    }
    _isRefreshed = true;
  }
    
    public void Update() {
    // The countdown runs only while no mana cap is held and a collection time is set. Once that
    // time is reached, the icon switches to BONUS and the text is cleared.
    if (Singleton<Inventory>.instance.GetItem(Model.MANA_CAP_UID).count == 0 && next_collection_time != 0) {
            if (next_collection_time <= Storage.timeNow) {
                if (animator.GetInteger("state") != STATE_BONUS) {
                    animator.SetInteger("state", STATE_BONUS);
                }
                textTime.text = string.Empty;
            } else {
                textTime.text = Model.TimeToString(next_collection_time - Storage.timeNow, TimeFormat.TIME_HHMMSS);
            }
        }
    if ((replaceIcon != null) && isCompleted) {
      gameObject.SetActive(false);
    }
        // Between 3 and 4 seconds of holding, the icon turns red and disableClick suppresses the
        // click that the release would fire.
        if (timePress != 0 && (TrueTime.realtimeSinceStartup - timePress) > TIME_FORCE_LOCATION) {
            if ((TrueTime.realtimeSinceStartup - timePress) < TIME_FORCE_LOCATION + 1) {
                disableClick = true;
                GetComponentInChildren<Image>().color = Color.red;
            } else {
                GetComponentInChildren<Image>().color = Color.white;
            }
        }
    }
    
    /// <summary>
    /// The click is handled in this order: a selected icon advances; a BONUS icon collects; within
    /// 5 seconds of the last action nothing happens; in NORMAL mode the current location's icon
    /// closes the map; anything else shows a "coming soon" bubble.
    /// </summary>
    public void OnClick() {
        if (disableClick) {
            return;
        }
        Singleton<AudioManager>.instance.PlayUI(GamePreferences.instance.buttonSound);
    if (animator.GetInteger("state") == MapIconController.STATE_SELECTED) {
      if (Storage.state == StorageState.OFFLINE) {
        Singleton<MapWindow>.instance.OnNextLocation();
      } else {
        StartCoroutine(GoNextLocation());
      }
      timeForBubble = Storage.timeNow + 5;
      return;
    }
        // collectInProgress blocks duplicate collect requests until OnCollectGrind runs.
        if (next_collection_time != 0 && animator.GetInteger("state") == STATE_BONUS && !collectInProgress) {
            if (Storage.state == StorageState.OFFLINE) {
                Singleton<MessageWindow>.instance.Show(Model.GetText("gui.disconnect"), Model.GetText("gui.offline_title"));
                return;
            }
            collectInProgress = true;
            Storage.DoRequest(new SROCollectGrind((uint)locationInfo.grindItemID), OnCollectGrind);
            timeForBubble = Storage.timeNow + 5;
            return;            
        } else if (timeForBubble > Storage.timeNow) {
            return;
        }
        // currentIndex is the current location's index plus one, so this matches the icon of the
        // current location itself. For example, with current index 2, currentIndex is 3, icon 3 is
        // selected and icons 0 to 2 are completed.
        if (MapWindow.mode == MapWindowMode.NORMAL && currentIndex == locationIndex + 1) {
            Singleton<MapWindow>.instance.ClickClose();
            return;
        }
        GameObject bubbleInstant = Instantiate (GamePreferences.instance.bubble);
        Bubble bubble = bubbleInstant.GetComponent<Bubble>();
        bubble.attachment = this;
        bubble.text.text = Model.GetText("gui.coming_soon");
        bubble.timeToShow = 1.6f;
        Singleton<GameInterface>.instance.AddBubble(bubbleInstant);
        // The bubble is reparented five levels up, with its world position kept.
        bubbleInstant.transform.SetParent(transform.parent.parent.parent.parent.parent, true);
        timeForBubble = Storage.timeNow + 5;
    }
    
    /// <summary>
    /// A temporary anchor placed at the icon is moved under the animations layer with its world
    /// position kept. Its anchored position is read, the anchor is destroyed, and half of the
    /// GameInterface size is added.
    /// </summary>
    public override Vector2 GetUIPosition() {
        GameObject anchor = new GameObject("Dummy anchor");
        anchor.transform.SetParent(transform, false);
        anchor.transform.localPosition = Vector3.zero;
        anchor.transform.SetParent(Singleton<GameInterface>.instance.animations, true);
        Vector2 position = anchor.AddComponent<RectTransform>().anchoredPosition;
        Destroy(anchor);
        return position + Singleton<GameInterface>.instance.GetComponent<RectTransform>().sizeDelta * 0.5f;
    }
    
    bool collectInProgress = false;
    double timeForBubble = 0.0;
    
    public void OnCollectGrind(StorageRequest request) {
        // The flag is reset on both success and failure. On success, the next time is stored, the
        // icon shows as completed, and each bonus item is animated and added to the inventory.
        collectInProgress = false;
        if (request.success) {
            RemoteStatistic.GrindIconClick(locationInfo.grindMapItemInfo.StatisticName);
            next_collection_time = ((SROCollectGrind)request).nextCollectionTime;
            animator.SetInteger("state", STATE_COMPLETED);
            List<CountedItem> bonusItems = ((SROCollectGrind)request).bonus.items;
            for(int i = 0; i < bonusItems.Count; i++) {
                IInventoryChangeProcess process = UIAnimation.AnimateItemAppearance(bonusItems[i], this.gameObject);
                Singleton<Inventory>.instance.AddItem<GrindTraffic>(bonusItems[i], false, process).WithSpecificSource(locationInfo.grindMapItemInfo.StatisticName);
            }
        }
    }

    public IEnumerator GoNextLocation() {
        // The completed state is shown for one second before the map moves on.
        animator.SetInteger("state", STATE_COMPLETED);
        yield return new WaitForSeconds(1.0f);
        Singleton<MapWindow>.instance.OnNextLocation();
    }
    
    public static int currentIndex {
        get {
            // Throws if the current location's OriginalName was never registered.
            return locationTable[Model.Get<LocationInfo>(Storage.locationUID).OriginalName] + 1;
        }
    }
    
    public bool isCompleted {
        get {
            return locationIndex < currentIndex;
        }
    }
    
    public bool isSelected {
        get {
            return locationIndex == currentIndex;
        }
    }
    
    /// <summary>
    /// Missing points default to the previous sibling's position and then this icon's own. The path
    /// is drawn in cyan, scaled by lossyScale.z and offset by the parent's position. The first
    /// sibling draws nothing.
    /// </summary>
    public override void OnDrawGizmosSelected() {
        if (transform.GetSiblingIndex() == 0) {
          return;
        }
        if (points.Count < 1) {
            points.Add(transform.parent.GetChild(transform.GetSiblingIndex() - 1).localPosition);
        }
        if (points.Count < 2) {
            points.Add(transform.localPosition);
        }
        Gizmos.color = Color.cyan;
        Vector3 pos = transform.parent.position;
        float scale = transform.lossyScale.z;
        for (int i = 1; i < points.Count; ++i) {
            Gizmos.DrawLine(new Vector3(pos.x + points[i - 1].x * scale, pos.y + points[i - 1].y * scale, 0), new Vector3(pos.x + points[i].x * scale, pos.y + points[i].y * scale, 0));
        }
    }
  
    /// <summary>
    /// t is a fraction of the total polyline length. For points (0,0), (3,0), (3,4) the length is
    /// 7, so t = 0.5 targets 3.5. The first segment (3) does not reach it; on the second, the local
    /// t is (3.5−3)/4 = 0.125, giving (3, 0.5). A t of 1 or more returns the last point, and fewer
    /// than two points logs an error and returns zero.
    /// </summary>
    public Vector2 GetPathPosition(float t) {
        // Длина всего пути
        float length = 0.0f;
        if (points.Count < 2) {
            Debug.LogError("icon has no points: " + name);
            return new Vector2();
        }
        for (int i = 1; i < points.Count; ++i) {
            Vector2 lengthVector = points[i] - points[i - 1];
            length += Mathf.Sqrt(lengthVector.x * lengthVector.x + lengthVector.y * lengthVector.y);
        }
        // Длина пройденного пути
        float reallength = 0.0f;
        for (int i = 1; i < points.Count; ++i) {
            Vector2 part = points[i] - points[i - 1];
            float delta = Mathf.Sqrt(part.x * part.x + part.y * part.y);
            if (reallength + delta > t * length) {
                // Индекс тот же, но время надо сдвинуть
                t = (t * length - reallength) / delta;
                return points[i - 1] * (1 - t) + points[i] * t;
            }
            reallength += delta;
        }
        return points[points.Count - 1];
    }
}
