// Stand-in for the Unity engine.
namespace UnityEngine.UI
{
	public partial class InputField : Selectable
	{
		public string text = "";
	}
}
