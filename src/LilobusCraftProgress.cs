/*
 * Progress of one box becoming a decor item, read from Storage's box and decor lists. Update finds
 * the box's decor. It clears the decor if that decor is already crafted, or else takes the decor's
 * finish time on the TrueTime.realtimeSinceStartup clock. Boost and Complete pass the decor on to
 * Storage.
 */
using UnityEngine;
using System.Linq;

public class LilobusCraftProgress : IInteractionProgress
{
    public string boxArtikulUID;
    public float completeAt;
    public DecorArtikulInfo decor;
    
    public LilobusCraftProgress(string boxArtikulUID)
    {
        this.boxArtikulUID = boxArtikulUID;
        // Reads Storage at once, so the box must already be in Storage.lilobusBoxes; First throws
        // when no entry matches.
        this.Update();
    }

    public float remainingTime
    {
        get
        {
            return this.completeAt - TrueTime.realtimeSinceStartup;
        }
    }

    public void Update()
    {
        // With no decor, the finish time stays 0, so remainingTime is negative and complete reads
        // true.
        this.completeAt = 0;

        this.decor = Storage.lilobusBoxes.Where(b => b.boxArtikul.InstanceUID == this.boxArtikulUID).First().decorArtikul;
        if (this.decor != null)
        {
			if ( Storage.lilobusDecors.Where(d => d.decorArtikul == decor).First().state == LilobusDecorState.CRAFTED ) {
				decor = null;
			} else {
				this.completeAt = Storage.lilobusDecors.Where(d => d.decor_artikul_id == this.decor.server_id).First().completeAt;
			}
        }
    }

    public void Boost()
    {
        Storage.LilobusDecorCraftSpeedUp(this.decor);
        // After a boost, the decor finishes half a second later.
        this.completeAt = TrueTime.realtimeSinceStartup + 0.5f;
    }

    public void Complete()
    {
        Storage.LilobusDecorCraftEnd(this.decor);
        this.decor = null;
    }

    public bool started
    {
        get { return true; }
    }
    public bool complete
    {
        get { return this.remainingTime <= 0; }
    }

    public float value
    {
        // Craft times below one second are treated as one, so a zero time does not divide by zero.
        // For example, 30 s left of a 60 s craft gives 0.5.
        get { return this.remainingTime / Mathf.Max(1f, this.decor.craft_time); }
    }

    public Sprite sprite
    {
        get
        {
            return this.decor.sprite;
        }
    }
}
