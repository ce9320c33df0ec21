/*
 * Queues tapped interactive objects and sends the CharacterNavigator to them one at a time,
 * outlining each queued object until it is reached or dropped. SetTarget appends an entry and
 * starts the GoNext coroutine. GoNext calls RefreshQueue so that reachable entries come first,
 * then hands the head entry to the navigator. OnInteraction drops an object once it has been
 * handled. OnIdleState reruns GoNext with cleanup, so an unreachable head empties the queue and
 * shows a stop phrase. Stop, Warp and Restart clear the queue and place the character.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("")]
[RequireComponent(typeof(CharacterNavigator))]
public class PlayerController: Singleton<PlayerController>
{	
	/// <summary>
	/// Static, so every PlayerController writes the same id into the Reference component that Init
	/// attaches.
	/// </summary>
	static public string UUID  = "0000000-0000-0000-0000-000000000000";
		
	protected override void Init()
	{
		navigator = GetComponent<CharacterNavigator>();
		var r = gameObject.AddComponent<Reference>();
		r.InstanceUID = UUID;
	}
	
	/// <summary>
	/// Entry pairing an object with a fallback position; index comes from a static counter shared
	/// by all entries and never reset, so it rises in creation order and serves as tap order.
	/// </summary>
	private class NavigationTarget {
		public int index { get; private set; }
		private static int lastIndex = 0;
		public InteractiveObject target;
		public Vector3 alternativePosition;
		
		public NavigationTarget(InteractiveObject obj, Vector3 alt) {
			index = lastIndex++;
			target = obj;
			alternativePosition = alt;
		}
	}
	
	public GameObject targetEffect;
	
	private CharacterNavigator navigator;
	private NavigationTarget currentTarget;
	/// <summary>
	/// The head entry is the one GoNext hands to the navigator; it stays queued until OnInteraction
	/// or Stop removes it.
	/// </summary>
	private List<NavigationTarget> navigationChain = new List<NavigationTarget>();
	
	/// <summary>
	/// A null target stops everything and sends the navigator to the bare position, and the empty
	/// queue then makes GoNext end at once. An object without a handler, or one already queued,
	/// returns early, so a double tap adds no entry and spawns no marker.
	/// </summary>
	public void SetTarget(InteractiveObject target, Vector3 alternativePosition)
	{
		if (target == null)
		{
			Stop();
			navigator.SetTarget(null, alternativePosition, true);
		}
		else
		{
			if (!target.hasHandler)
			{
				return;
			}
			
			foreach (var t in navigationChain)
			{
				if (t.target == target)
				{
					return;
				}
			}
			navigationChain.Add(new NavigationTarget(target, alternativePosition));	
		}
		
		// The marker effect lives for one second at the tapped position.
		var effectGO = Instantiate(targetEffect);
		effectGO.transform.position = alternativePosition;
		Destroy(effectGO, 1.0f);
	
		if (target != null)
		{
			target.outline = true;
		}
		// If a target is already current, GoNext first waits 0.1 seconds before choosing again.
		StartCoroutine(GoNext());
	}
	
	public void OnInteraction(Object target = null)
	{
		if (target == null)
		{
			return;
		}

		// Expects a GameObject carrying an InteractiveObject; every queue entry for that object is
		// removed.
		var interactive = (target as GameObject).GetComponent<InteractiveObject>();
		interactive.outline = false;
		navigationChain.RemoveAll(t => t.target == interactive);	
	}
			
	/// <summary>
	/// Runs one path query per entry. For example, indices 3 (unreachable), 5 and 7 (reachable)
	/// sort to 5, 7, 3. Because reachable entries sort first, an unreachable head means nothing is
	/// reachable, so cleanup clears all outlines and the queue, then shows a bubble.
	/// </summary>
	private void RefreshQueue(bool cleanupUnreachable)
	{
		if (navigationChain.Count == 0)
		{
			return;
		}
		
		var reachable = new Dictionary<int, bool>();
		foreach (var t in navigationChain)
		{
			reachable[t.index] = navigator.GetShortestPathTo(t.target.gameObject) != null;
		}
		// Reachable targets come first, each group keeping tap order by index. Indices are unique,
		// so the comparer returns 0 only when the sort compares an entry with itself.
		navigationChain.Sort((t1, t2) => {
			if (reachable[t1.index] && reachable[t2.index]) {
				return t1.index.CompareTo(t2.index);
			} else if (reachable[t1.index]) {
				return -1;
			} else if (reachable[t2.index]) {
				return 1;
			} else {
				return t1.index.CompareTo(t2.index);
			}
		});
		
		if (cleanupUnreachable && !reachable[navigationChain[0].index])
		{
			foreach (var t in navigationChain)
			{
				t.target.outline = false;
			}
			navigationChain.Clear();
			ShowBubble();
		}
	}
	
	private void ShowBubble()
	{
		var bubbleGO = Instantiate(GamePreferences.instance.bubble);
		var bubble = bubbleGO.GetComponent<Bubble>();
		bubble.attachment = GetComponent<UIAttachment>();
		
		// The first line of the text is the display time parsed as a float; a phrase is picked at
		// random from the remaining lines. With fewer than two lines there is no phrase, so
		// nothing is shown and the bubble is destroyed.
		var lines = Model.GetText("gui.stop_phrases").Split(new string[] { "\n", "\r" }, System.StringSplitOptions.RemoveEmptyEntries);
		if (lines.Length < 2)
		{
			Destroy(bubbleGO);
			return;
		}
		bubble.text.text = lines[Random.Range(1, lines.Length)];
		bubble.timeToShow = float.Parse(lines[0]);
		GameInterface.instance.AddBubble(bubbleGO);
	}
	
	/// <summary>
	/// While the preloader is visible the queue is left untouched, so queued targets wait for the
	/// next GoNext call.
	/// </summary>
	private IEnumerator GoNext(bool cleanupUnreachable = false)
	{
		if (currentTarget != null)
		{	
			yield return new WaitForSeconds(0.1f);
		    currentTarget = null;
		}
		
		if (Preloader.instance.visible)
		{
			yield break;
		}
		
		RefreshQueue(cleanupUnreachable);
		if (navigationChain.Count == 0)
		{
			yield break;
		}
		
		currentTarget = navigationChain[0];
		var go = (currentTarget.target == null) ? null : currentTarget.target.gameObject; 
		navigator.SetTarget(go, currentTarget.alternativePosition, true);
	}
	
	/// <summary>
	/// navigator is only assigned in Init, hence the null check.
	/// </summary>
	public void Stop()
	{
		if (currentTarget != null)
		{
			if (currentTarget.target != null)
			{
				currentTarget.target.outline = false;
			}
			currentTarget = null;
		}
		foreach (var t in navigationChain)
		{
			if ((t.target != null))
			{
				t.target.outline = false;
			}
		}
		navigationChain.Clear();
		if (navigator != null)
		{
			navigator.Stop();
		}
	}
	
	public void OnIdleState()
	{
		StartCoroutine(GoNext(true));
	}
	
	/// <summary>
	/// Does nothing when no PlayerController instance exists.
	/// </summary>
	public static void TryStop()
	{
		if (Singleton<PlayerController>.HasInstance)
		{
			Singleton<PlayerController>.instance.Stop();
		}
	}
	
	/// <summary>
	/// With no destination the character goes to the world origin and keeps its rotation.
	/// </summary>
	public void Warp(Transform destination)
	{
		if (!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
		}
		Stop();
		if (destination != null)
		{
			navigator.Warp(destination.position);
			transform.rotation = destination.rotation;
		}
		else
		{
			navigator.Warp(Vector3.zero);
		}
	}
	
	public void Restart()
	{
		navigator.Restart();
		// Unity cannot start a coroutine on an inactive GameObject, so activation comes before
		// WarpAfter; the delayed warp to its own transform stops navigation and re-places the
		// character where it stands.
		gameObject.SetActive(true);
		StartCoroutine(WarpAfter(0.3f));
	}
	
	public IEnumerator WarpAfter(float delay)
	{
		yield return new WaitForSeconds(delay);
		Warp(transform);
	}
}
