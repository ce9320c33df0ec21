/*
 * Keeps a static registry of every LabeledObject between Awake and OnDestroy, held through weak
 * references so the list never keeps a component alive; AllLabels yields only the live ones.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LabeledObject : MonoBehaviour
{
	public string label;

	private static List<System.WeakReference> allObjects = new List<System.WeakReference> ();

	private System.WeakReference currentRef;

	private void Awake()
	{
		currentRef = new System.WeakReference (this);
		allObjects.Add (currentRef);
	}

	void OnDestroy()
	{
		allObjects.Remove(currentRef);
		currentRef = null;
	}

	/// <summary>
	/// Creating or destroying a LabeledObject while this is being enumerated changes the list and
	/// makes the enumeration throw.
	/// </summary>
	public static IEnumerable<LabeledObject> AllLabels()
	{
		foreach (var wr in allObjects)
			if (wr.IsAlive)
				yield return wr.Target as LabeledObject;
	}



}
