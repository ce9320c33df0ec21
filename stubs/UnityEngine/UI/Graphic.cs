// Stand-in for the Unity engine.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract partial class Graphic : UIBehaviour
	{
		public Color color = Color.white;
		public RectTransform rectTransform { get { return transform as RectTransform; } }
		// Nothing is drawn, so the fade ends at once.
		public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { color = new Color(color.r, color.g, color.b, alpha); }
	}
}
