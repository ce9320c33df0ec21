// Stand-in for the Unity engine: a data object outside any game object.
using System;

namespace UnityEngine
{
	public partial class ScriptableObject : Object
	{
		public static T CreateInstance<T>() { return (T)(object)CreateInstance(typeof(T)); }

		public static ScriptableObject CreateInstance(Type type)
		{
			var so = (ScriptableObject)Serializer.New(type);
			so.Awaken();
			return so;
		}

		// Awake and OnEnable, sent when the object is made, copied or loaded (the asset loader calls it).
		internal void Awaken()
		{
			Engine.Send(this, "Awake");
			Engine.Send(this, "OnEnable");
		}
	}
}
