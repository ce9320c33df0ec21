// Stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public partial class Sprite : Object
	{
		public Rect rect { get; }
		public Texture2D texture { get; }
		public Rect textureRect { get; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { throw new NotImplementedException(); }
	}
}
