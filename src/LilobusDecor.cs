/*
 * Tracks the crafting state and end time of one decor item and turns them into values on the local
 * clock for display.
 */
using UnityEngine;

public class LilobusDecor
{
    public uint decor_artikul_id;
    public LilobusDecorState state;
    public uint end_time;

    private DecorArtikulInfo _decorArtikul;

    public LilobusDecor()
    {
    }

    public DecorArtikulInfo decorArtikul
    {
        get
        {
            // The asset is cached after the first successful load. A failed load leaves the field
            // null, so each later read loads and logs again.
            if (_decorArtikul == null)
            {
                _decorArtikul = Reference.GetAsset<DecorArtikulInfo>(Model.PREFIX_DECOR_ARTIKUL + this.decor_artikul_id);
                if (_decorArtikul == null)
                {
                    Debug.LogError("there is no decor artikul " + Model.PREFIX_DECOR_ARTIKUL + this.decor_artikul_id);
                }
            }
            return _decorArtikul;
        }
    }

    public float completeAt
    {
        get
        {
            // For a decor that is crafting, this adds the server-side seconds left (end_time minus
            // Storage.timeNow) to TrueTime.realtimeSinceStartup, giving the moment of completion
            // on the local clock. Any other state gives 0.
            if (this.state == LilobusDecorState.CRAFTING)
                return TrueTime.realtimeSinceStartup + (float)(this.end_time - Storage.timeNow);
            return 0;
        }
    }

    public bool is_craft_ready
    {
        get
        {
            return this.state == LilobusDecorState.CRAFTING && this.end_time <= Storage.timeNow;
        }
    }
}
