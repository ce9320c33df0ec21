// Stand-in for the Unity engine: a component that can be enabled; it receives the life-cycle messages.
using System;

namespace UnityEngine
{
	public partial class Behaviour : Component
	{
		// Stored as "m_Enabled", as in Unity's own files.
		bool m_Enabled = true;
		[NonSerialized] internal bool m_OnEnabled;
		[NonSerialized] internal bool m_Started;

		public bool enabled
		{
			get { return m_Enabled; }
			set { if (m_Enabled != value) { m_Enabled = value; if ((object)gameObject != null) Engine.Refresh(this); } }
		}

		public bool isActiveAndEnabled { get { return m_OnEnabled; } }
	}
}
