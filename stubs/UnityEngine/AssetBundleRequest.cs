// Stand-in for the Unity engine.
namespace UnityEngine
{
	public partial class AssetBundleRequest : AsyncOperation
	{
		internal AssetBundleRequest(Object asset) { this.asset = asset; }
		public Object asset { get; }
	}
}
