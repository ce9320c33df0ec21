/*
 * Copies this object's sibling index into the Animator's "order" integer at start, and copies it
 * again whenever "order" reads -1.
 */
using UnityEngine;

public class AnimatorOrder : MonoBehaviour {
	void Start ()
	{
		GetComponent<Animator> ().SetInteger ("order", transform.GetSiblingIndex ());
	}

	void Update() {
		if (GetComponent<Animator>().GetInteger("order") == -1) {
			GetComponent<Animator> ().SetInteger ("order", transform.GetSiblingIndex ());
		}
	}
}
