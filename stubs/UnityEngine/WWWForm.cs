// Stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public partial class WWWForm
	{
		public WWWForm() { throw new NotImplementedException(); }
		public void AddField(string fieldName, string value) { throw new NotImplementedException(); }
	}
}
