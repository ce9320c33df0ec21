/*
 * Drives the icon's animator from an IInteractionProgress each frame after the base update.
 * Started work sets inProgress; finished work swaps it for complete. Without a progress, only the
 * base update runs.
 */
using UnityEngine.UI;

public class ProgressIcon : InteractionIcon
{
    public override void Update()
    {
        base.Update();
        if (this.progress == null)
        {
            return;
        }
        if (this.progress.started)
        {
            this.animator.SetBool("inProgress", true);
            if (this.progress.complete)
            {
                this.animator.SetBool("inProgress", false);
                this.animator.SetBool("complete", true);
            }
            else if (this.progress.started)
            {
                this.animator.SetBool("inProgress", true);
                this.animator.SetBool("complete", false);
                // The image shows the part remaining: a progress of 0.25 gives a fill of 0.75.
                this.progressImage.fillAmount = 1f - this.progress.value;
            }
        }
        else
        {
            // complete is left as it was when progress is not started.
            this.animator.SetBool("inProgress", false);
        }
    }

    public Image progressImage;

    public Image content;

    public IInteractionProgress progress;
}
