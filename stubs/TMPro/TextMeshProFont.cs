// Stand-in for TextMesh Pro.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace TMPro
{
	public partial class TextMeshProFont : ScriptableObject
	{
	}
}
