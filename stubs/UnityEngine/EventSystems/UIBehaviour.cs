// Stand-in for the Unity engine.
namespace UnityEngine.EventSystems
{
	public abstract partial class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive() { return isActiveAndEnabled; }
		protected virtual void OnEnable() { }
		protected virtual void OnRectTransformDimensionsChange() { }
		protected virtual void Start() { }
	}
}
