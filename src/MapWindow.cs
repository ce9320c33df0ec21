/*
 * Map window that moves the player to another location. OnNextLocation centres the background on
 * the loading icons, waits two seconds, then asks Storage for the info of nextLocation. On a
 * reply, a coroutine either changes level to the location's start scene or reports a server block.
 * The static mode decides whether the player may dismiss the window: GRIND shows a close button,
 * while TRAVEL has none. The overridden Close is empty, so the window closes only through the
 * base.Close calls here.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;

public class MapWindow : GameWindow<MapWindow>
{
    public String caption
    {
        get
        {
            return this.captionText.text;
        }
        set
        {
            this.captionText.text = value;
        }
    }

    public LocationInfo nextLocation
    {
        get
        {
            return this._nextLocation;
        }
        set
        {
            this._nextLocation = value;
        }
    }

    protected override void Init()
    {
        base.Init();
        // Each window gets its own copy of the shared main-menu button, placed under
        // mainMenuAnchor without keeping world position.
        this.btnMenu = UnityEngine.Object.Instantiate<GameObject>(GamePreferences.instance.mainMenuButton);
        this.btnMenu.transform.SetParent(this.mainMenuAnchor, false);
    }

    public void OnNextLocation()
    {
        if (Storage.state == StorageState.OFFLINE)
        {
            this.OfflineMessage();
            return;
        }
        this.isLoading = true;
        // Negating the icons' local position puts them at the centre of the background. OnScroll
        // keeps it there while isLoading is set.
        this.bgContent.localPosition = -this.loadingController.icons.transform.localPosition;
        base.StartCoroutine(this.GoNextLocation());
    }

    public IEnumerator GoNextLocation()
    {
        this.caption = String.Empty;
        yield return new WaitForSeconds(2f);
        // The reply arrives through OnNewLocationInfo, which hands it to a coroutine so the level
        // change can be awaited.
        Storage.DoRequest(new SROGetLocationInfo(this.nextLocation), this.OnNewLocationInfo);
        yield return null;
        yield break;
    }

    private void OnNewLocationInfo(StorageRequest request)
    {
        base.StartCoroutine(this.HandleOnNewLocationInfo(request));
    }

    private IEnumerator HandleOnNewLocationInfo(StorageRequest request)
    {
        if (request.success)
        {
            Storage.locationUID = (request as SROGetLocationInfo).location.InstanceUID;
            // The window closes and isLoading clears only after the preloader finishes the level
            // change.
            yield return base.StartCoroutine(Singleton<Preloader>.instance.DoChangeLevel((request as SROGetLocationInfo).location.startScene, null));
            base.Close();
            this.isLoading = false;
        }
        else
        {
            this.isLoading = false;
            // On failure the local state is committed. The window closes and the message shows
            // only while still connected; otherwise the window stays open.
            Storage.Commit();
            if (!Storage.isDisconnected)
            {
                base.Close();
                Singleton<MessageWindow>.instance.Show(Model.GetText("gui.location_changing_was_blocked_by_server"), null, MessageWindow.Options.None);
            }
        }
        yield break;
    }

    public void OfflineMessage()
    {
        Singleton<MessageWindow>.instance.Show(Model.GetText("gui.change_location_require_online"), Model.GetText("gui.offline_title"), MessageWindow.Options.None);
    }

    public void OnScroll(Vector2 scroll)
    {
        // Clamps the background's x to a band around the icons. With icons at x = 30, minX is -80
        // and maxX is 80. A drag to -100 is pushed back to -80.
        Single minX = -110f + this.loadingController.icons.transform.localPosition.x;
        Single maxX = -minX;
        if (this.bgContent.localPosition.x < minX)
        {
            this.bgContent.localPosition = this.bgContent.localPosition + new Vector3(minX - this.bgContent.localPosition.x, 0f, 0f);
        }
        else if (this.bgContent.localPosition.x > maxX)
        {
            this.bgContent.localPosition = this.bgContent.localPosition - new Vector3(this.bgContent.localPosition.x - maxX, 0f, 0f);
        }
        if (this.isLoading)
        {
            this.bgContent.localPosition = -this.loadingController.icons.transform.localPosition;
        }
    }

    public void OpenWithoutRelocation()
    {
        MapWindow.mode = MapWindowMode.GRIND;
        this.OpenWindow();
    }

    public override void Open()
    {
        MapWindow.mode = MapWindowMode.TRAVEL;
        if (!Facebook.Unity.FB.IsLoggedIn)
        {
            Singleton<FacebookConnectWindow>.instance.Open();
        }
        this.OpenWindow();
    }

    private void OpenWindow()
    {
        this.caption = String.Empty;
        // The close button exists only in GRIND mode, which matches what ClickClose allows.
        this.btnClose.SetActive(MapWindow.mode == MapWindowMode.GRIND);
        this.btnMenu.SetActive(true);
        // Read before base.Open, so loadingController.Restore runs only when the singleton already
        // existed beforehand.
        Boolean hasInstance = Singleton<MapWindow>.HasInstance;
        base.Open();
        if (hasInstance)
        {
            this.loadingController.Restore();
        }
    }

    /// <summary>
    /// Left empty so generic close requests don't dismiss the map; ClickClose and the location
    /// change call base.Close directly.
    /// </summary>
    public override void Close()
    {
    }

    public void ClickClose()
    {
        if (MapWindow.mode == MapWindowMode.GRIND)
        {
            base.Close();
        }
    }

    public TextMeshProUGUI captionText;

    public RectTransform bgContent;

    public GameObject btnClose;

    public RectTransform mainMenuAnchor;

    public static MapWindowMode mode;

    public MapLoadingController loadingController;

    private GameObject btnMenu;

    private Boolean isLoading;

    private LocationInfo _nextLocation;
}
