using UnityEngine;

/// <summary>
/// Follow-up shown after a positive rating. Yes opens the app's store listing URL and closes the
/// window; No just closes it. Close is empty, so only ClickClose closes it.
/// </summary>
public class RateUsYes : GameWindow<RateUsYes>
{
    public void Start()
    {
    }

    public override void Open()
    {
        base.Open();
    }

    public void ClickYes()
    {
        Application.OpenURL("market://details?id=com.bralaro.soldavex");
        this.ClickClose();
    }

    public void ClickNo()
    {
        this.ClickClose();
    }

    public override void Close()
    {
    }

    public void ClickClose()
    {
        base.Close();
    }

    public RectTransform buttonClose;
}
