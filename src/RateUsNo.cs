using UnityEngine;

/// <summary>
/// Follow-up shown after a negative rating. Yes closes the window and opens the wrapper's support
/// request form; No just closes it. Only ClickClose closes it, because Close is empty.
/// </summary>
public class RateUsNo : GameWindow<RateUsNo>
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
        this.ClickClose();
        ZendeskSoldavexWrapper.ShowRequestCreation();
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
