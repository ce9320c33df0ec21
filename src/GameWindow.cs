/*
 * Base for singleton windows parented under the interface's windows container. Init gives each
 * window an animator, a hidden CanvasGroup when it has none, and a place in the container ordered
 * by sortOrder. Open and Close set the animator's open flag, lock and release the interface under
 * the window type's name, play sounds, and raise WindowOpened or WindowClosed. A closed window's
 * object is deactivated one second later unless it has been reopened by then.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UniLinq;

public class GameWindow<Window> : Singleton<Window> , IPriorityWindow where Window : GameWindow<Window>
{
	public UnityEvent WindowClosed;
	public UnityEvent WindowOpened;
	protected Animator animator;
	public AudioClip openSound;
	public AudioClip closeSound;

	public bool opened = false;

	public virtual int sortOrder
	{
		get
		{
			return 50;
		}
	}

	public bool isOpened
	{
		get
		{
			return this.opened;
		}
	}

	protected override void Init() {
		// New events replace any listeners assigned before Init.
		WindowOpened = new UnityEvent();
		WindowClosed = new UnityEvent();

		this.animator = GetComponent<Animator>();
		if (this.animator == null) {
			this.animator = gameObject.AddComponent<Animator>();
		}
		if (this.animator.runtimeAnimatorController == null) {
			this.animator.runtimeAnimatorController = GamePreferences.instance.defaultWindowAnimator;
		}
		this.animator.Rebind();
		this.animator.enabled = true;
		this.animator.applyRootMotion = false;
		// Run by the Scheduler, as AttachWindow deactivates this object, which would stop it.
		Scheduler.instance.StartCoroutine( this.Refresh() );

		// A window without its own CanvasGroup gets one that starts invisible and non-interactive
		// and ignores parent groups.
		if ( GetComponent<CanvasGroup>() == null ) {
			var cg = gameObject.AddComponent<CanvasGroup>();
			cg.ignoreParentGroups = true;
			cg.alpha = 0;
			cg.blocksRaycasts = false;
			cg.interactable = false;
		}

		AttachWindow();
	}

	protected virtual void AttachWindow()
	{
		this.transform.SetParent(GameInterface.instance.windows, false);
		GameInterface.instance.DummySpaceClicked.AddListener(() => this.Close());

		// Сортировка окон по приоритетам
		this.gameObject.SetActive(false);
		var ch = new List<Transform>();
		foreach (Transform child in GameInterface.instance.windows)
		{
			ch.Add(child);
		}
		// Ascending sortOrder with SetAsLastSibling puts higher orders later, so they draw on top;
		// for example FadeWindow at 1 sits below windows at the default 50. Every child of the
		// container must carry an IPriorityWindow.
		foreach (var child in ch.OrderBy(w => (w.GetComponent(typeof(IPriorityWindow)) as IPriorityWindow).sortOrder))
		{
			child.SetAsLastSibling();
		}
	}

	private IEnumerator Refresh() {
		yield return new WaitForEndOfFrame();
		this.animator.Rebind();
		this.animator.SetBool( "open", this.opened );
		// Update(0) applies the stored open state at once rather than on the animator's next step.
		this.animator.Update( 0 );
	}

	protected virtual IEnumerator Disable() {
		yield return new WaitForSeconds( 1f );
		// The object is deactivated only if the window was not reopened during the closing second.
		this.gameObject.SetActive(opened);
	}

	public virtual void Close() {
		if (!this.opened) {
			return;
		}
		if (AudioManager.HasInstance && GamePreferences.instance != null) {
			AudioManager.instance.PlayUI( this.closeSound != null ? this.closeSound : GamePreferences.instance.closeWindow );
		}

		if (GameInterface.HasInstance) {
			// The release tag is the window type's name, matching the lock taken in Open.
			GameInterface.instance.Release( typeof( Window ).Name );
		}
		this.animator.SetBool( "open", false );
		this.opened = false;
		this.WindowClosed.Invoke();
		Scheduler.instance.StartCoroutine( this.Disable() );
	}

	public virtual void Open() {
		if (this.opened) {
			return;
		}
		if (AudioManager.HasInstance && GamePreferences.instance != null) {
			AudioManager.instance.PlayUI( this.openSound != null ? this.openSound : GamePreferences.instance.openWindow );
		}
		PlayerController.TryStop();
		if(GameInterface.HasInstance)
			GameInterface.instance.Lock( typeof( Window ).Name );
		Singleton<Window>.instance.gameObject.SetActive( true );
		this.animator.SetBool( "open", true );
		this.opened = true;
		this.WindowOpened.Invoke();
	}

	public virtual bool isActive {
		get {
			return Singleton<Window>.instance.gameObject.activeInHierarchy;
		}
	}

	public void ButtonSound() {
		AudioManager.instance.PlayUI( GamePreferences.instance.buttonSound );
	}
}
