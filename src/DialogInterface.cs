/*
 * Shows a two-portrait conversation one line at a time under the interface's dialogs container.
 * Callers set the titles, text, sprite uids, leftSpeak and lastReplica, then call ShowDialog for
 * the first line and ShowNext for later ones, and Hide to end it. ShowDialog and Hide pair a
 * "dialog" lock on the main interface with turning cut-scene skipping off and back on. Each text
 * key is reported with how long it stayed on screen.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class DialogInterface : Singleton<DialogInterface>
{
	public GameObject bg;
	public GameObject imageLeft;
	public GameObject imageRight;
	public GameObject nameLeft;
	public GameObject nameRight;
	public GameObject next;
	public GameObject close;
	public TextMeshProUGUI replica;
	public bool lastReplica;
	public bool leftSpeak = true;
	/// <summary>
	/// Milliseconds a line must stay up before EndReplica can set isNext and before Update shows
	/// the next button.
	/// </summary>
	public int delayTime;

	public string titleLeft = string.Empty;
	public string titleRight = string.Empty;
	public string text = string.Empty;

	private string _spriteLeftUid;
	public string spriteLeftUid {
		get {
			return this._spriteLeftUid;
		}
		// Outside the editor the previously loaded sprite's asset is disposed before the new uid
		// is loaded. Null just clears the sprite, which Hide uses to release both portraits.
		set {
			if (!Application.isEditor && this.spriteLeft != null) {
				AssetReferenceInfo.Dispose( this._spriteLeftUid );
			}
			this._spriteLeftUid = value;
			if (value != null) {
				this.spriteLeft = AssetReferenceInfo.GetAsset<Sprite>( value );
			} else {
				this.spriteLeft = null;
			}
		}
	}

	private string _spriteRightUid;
	public string spriteRightUid {
		get {
			return this._spriteRightUid;
		}
		set {
			if (!Application.isEditor && this.spriteRight != null) {
				AssetReferenceInfo.Dispose( this._spriteRightUid );
			}
			this._spriteRightUid = value;
			if (value != null) {
				this.spriteRight = AssetReferenceInfo.GetAsset<Sprite>( value );
			} else {
				this.spriteRight = null;
			}
		}
	}

	private Sprite spriteLeft;
	private Sprite spriteRight;
	public bool isNext;
	private string textStart;

	private float timeStart;
	private float timeToNext;


	public bool isActive {
		get {
			return this.gameObject.activeInHierarchy;
		}
	}

	public static Color clrBlue = new Color( 9f / 255f, 21f / 255f, 46f / 255f );


	protected override void Init()
	{
		this.transform.SetParent( GameInterface.instance.dialogs, false );
		this.gameObject.SetActive( false );
	}
		
	public void ShowDialog() {
		CutSceneSkip.instance.Off();
		this.gameObject.SetActive( true );
		GameInterface.instance.Lock( "dialog" );
		this.ShowNext();
	}

	/// <summary>
	/// Reports the previous line first so its timing ends before UpdateView replaces textStart.
	/// Example: delayTime 1500 at unscaled time 10 gives timeToNext 11.5.
	/// </summary>
	public void ShowNext() {
		this.OldReplicaClosed();
		this.isNext = false;
		this.UpdateView();
		this.timeStart = Time.unscaledTime;
		this.timeToNext = Time.unscaledTime + ( this.delayTime / 1000f );
		AudioManager.instance.PlayUI( GamePreferences.instance.nextDialog );
	}
	
	public void Hide() {
		if (this.isActive) {
			this.OldReplicaClosed();
			this.spriteLeftUid = null;
			this.spriteRightUid = null;
			this.isNext = false;
			this.gameObject.SetActive( false );
			GameInterface.instance.Release( "dialog" );
			CutSceneSkip.instance.On();
		}
	}

	/// <summary>
	/// Sends the text key with its display time in milliseconds: shown at 10.0 s and closed at
	/// 12.345 s gives 2345. Clearing textStart makes each line report only once.
	/// </summary>
	private void OldReplicaClosed() {
		if (this.textStart != null) {
			RemoteStatistic.DialogTextClosed(
				this.textStart,
				Mathf.RoundToInt( ( Time.unscaledTime - this.timeStart ) * 1000f )
			);
			this.textStart = null;
		}
	}

	public void UpdateView() {
		Image imgLeft = this.imageLeft.GetComponentInChildren<Image>();
		Image imgRight = this.imageRight.GetComponentInChildren<Image>();
		if (imgLeft != null) {
			imgLeft.enabled = this.spriteLeft != null;
		}
		if (imgLeft != null) {
			imgLeft.sprite = this.spriteLeft;
		}
		if (imgRight != null) {
			imgRight.enabled = this.spriteRight != null;
		}
		if (imgRight != null) {
			imgRight.sprite = this.spriteRight;
		}

		// Only the speaker's name plate is active. The listener's portrait is tinted 70% of the
		// way to clrBlue, while the speaker's stays white.
		this.nameLeft.SetActive( this.leftSpeak );
		this.nameRight.SetActive( !this.leftSpeak );

		if (this.leftSpeak) {
			if (imgLeft != null) {
				imgLeft.color = Color.white;
			}
			if (imgRight != null) {
				imgRight.color = Color.Lerp( Color.white, clrBlue, 0.7f );
			}
		} else {
			if (imgRight != null) {
				imgRight.color = Color.white;
			}
			if (imgLeft != null) {
				imgLeft.color = Color.Lerp( Color.white, clrBlue, 0.7f );
			}
		}

		// A name is written only while its plate is active in the hierarchy, so the hidden plate
		// keeps its old text.
		if (this.nameLeft.activeInHierarchy) {
			this.nameLeft.GetComponentInChildren<TextMeshProUGUI>().text = Model.GetText( this.titleLeft );
		}

		if (this.nameRight.activeInHierarchy) {
			this.nameRight.GetComponentInChildren<TextMeshProUGUI>().text = Model.GetText( this.titleRight );
		}

		this.textStart = this.text;
		this.replica.text = Model.GetText( this.text );
		this.next.SetActive( !this.lastReplica );
	}

	public void EndReplica() {
		if (Time.unscaledTime >= this.timeToNext) {
			this.isNext = true;
		}
	}

	/// <summary>
	/// Each frame this overrides the next button that UpdateView set. It stays hidden until the
	/// delay elapses, and on the last line it stays hidden.
	/// </summary>
	public void Update() {
		this.next.SetActive( !this.lastReplica && Time.unscaledTime >= this.timeToNext );
	}
}
