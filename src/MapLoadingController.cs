/*
 * Animates the map while a location loads. LoadStart sets "loading", starts animTime at −30, and
 * loads the bundles of the current icon's location. Update then advances animTime at a speed tied
 * to bundle progress, eases the tiles so the current icon's path position stays in view, and
 * updates the percentage bubble. Once t passes 1, it clears "loading", which ends LoadStart's
 * wait. Restore resets the tiles and reruns StateUpdate on every icon.
 */
using System;
using System.Collections;
using AssetBundles;
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class MapLoadingController : MonoBehaviour {
  
  public const int TIME_ANIM = 3000;
  public const int X_SPEED_AT_COMPLETE = 12;
  public const int X_SPEED_AT_FIRST_PART = 5;
  public const float FIRST_FAST_PART = 0.1f;
  public const float POSITION_CORRECTION = 1.5f;
  public const float EASING = 0.09f;
  
  [System.NonSerialized]
  public Animator animator;
  public GameObject tiles;
  public GameObject icons;
  public GameObject lilobus;
  public GameObject bubble;
  public GameObject blackhole;
  
  private int animTime = 0;
  private Vector3 basePosition;
  public static float lilobusPos = 0.0f;
  
  public void Awake() {
    basePosition = tiles.transform.localPosition;
  }
  
  public void Start() {
    animator = GetComponent<Animator>();
  }
  
  public void Restore() {
    lilobusPos = 0.0f;
    tiles.transform.localPosition = basePosition;
    for (int i = 0; i < icons.transform.childCount; i++) {
      StartCoroutine(icons.transform.GetChild(i).GetComponent<MapIconController>().StateUpdate());
    }
  }
  
  public void Update() {
    if (animTime == 0) {
      return;
    }
    Vector3 next = tiles.transform.localPosition;
    if (animator.GetBool("loading")) {
      // With animTime starting at −30, t is negative at first and is clamped to 0.
      float t = (float)(animTime + 1) / TIME_ANIM;
      if (t < 0.0f) {
        t = 0.0f;
      }
      if (t > 1.0f) {
        animTime = 0;
        animator.SetBool("loading", false);
        return;
      }
      lilobusPos = t;
      int speed = X_SPEED_AT_COMPLETE;
      // Full speed (12) applies only once bundles are loaded and animTime is positive. Otherwise
      // the speed is 5 for the first 10 percent and 1 after that.
      if (AssetBundleManager.Progress < 1.0f || animTime <= 0) {
        if (t > FIRST_FAST_PART) {
          speed = 1;
        } else {
          speed = X_SPEED_AT_FIRST_PART;
        }
      }
      // Progress stalls above 0.99 until the bundles catch up. With progress 0.5 and t 0.995,
      // nothing is added.
      animTime += t <= Mathf.Max(0.99f, AssetBundleManager.Progress) ? speed : 0;
      // animTime 0 means idle to the check at the top of Update, so 0 is skipped.
      if (animTime == 0) {
        animTime = 1;
      }
      Vector2 position = icons.transform.GetChild(MapIconController.currentIndex).GetComponent<MapIconController>().GetPathPosition(t) * POSITION_CORRECTION;
      next.x = basePosition.x - position.x;
      next.y = basePosition.y - position.y + lilobus.transform.localPosition.y;
      if (bubble.activeInHierarchy) {
        bubble.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = Mathf.RoundToInt(t * 100.0f) + "%";
      }
    } else {
      // Once loading ends, easing continues only while animTime is at most TIME_ANIM/100.
      if (animTime > (TIME_ANIM / 100)) {
            animTime = 0;
            return; 
        }
    }
    // Each frame the tiles move 9 percent of the way toward the target.
    tiles.transform.localPosition = tiles.transform.localPosition * (1.0f - EASING) + next * EASING;
  }
  
  public IEnumerator LoadStart() {
    animator.SetBool("loading", true);
    animTime = 0 -(TIME_ANIM / 100);
    yield return StartCoroutine(icons.transform.GetChild(MapIconController.currentIndex).GetComponent<MapIconController>().locationInfo.LoadLocationBundles());
    while (animator.GetBool("loading")) {
     yield return new WaitForEndOfFrame();
    }
  }
  
}
