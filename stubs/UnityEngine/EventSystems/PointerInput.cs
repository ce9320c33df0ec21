// Stand-in for the Unity engine: the event system's pointer input, fed by the host and tests.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public static class PointerInput
	{
		private static PointerEventData data;
		private static GameObject pressed;

		// A click on the object: pointer down and up at once.
		public static void Click(GameObject target) { Click(target, target.transform.position); }

		public static void Click(GameObject target, Vector3 worldPosition)
		{
			Down(target, worldPosition);
			Up(target);
		}

		// Pointer down over the object (a hold lasts until Up).
		public static void Down(GameObject target) { Down(target, target.transform.position); }

		public static void Down(GameObject target, Vector3 worldPosition)
		{
			pressed = null;
			if (!target.activeInHierarchy)
				return;
			data = new PointerEventData();
			data.pointerCurrentRaycast = new RaycastResult { worldPosition = worldPosition };
			pressed = ExecuteHierarchy<IPointerDownHandler>(target, h => h.OnPointerDown(data)) ?? GetEventHandler<IPointerClickHandler>(target);
		}

		// Pointer up over the object: up goes to the pressed object, a click follows when it is also the click handler here.
		public static void Up(GameObject target)
		{
			GameObject press = pressed;
			pressed = null;
			if (press == null)
				return;
			Execute<IPointerUpHandler>(press, h => h.OnPointerUp(data));
			if (target.activeInHierarchy && press == GetEventHandler<IPointerClickHandler>(target))
				Execute<IPointerClickHandler>(press, h => h.OnPointerClick(data));
		}

		private static List<T> Handlers<T>(GameObject go) where T : class
		{
			var list = new List<T>();
			if (go == null || !go.activeInHierarchy)
				return list;
			foreach (Component c in go.GetComponents<Component>())
			{
				Behaviour b = c as Behaviour;
				if (c is T && (b == null || b.isActiveAndEnabled))
					list.Add(c as T);
			}
			return list;
		}

		// A handler's exception is logged and the others still run, as in the engine's event system.
		private static bool Execute<T>(GameObject go, Action<T> call) where T : class
		{
			List<T> list = Handlers<T>(go);
			foreach (T h in list)
			{
				try { call(h); }
				catch (Exception e) { Debug.LogException(e); }
			}
			return list.Count > 0;
		}

		private static GameObject ExecuteHierarchy<T>(GameObject go, Action<T> call) where T : class
		{
			for (Transform t = go.transform; t != null; t = t.parent)
				if (Execute(t.gameObject, call))
					return t.gameObject;
			return null;
		}

		private static GameObject GetEventHandler<T>(GameObject go) where T : class
		{
			for (Transform t = go.transform; t != null; t = t.parent)
				if (Handlers<T>(t.gameObject).Count > 0)
					return t.gameObject;
			return null;
		}
	}
}
