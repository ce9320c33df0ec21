/*
 * First step of the rating dialog. Like leads to RateUsYes and hate leads to RateUsNo, each after
 * closing this window. Close is empty, so only ClickClose closes it.
 */
using UnityEngine;

public class RateUsFirst : GameWindow<RateUsFirst>
{
    public void Start()
    {
    }

    public override void Open()
    {
        base.Open();
    }

    public void ClickLike()
    {
        this.ClickClose();
        Singleton<RateUsYes>.instance.Open();
    }

    public void ClickHate()
    {
        this.ClickClose();
        Singleton<RateUsNo>.instance.Open();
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
