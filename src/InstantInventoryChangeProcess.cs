/*
 * A change process whose wait ends at once, because WaitForAnimationComplete yields nothing. Its
 * shared instance is the default that InventoryChangedEventArgs uses when the process is null.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Dictionary = System.Collections.Generic.Dictionary<string, object>;
using DictionaryString = System.Collections.Generic.Dictionary<string, string>;

public class InstantInventoryChangeProcess : IInventoryChangeProcess
{
	public static IInventoryChangeProcess instance = new InstantInventoryChangeProcess();
	
	public IEnumerator WaitForAnimationComplete()
	{
		yield break;
	}
}
