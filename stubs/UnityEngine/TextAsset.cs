// Stand-in for the Unity engine.
namespace UnityEngine
{
	public partial class TextAsset : Object
	{
		internal TextAsset(string text) { this.text = text; }
		public string text { get; }
	}
}
