/*
 * Runs a box-placement mode in which boxes are dragged in the world, and shows the related UI
 * widgets. A drop-item view colours its pad by probability, and a timer widget follows a box on
 * screen and counts down to its next collection. The LilobusInterface singleton turns pointer
 * input into DragBoxStart, DragBoxTo and DragBoxStop calls on LilobusController, and it does
 * nothing while a window, cutscene or dialog is active. The fields tapPos, isFirstTap, stopOnUp
 * and needHideContext carry one drag from press to release across frames. UpdateTimers rebuilds
 * one timer per box in the current scene, and Hide clears those timers before returning to the
 * saved scene.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System.Linq;

[RequireComponent(typeof(RectTransform))]
public class LilobusDecorDropItem : MonoBehaviour {
	public UnityEngine.UI.Image image;
	public TMPro.TextMeshProUGUI count;
	public UnityEngine.UI.Image pad;
	public Sprite pad_green;
	public Sprite pad_yellow;
	public Sprite pad_orange;
	public Sprite pad_red;
	private BonusArtikulItem item;
	public virtual void Start () {
	
	}
	/// <summary>
	/// Binds one bonus item: it shows the quantity and the item sprite, and picks the pad by strict
	/// probability thresholds. Above 50000 is green, above 20000 yellow, above 5000 orange, and
	/// anything else red; for example, exactly 20000 gives orange.
	/// </summary>
	public void UpdateItem(BonusArtikulItem dropitem) {
		item = dropitem;
		count.text = string.Empty + dropitem.quantity;
		image.sprite = Model.Get<GameItem>(dropitem.artikul_id).sprite;
		if (dropitem.probability > 50000) {
			pad.sprite = pad_green;
		} else if (dropitem.probability > 20000) {
			pad.sprite = pad_yellow;
		} else if (dropitem.probability > 5000) {
			pad.sprite = pad_orange;
		} else {
			pad.sprite = pad_red;
		}
	}
}

[RequireComponent(typeof(RectTransform))]
public class LilobusDecorTimer : AttachedUIElement  {
	public GameObject content;
	public TMPro.TextMeshProUGUI time;
	private LilobusBox box;
	private LilobusDecorComponent decorComponent;
	public override void Start () {
	}
	
	/// <summary>
	/// The attachment and decor component come from the box object passed here; if it is not
	/// spawned yet or lacks a UIAttachment, Update looks the box up again each frame.
	/// </summary>
	public void UpdateItem(LilobusBox box, GameObject boxGameObject) {
		this.box = box;
		if (boxGameObject != null) {
			attachment = boxGameObject.GetComponent<UIAttachment> ();
			decorComponent = boxGameObject.GetComponent<LilobusDecorComponent> ();
		}
	}
	
	// Update is called once per frame
	public override void Update () {
		if (attachment == null) {
			// If the held box is no longer in Storage.lilobusBoxes, it is replaced by the first
			// entry with the same box_artikul_id; First throws if no entry matches.
			if (Storage.lilobusBoxes.IndexOf (box) == -1) {
				box = Storage.lilobusBoxes.Where (delegate(LilobusBox b) {
					return b.box_artikul_id == box.box_artikul_id;
				}).First ();
			}
			GameObject lilobusBoxGameObject = LilobusController.GetLilobusBoxGameObject (box.boxArtikul.InstanceUID);
			if (lilobusBoxGameObject != null) {
				attachment = lilobusBoxGameObject.GetComponent<UIAttachment> ();
				decorComponent = lilobusBoxGameObject.GetComponent<LilobusDecorComponent> ();
			}
		}
		// base.Update runs after the lookup, so it uses whatever attachment this frame found.
		base.Update ();
		if (isActive) {
			if (!content.activeInHierarchy) {
				content.SetActive (true);
			}
			// One second is added to the remaining time: with next_collection_time 100 and timeNow
			// 40, the timer shows 61 seconds.
			time.text = Model.TimeToString (1 + box.next_collection_time - Storage.timeNow, TimeFormat.TIME_HHh_MMm_or_MMm_SSs);
		} else {
			if (content.activeInHierarchy) {
				content.SetActive (false);
			}
		}
		if (decorComponent) {
			// The mana effect stays on from the moment the collection time is reached.
			decorComponent.manaEffect.SetActive(box.next_collection_time <= Storage.timeNow);
		}
	}
	
	/// <summary>
	/// True only when the box and its attachment exist, the box has a decor, and its game object
	/// exists. The first decor with the same decor_artikul_id must also be CRAFTED, which throws if
	/// there is none. Collection must still lie ahead, and either it is less than
	/// SC_DECOR_TIMER_SHOW away or the decor context is open for this very box.
	/// </summary>
	public bool isActive {
		get {
			return box != null && attachment != null && box.decor_artikul_id != 0 
				&& LilobusController.GetLilobusBoxGameObject(box.boxArtikul.InstanceUID) != null 
				&& Storage.lilobusDecors.Where(delegate(LilobusDecor d) {	
						return d.decor_artikul_id == box.decor_artikul_id;
					}).First().state == LilobusDecorState.CRAFTED
				&& box.next_collection_time > Storage.timeNow
				&& (
					box.next_collection_time - Storage.timeNow < Model.SC_DECOR_TIMER_SHOW
					||
					(Singleton<LilobusDecorContext>.HasInstance && Singleton<LilobusDecorContext>.instance.liloBox == box)
				);
		}
	}
}
public class LilobusInterface : Singleton<LilobusInterface> {
	
	Vector3? tapPos;
	public bool modeEdit;
	public bool needHideContext;
	public GameObject decorTimerPrefab;
	bool stopOnUp;
	List<GameObject> timers;
	
	public bool isActive {
		get {
			return gameObject.activeInHierarchy; 
		}
	}
	
	/// <summary>
	/// The interface is reparented under GameInterface.lilobus with its local transform kept.
	/// </summary>
	protected override void Init() {
		timers = new List<GameObject>();
		transform.SetParent(Singleton<GameInterface>.instance.lilobus, false);
	}
	
	public void Show() {

		// The lock is requested on every call, even when the interface is already shown.
		Singleton<GameInterface>.instance.LilobusLock();
		if (!isActive) {
			gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Destroy is deferred to the end of the frame, and the list is cleared at once so UpdateTimers
	/// can refill it.
	/// </summary>
	public void ClearTimers() {
		for (int i = 0; i < timers.Count(); i++) {
			Destroy(timers[i]);
		}
		timers.Clear();
	}

	public void UpdateTimers() {
		ClearTimers();
		// Only boxes whose scene_id equals the server id of the current scene get a timer.
		uint sceneServerId = Model.ServerID(Storage.GetCurrentScene().InstanceUID);
		foreach(LilobusBox b in Storage.lilobusBoxes) {
			if (b.boxArtikul.scene_id == sceneServerId) {
				GameObject timer = Instantiate(decorTimerPrefab);
				timer.transform.SetParent(Singleton<GameInterface>.instance.lilobus, false);
				timer.GetComponent<LilobusDecorTimer>().UpdateItem(b, LilobusController.GetLilobusBoxGameObject(b.boxArtikul.InstanceUID));
				timers.Add(timer);
			}
		}
	}
	
	public void Hide() {
		if (isActive) {
			ClearTimers();
			gameObject.SetActive(false);
			// The level changes to the scene whose UID was saved under "sysLastUserSceneUID".
			Preloader.ChangeLevel(Reference.GetAsset<SceneInfo>(Storage.GetString("sysLastUserSceneUID", string.Empty)), null, true);
			Singleton<GameInterface>.instance.LilobusUnlock();
		}
	}

	/// <summary>
	/// True means the next press looks for a box to start a new drag; false means the press
	/// continues the drag that is running.
	/// </summary>
	bool isFirstTap = true;
	public void Update() {
		
		// Any active child of the windows container stops the player and resets the drag, so open
		// windows take priority over dragging.
		for (int i = 0; i < Singleton<GameInterface>.instance.windows.childCount; i++) {
			if (Singleton<GameInterface>.instance.windows.GetChild(i).gameObject.activeInHierarchy) {
				Singleton<PlayerController>.instance.Stop();
				isFirstTap = true;
				return;
			}
		}
		
		if (CutSceneController.isCutSceneRun || Singleton<DialogInterface>.HasInstance && Singleton<DialogInterface>.instance.isActiveAndEnabled) {
			isFirstTap = true;
			return;			
		}
		
		if (Input.GetMouseButton(0) || Input.touchCount > 0) {
			// A press while the decor context is open starts no drag; it only marks the context to
			// be hidden on release.
			if (Singleton<LilobusDecorContext>.HasInstance && Singleton<LilobusDecorContext>.instance.isActiveAndEnabled) {
				needHideContext = true;
				stopOnUp = true;
				return;
			}
			
			
			Vector3 point;
			if (Input.touchCount > 0) {
				point = new Vector3(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y, 0);
			} else {
				point = Input.mousePosition;
			}
			// The screen point is unprojected at a depth equal to the camera's distance from the
			// world origin.
			point = Singleton<CameraSingleton>.instance.cam.ScreenToWorldPoint(point + new Vector3(0.0f, 0.0f, Singleton<CameraSingleton>.instance.cam.transform.position.magnitude));

			if (isFirstTap) {
				RaycastHit[] hits = Physics.RaycastAll(Singleton<CameraSingleton>.instance.cam.ScreenPointToRay(Input.mousePosition));

				if (hits.Length > 0) {
					// The hit with the highest y is chosen and flattened to y = 0, then boxes are
					// searched within radius 0.2 of it.
					float maxy = hits.Max(delegate(RaycastHit h) {
						return h.point.y;
					});
					Vector3 hitpoint = hits.Where(delegate(RaycastHit h) {
						return h.point.y == maxy;
					}).First().point;
					hitpoint.y = 0;
					var boxes = Storage.lilobusBoxes.Where(delegate (LilobusBox t) {
						return BoxNear(t, hitpoint, 0.2f);
					});
					if (boxes.Count() > 0) {
						// stopOnUp is set as soon as a box is found, even if DragBoxStart refuses,
						// so the release still calls DragBoxStop.
						stopOnUp = true;
						if (LilobusController.DragBoxStart(boxes.First())) {
							isFirstTap = false;
							tapPos = point;
							needHideContext = false;
						}
					}
						
				}
			} else {
				if (tapPos != null) {
					// The offset scales x by 1 + 0.2·z and doubles the screen y difference into z.
					// For example, a tap at (1,1) moved to (2,1.5) with z 0 gives (1,0,1).
					LilobusController.DragBoxTo(new Vector3((point.x - tapPos.Value.x) * (1.0f + point.z * 0.2f), 0, (point.y - tapPos.Value.y) * 2.0f));
				}
			}
		} else {
			// Release ends the drag, re-arms the first-tap check and hides the context if a press
			// asked for it.
			if (stopOnUp) {
				stopOnUp = false;
				LilobusController.DragBoxStop();
			}
			if (tapPos != null) {
				tapPos = null;
				isFirstTap = true;
			}
			if (needHideContext) {
				needHideContext = false;
				if (Singleton<LilobusDecorContext>.HasInstance) {
					Singleton<LilobusDecorContext>.instance.Hide();
				}
			}
		}
	}

	bool BoxNear(LilobusBox t, Vector3 point, float radius) {
		// The point's x and z are doubled before the test, and the same radius is used for both
		// extents.
		return LilobusController.IsInObject(t, point.x * 2.0f, point.z * 2.0f, radius, radius);
	}

	public void Edit() {
		modeEdit = !modeEdit;
	}
	public void UpdateBoxes() {
		// The coroutine runs on the Scheduler, so it does not stop when this object is
		// deactivated.
		Singleton<Scheduler>.instance.StartCoroutine (LilobusController.UpdateBoxes());
	}
}
