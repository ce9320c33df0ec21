/*
 * Builds a slash-separated path of object names from the scene root down to the given object, e.g.
 * Root/Child/go.
 */
using UnityEngine;
using System.Text;

public static class GameObjectExtension
{
	public static string Hierarchy(this GameObject go)
	{
		var sb = new StringBuilder(go.name);
		Transform t = go.transform;
		while (t.parent != null)
		{
			t = t.parent;
			sb.Insert(0, t.gameObject.name + "/");
		}
		return sb.ToString();
	}
}
