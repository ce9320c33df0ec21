// Stand-in for the Unity engine.
namespace UnityEngine.Events
{
	public abstract class UnityEventBase
	{
	}

	public delegate void UnityAction<T0>(T0 arg0);
}
