// Stand-in for the Unity engine.
namespace UnityEngine.UI
{
	public partial interface ILayoutController
	{
		void SetLayoutHorizontal();
		void SetLayoutVertical();
	}

	public partial interface ILayoutSelfController : ILayoutController
	{
	}
}
