using UnityEngine;

/// <summary>
/// Outline and overlay highlight of one renderer's object: keeps the outline state, colors and
/// materials.
/// </summary>
public class EchoGameObject : MonoBehaviour
{
	public bool activeAtStart = true;
	public Material outlineMaterial;
	public Material overlayMaterial;
	public Color outlineColor;
	public Color overlayColor;
	public bool outlined;

	public static EchoGameObject Add(GameObject go, bool a, bool b, Material outlineMaterial, Material overlayMaterial)
	{
		var echo = go.AddComponent<EchoGameObject>();
		echo.outlineMaterial = outlineMaterial;
		echo.overlayMaterial = overlayMaterial;
		return echo;
	}

	void Start()
	{
		Outline(activeAtStart);
	}

	public void SetOutlineColor(Color color)
	{
		outlineColor = color;
	}

	public void SetOutlineOverlayColor(Color color)
	{
		overlayColor = color;
	}

	public void Outline(bool on)
	{
		outlined = on;
	}
}
