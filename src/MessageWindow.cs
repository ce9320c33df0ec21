/*
 * Modal message box with an optional action after closing. Show fills the header and text and
 * stores the Options. For the three fatal options it moves itself under the Preloader, hides the
 * game interface, removes any cut scene and shows the preloader. Any tap then closes it. Close
 * then quits, reloads the game, or opens the store page and quits, according to the stored option.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;

public class MessageWindow : GameWindow<MessageWindow>
{
    private Boolean closeOnTap
    {
        get
        {
            // These options are treated as fatal: any new tap or touch anywhere dismisses the
            // window and runs its close action.
            return this.currentOptions == MessageWindow.Options.ReloadOnClose || this.currentOptions == MessageWindow.Options.QuitOnClose || this.currentOptions == MessageWindow.Options.AppStoreOnClose;
        }
    }

    public void Update()
    {
        if (this.closeOnTap && (Input.GetMouseButtonDown(0) || Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began))
        {
            this.Close();
        }
    }

    protected override void AttachWindow()
    {
        // The window starts hidden; Show makes it visible through base.Open.
        base.gameObject.SetActive(false);
    }

    public void ShowNoInternet(MessageWindow.Options options = MessageWindow.Options.ReloadOnClose)
    {
        this.Show(Model.GetText("gui.disconnect"), Model.GetText("gui.disconnect_title"), options);
    }

    public void ShowProjectClosed(MessageWindow.Options options = MessageWindow.Options.ReloadOnClose)
    {
        this.Show(Model.GetText("gui.project_is_closed"), Model.GetText("gui.project_is_closed_title"), options);
    }

    public void Show(String strMessage, String strHeader = null, MessageWindow.Options options = MessageWindow.Options.None)
    {
        base.Open();
        // A null header falls back to the localised default title; an empty string is used as
        // given.
        this.header.text = ((strHeader != null) ? strHeader : Model.GetText("gui.message"));
        this.message.text = strMessage;
        this.currentOptions = options;
        if (this.closeOnTap)
        {
            // For fatal messages the window is moved under the Preloader, so it stays up while the
            // game interface is hidden and the game reloads.
            base.transform.SetParent(Singleton<Preloader>.instance.transform);
            if (Singleton<GameInterface>.HasInstance)
            {
                Singleton<GameInterface>.instance.gameObject.SetActive(false);
            }
            CutSceneController.Destroy();
            Preloader.Show();
        }
        // Last sibling draws on top of the other windows under the same parent.
        base.transform.SetAsLastSibling();
    }

    public override void Close()
    {
        base.Close();
        switch (this.currentOptions)
        {
        case MessageWindow.Options.QuitOnClose:
            Application.Quit();
            break;
        case MessageWindow.Options.ReloadOnClose:
            if (Singleton<GameInterface>.HasInstance)
            {
                Singleton<GameInterface>.instance.gameObject.SetActive(true);
            }
            // The reload runs on the Preloader instance, so it does not depend on this window
            // staying active after closing.
            Singleton<Preloader>.instance.StartCoroutine(this.DoReload());
            break;
        case MessageWindow.Options.AppStoreOnClose:
            Application.OpenURL("itms-apps://itunes.apple.com/app/id" + Config.IOSAppID);
            Application.Quit();
            break;
        }
        // Reset to None, so a later Close or tap runs no action again.
        this.currentOptions = MessageWindow.Options.None;
    }

    private IEnumerator DoReload()
    {
        Preloader.Show();
        // The half-second wait gives the preloader time to show before Game.Reload(false) runs.
        yield return new WaitForSeconds(0.5f);
        Game.Reload(false);
        yield break;
    }

    public TextMeshProUGUI header;

    public TextMeshProUGUI message;

    protected MessageWindow.Options currentOptions;

    public enum Options
    {
        None,
        ReloadOnClose,
        QuitOnClose,
        AppStoreOnClose
    }
}
