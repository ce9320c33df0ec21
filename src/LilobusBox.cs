/*
 * Holds one placed box: the box and decor ids, position, rotation and the time it empties. The
 * artikul properties turn these ids into reference data through Model.Get.
 */
using UnityEngine;

public class LilobusBox
{
    /// <summary>
    /// Id of box itself
    /// </summary>
    public uint box_artikul_id;       

    /// <summary>
    /// Id of decor in box
    /// </summary>
    public uint decor_artikul_id;      

    public int x;
    public int y;
    public int rotation;

    /// <summary>
    /// Time when box will be empty.
    /// </summary>
    public uint next_collection_time;

    public LilobusBox() { }

    /// <summary>
    /// Copies each field of box one by one, so the new box shares no state with the source; box
    /// must not be null.
    /// </summary>
    public LilobusBox(LilobusBox box)
    {
        box_artikul_id       = box.box_artikul_id;
        decor_artikul_id     = box.decor_artikul_id;
        x                    = box.x;
        y                    = box.y;
        rotation             = box.rotation;
        next_collection_time = box.next_collection_time;
    }

    /// <summary>
    /// box_artikul_id has to be set first, because boxArtikul reads it to supply the default
    /// position and rotation. A decor id of 0 makes decorArtikul return null.
    /// </summary>
    public LilobusBox( uint box_artikul_id )
    {
        this.box_artikul_id      = box_artikul_id;
        this.decor_artikul_id    = 0;
        this.x                   = boxArtikul.pos_x;
        this.y                   = boxArtikul.pos_y;
        this.rotation            = boxArtikul.rotation;
        this.next_collection_time= 0;
    }

    public BoxArtikulInfo boxArtikul
    {
        get { return Model.Get<BoxArtikulInfo>(box_artikul_id); }
    }
    
    public DecorArtikulInfo decorArtikul
    {
        // 0 means no decor, so no lookup is made for it.
        get { return decor_artikul_id != 0 ? Model.Get<DecorArtikulInfo>(decor_artikul_id) : null; }
    }
}
