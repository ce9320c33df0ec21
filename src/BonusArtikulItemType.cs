/// <summary>
/// Lists bonus item kinds with explicit numeric codes that have gaps between them.
/// </summary>
public enum BonusArtikulItemType
{
    EXP = 1,
    CRYSTALS = 3,
    ITEM = 11,
    BONUS = 12,
    ROOM = 20,
    BOX = 21,
    DECOR = 22
}
