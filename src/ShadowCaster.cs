/*
 * Moves its object onto the CastShadows layer. While a FastShadowProjector's camera renders it, it
 * swaps in that projector's caster material and restores the original afterwards. Enabling or
 * disabling asks the projector to redraw.
 */
using UnityEngine;

public class ShadowCaster : MonoBehaviour 
{
	public void Awake()
	{
		this.gameObject.layer = LayerMask.NameToLayer("CastShadows");
	}

	static Material[] recieverMaterials;

	private Material[] originalMaterials;
	private Material originalMaterial;

	public void OnWillRenderObject()
	{
		FastShadowProjector targetProjector = Camera.current.GetComponent<FastShadowProjector>();
		if (targetProjector != null)
		{
			var rend = GetComponent<Renderer>();
			// Saved before the swap so OnRenderObject can put it back.
			originalMaterial = rend.sharedMaterial;
			rend.material = targetProjector.shadowCasterMaterial;
		}
	}
	public void OnRenderObject()
	{
		var rend = GetComponent<Renderer>();

		if (originalMaterial == null)
			return;
			
		if (Camera.current.GetComponent<FastShadowProjector>() != null)
		{
			rend.sharedMaterial = originalMaterial;
		}
	}
	public void OnEnable()
	{
		FastShadowProjector.UpdateShadows();
	}

	public void OnDisable()
	{
		FastShadowProjector.UpdateShadows();
	}
}
