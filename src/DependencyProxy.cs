/*
 * A component that only holds a public list of Unity objects, which starts empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class DependencyProxy : MonoBehaviour
{
	public List<Object> dependencies = new List<Object>();
}
