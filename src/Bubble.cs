/*
 * Speech bubble that follows its attachment and dismisses itself when timeToShow runs out. An
 * inspector value of zero means it never times out. A click on empty space, a cut-scene that
 * starts after the bubble appeared, a cut-scene skip, or Close forces the time to zero. The
 * Animator's visible flag is then cleared and a close sound plays once. The object is destroyed on
 * a frame where the time is at most zero and isVisible is false.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Bubble : AttachedUIElement {

	public TextMeshProUGUI text;
	public RectTransform body;
	public float timeToShow = 4.0f;
	[HideInInspector]
	public bool isVisible = false;

	bool isStartInCutScene;

	public void Awake() {
		// Clears any skip flagged earlier, so it cannot close this new bubble on its first frame.
		Singleton<CutSceneSkip>.instance.bSkip = false;
		// Counts instances from Awake until OnDestroy, whether visible or not.
		bubblesCount++;
	}

	public override void Start() {
		base.Start();

		isStartInCutScene = CutSceneController.isCutSceneRun;

		if ( this.timeToShow == 0 ) this.timeToShow = Single.PositiveInfinity;
		isVisible = false;

		// The lambda is kept in a field so that OnDestroy can remove this exact listener.
		Singleton<GameInterface>.instance.DummySpaceClicked.AddListener(onDummySpaceClicked = () => this.timeToShow = 0);

		Singleton<AudioManager>.instance.PlayUI(GamePreferences.instance.bubbleSound);
	}

	private bool closing = false;
	UnityEngine.Events.UnityAction onDummySpaceClicked;

	public override void Update () {
		base.Update();
		
		if (!isStartInCutScene && CutSceneController.isCutSceneRun) {
			this.timeToShow = 0;
		} else if (Singleton<CutSceneSkip>.instance.bSkip) {
			Singleton<CutSceneSkip>.instance.bSkip = false;
			this.timeToShow = 0;
		}

		RectTransform parentRect = (transform.parent as RectTransform);
		RectTransform rect = GetComponent<RectTransform>();

		// Shifts the text body left when the bubble overflows the parent's right half. For x 300,
		// width 200 and parent width 800, offset is 100 and textXOffset is -0.55; the shift is
		// capped at -0.8.
		float offset = Mathf.Max(0, rect.anchoredPosition.x + rect.rect.width - parentRect.rect.width * 0.5f);
		float textXOffset = Mathf.Max(-0.8f, -1.1f * offset / rect.rect.width);
		body.anchorMin = new Vector2(textXOffset, 0);
		body.anchorMax = new Vector2(1 + textXOffset, 0);

		if (this.timeToShow == Single.PositiveInfinity) return;

		this.timeToShow -= Time.deltaTime;
		if (this.timeToShow <= 0 && !closing) {
			GetComponent<Animator>().SetBool("visible", false);

			Singleton<AudioManager>.instance.PlayUI(GamePreferences.instance.bubbleCloseSound);

			closing = true;
		}
		if (this.timeToShow <= 0 && !isVisible)
			GameObject.Destroy(this.gameObject);
	}

	public override Vector3 GetAttachmentPosition() {
		// Bubbles parented to the windows container divide their attachment's transform position
		// by the screen size instead of projecting through the camera.
		if ( transform.parent == Singleton<GameInterface>.instance.windows ) {
			Vector3 p = attachment.transform.position;
			return new Vector3( p.x / Screen.width, attachment.transform.position.y / Screen.height, 0 );
		} else {
			return base.GetAttachmentPosition();
		}
		
	}

	public void Close() {
		this.timeToShow = 0;
	}

	public static int bubblesCount = 0;
	public void OnDestroy() {
		bubblesCount--;
		if (Singleton<GameInterface>.HasInstance)
			Singleton<GameInterface>.instance.DummySpaceClicked.RemoveListener(onDummySpaceClicked);
	}
}
