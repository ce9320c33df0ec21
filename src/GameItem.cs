/*
 * Reference record for an inventory item kind: whether it stacks, its type, its price and an
 * optional tiered pricing id. It maps its type to an appearance animation name and a drop sound.
 */
using UnityEngine;

public class GameItem: SpriteInfo
{
    public bool stackable;

    public InvenoryItemType type;

    public bool purchasable;
    public Price price;

    public string fbObject;

    public bool askable;

    public int plato_artikul_id;

    /// <summary>
    /// Compares this item's own instanceUID with Model.MONEY_UID.
    /// </summary>
    public bool isMoney
    {
        get
        {
            return instanceUID == Model.MONEY_UID;
        }
    }

    /// <summary>
    /// ENERGY and ENERGYMAX share "AddEnergy", and any type not listed falls back to "AddItem".
    /// </summary>
    public virtual string appearanceAnimation
    {
        get 
        {
            switch(type)
            {
                case InvenoryItemType.MONEY: return "AddMoney";
                case InvenoryItemType.ENERGY: return "AddEnergy";
                case InvenoryItemType.ENERGYMAX: return "AddEnergy";
                case InvenoryItemType.EXP: return "AddExp";
                case InvenoryItemType.ITEM: return "AddResource";
                case InvenoryItemType.QUEST_ITEM: return "AddItem";
            }
            return "AddItem";
        }
    }

    public void PlayDropSound()
    {
        // Quest items use a separate drop sound; every other type uses the resource sound.
        var clip = type != InvenoryItemType.QUEST_ITEM ? GamePreferences.instance.resourceDropSound : GamePreferences.instance.questItemDropSound;
        Singleton< AudioManager>.instance.PlayUI( clip, 1f );
    }

    /// <summary>
    /// Looked up on each access; CountedItem.cost uses it when plato_artikul_id is above 0.
    /// </summary>
    public PlatoArtikulInfo platoInfo
    {
        get{
            return Model.Get<PlatoArtikulInfo>((uint)plato_artikul_id);
        }
    }
}
