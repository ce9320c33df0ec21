using UnityEngine;

/// <summary>
/// Logs the material reference when the object starts.
/// </summary>
public class EchoCombine : EchoGameObject {

		
		
	// Use this for initialization
	void Start () {
		
		Debug.Log("Materials: "+outlineMaterial);
	}

}
