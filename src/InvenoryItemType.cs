/*
 * Lists inventory item kinds numbered from ITEM 0 to MONEY 5.
 */
using UnityEngine;

public enum InvenoryItemType
{
    ITEM = 0,
    QUEST_ITEM = 1,
    EXP = 2,
    ENERGY = 3,
    ENERGYMAX = 4,
    MONEY = 5
}
