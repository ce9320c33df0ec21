// Stand-in for the Unity engine.
namespace UnityEngine.UI
{
	public partial class Image : MaskableGraphic
	{
		public float fillAmount = 1;
		public bool preserveAspect;
		public Sprite sprite;
	}
}
