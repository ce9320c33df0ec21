// Stand-in for the Unity engine: base types that the code names only through the types it uses.
using System;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}
}

namespace UnityEngine.EventSystems
{
	public abstract class AbstractEventData
	{
	}

	public class BaseEventData : AbstractEventData
	{
	}
}

namespace UnityEngine.UI
{
	public abstract class MaskableGraphic : Graphic
	{
	}

	public abstract class LayoutGroup : UnityEngine.EventSystems.UIBehaviour
	{
	}
}

namespace UnityEngine.Events
{
	public abstract class UnityEventBase
	{
	}

	public delegate void UnityAction<T0>(T0 arg0);
}
