// Stand-in for the Unity engine.
namespace UnityEngine.Events
{
	public delegate void UnityAction();
}
