/*
 * Component whose Start and Update are empty and which holds no state.
 */
using UnityEngine;

public class GlobalParametersCollection : MonoBehaviour 
{
	void Start () {
	
	}
	
	void Update () {
	
	}
}
