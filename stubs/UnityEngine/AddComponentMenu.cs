// Stand-in for the Unity engine: the AddComponentMenu attribute (editor menu path).

using System;

namespace UnityEngine
{
	public partial class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}
}
