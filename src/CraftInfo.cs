/*
 * Serializable location-bound record listing recipe UIDs along with ab_test_id and ab_test_type
 * arrays.
 */
using System;

[Serializable]
public class CraftInfo : RefLocationInfo
{
    public string[] recipes_uids;
    public int[] ab_test_id;
    public int[] ab_test_type;
}
