/*
 * Pairs a grind item id with its next collection time; grindInfo looks up the GrindMapItemInfo in
 * Model on each access.
 */
using UnityEngine;

public class GrindItem 
{
    public uint grind_item_id;
    public uint next_collection_time;

    public GrindMapItemInfo grindInfo
    {
    	get
    	{
    		return Model.Get<GrindMapItemInfo>(grind_item_id);
    	}
    }

}
