/// <summary>
/// Lists decor states with UNKNOWN as zero, then OPENED, CRAFTING and CRAFTED.
/// </summary>
public enum LilobusDecorState
{
    UNKNOWN = 0,
    OPENED = 1,
    CRAFTING = 2,
    CRAFTED = 3,
}
