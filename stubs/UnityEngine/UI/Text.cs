// Stand-in for the Unity engine.
namespace UnityEngine.UI
{
	public partial class Text : MaskableGraphic
	{
		public string text = "";
	}
}
