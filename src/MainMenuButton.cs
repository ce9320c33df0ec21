/*
 * Handles the main-menu button: an Animator bool "open" toggles the menu, opening the grind window
 * closes it, and the Facebook action opens a page or sends an app request.
 */
using Facebook.Unity;
using TMPro;
using UnityEngine;

public class MainMenuButton : MonoBehaviour {
	private Animator animator;


	void Start() {
		animator = GetComponent<Animator>();
	}

	void Update() {

	}

	public void ConnectFB() {
		if (FB.IsLoggedIn) {
			Application.OpenURL("https://www.facebook.com/examplegamepage");
			return;
		}
		Storage.DoRequest(new SRSAppRequests(), null);
	}

	public void OpenGrindInventory() {
		Singleton<GrindWindow>.instance.Open();
		animator.SetBool("open", false);
	}

	public void Toggle() {
		animator.SetBool("open", !animator.GetBool("open"));
	}
}
