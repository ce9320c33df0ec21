/*
 * Shows or hides every renderer under the object, in edit mode as well as play mode. It checks
 * whether the object's index bit is set in the visibleVariations mask of the nearest
 * ContentVariationsDirector above it. Enabling the object re-evaluates this, and disabling it
 * hides the renderers.
 */
using UnityEngine;


[ExecuteInEditMode]
public class ContentVariation : MonoBehaviour {

    /// <summary>
    /// index is a bit position in the director's mask. With -1 the shift count wraps to 31, and
    /// index 31 itself gives a negative product, so either one stays hidden under a director.
    /// </summary>
    public int index = -1;
    private bool _visible = true;

    public bool visible
    {
        get { return _visible; }
        set
        {
            _visible = value;
            // Only renderers on active child objects are reached, and each one is overwritten
            // whatever another script set.
            foreach (var rend in this.GetComponentsInChildren<Renderer>())
            {
                rend.enabled = value;
            }
        }
    }

    public void OnEnable()
    {
        UpdateVisibility();
    }

    public void UpdateVisibility()
    {
        ContentVariationsDirector director = this.GetComponentInParent<ContentVariationsDirector>();
        if (director == null)
        {
            // Without a director the variation is always shown, with the renderers of its
            // children that OnDisable hid.
            this.visible = true;
            return;
        }
        int vis = director.visibleVariations;
        // Example: index 2 with mask 5 (binary 101) gives 4 & 5 = 4, so the variation is shown;
        // with mask 3 it gives 0, so it is hidden.
        this.visible = ((1 << this.index) & vis) > 0;
    }
    
    public void OnDisable()
    {
        this.visible = false;
    }
}
