/*
 * Serializable reference record holding a grind item's bonus artikul id, collect time and id.
 */
using System;

[Serializable]
public class GrindMapItemInfo : ReferenceInfo
{
    public int bonus_artikul_id;
    public int collect_time;
    public int id;
}
