/*
 * Plays a flying-item animation when an item enters the inventory. AnimateItemAppearance returns
 * InstantInventoryChangeProcess when the source has no UIAttachment. Otherwise it loads the item's
 * animation prefab, places it at the source's UI position, picks a random clip and queues it
 * through Play, where the static nextAnimationAt spaces consecutive animations apart. Complete
 * fires onComplete, whose listener sets isComplete, and WaitForAnimationComplete then destroys the
 * object. UpdateAnchor and AlignAnchor stretch and rotate the rect so its diagonal runs to a
 * target point.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AssetBundles;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

[Serializable]
public class UIAnimationAnchor
{
  /// <summary>
  /// Looked up by UpdateAnchor; a non-empty tag asks GameInterface for a position, otherwise
  /// position is used as a fraction of the parent's size.
  /// </summary>
  public string name;
  public string tag;
  public Vector2 position;
}

[RequireComponent(typeof(Animation))]
public class UIAnimation : MonoBehaviour, IInventoryChangeProcess
{
  public RectTransform content;
  public RectTransform container;
  public GameObject animatedText;

  [HideInInspector]
  public UnityEvent onComplete = new UnityEvent();

  public List<UIAnimationAnchor> anchors = new List<UIAnimationAnchor>();
  
  private CountedItem item;
  /// <summary>
  /// Static, so it is shared by every animation: each new one starts at least itemAnimationDelay
  /// after the previous one was scheduled.
  /// </summary>
  private static float nextAnimationAt = 0;
  private bool isComplete;

  public void Complete()
  {
    onComplete.Invoke();
  }
  
  public IEnumerator WaitForAnimationComplete()
  {
    // Polled once per frame until the onComplete listener sets the flag.
    while (!isComplete)
    {
      yield return new WaitForEndOfFrame();
    }
    Object.Destroy(gameObject);
  }
  
  public void ShowText()
  {
    if (animatedText == null)
    {
      return;
    }
    var go = Instantiate(animatedText);
    go.GetComponentInChildren<TextMeshProUGUI>().text = item.gameItem.Caption + " +" + item.count;
    go.transform.SetParent(content, false);
    go.transform.localPosition = Vector3.zero;
    // worldPositionStays keeps the text where content's centre was, but it no longer follows the
    // animation; it is destroyed after its own clip length.
    go.transform.SetParent(transform.parent, true);
    var time = go.GetComponentInChildren<Animation>().clip.length;
    Object.Destroy(go, time);
  }

  public void PlaySound()
  {
    item.gameItem.PlayDropSound();
  }

  public delegate void AnimationComplete();

  public void UpdateAnchor(string name)
  {
    // First throws when no anchor has this name.
    var anchor = anchors.Where(a => a.name == name).First();
    if (!string.IsNullOrEmpty(anchor.tag))
    {
      AlignAnchor(GameInterface.instance.GetRelativePositionByTag(anchor.tag));
    }
    else
    {
      AlignAnchor(anchor.position);
    }
  }

  public void AlignAnchor(Vector2 relativePos)
  {
    var rect = GetComponent<RectTransform>();
    // Преобразуем координату из относительных в пиксели
    var glob = Vector2.Scale(relativePos, transform.parent.GetComponent<RectTransform>().rect.size);
    // Получаем локальный угол для анимации
    var radZ = rect.localEulerAngles.z * Mathf.Deg2Rad;
    // Получаем отступ пивота
    var d = Vector2.Scale(rect.rect.size, rect.pivot);
    // С учетом вращения определяем смещение центра объекта
    var s = new Vector2(d.x * Mathf.Cos(radZ) - d.y * Mathf.Sin(radZ),
                        d.x * Mathf.Sin(radZ) + d.y * Mathf.Cos(radZ));
    // Получаем текущее смещение анимации
    var current = rect.anchoredPosition - s;
    // Определяем смещение до необходимой позиции
    var move = glob - current;
    // Ищем угол смещения
    // Перемещаем анимацию по диагонали, для этого нужно найти длину диагонали прямоугольника
    var l = move.magnitude / Mathf.Sqrt(2);
    // А здесь процесс обратный, находим на какой угол надо повернуть, чтобы попасть в цель
    var angle = Mathf.Atan2(move.y, move.x) * Mathf.Rad2Deg - 45;
    // Устанавливаем новые значения
    rect.sizeDelta = Vector2.one * l;
    rect.localRotation = Quaternion.Euler(0, 0, angle);
    // Текстуру возвращаем обратно
    container.localEulerAngles = new Vector3(0, 0, -angle);

    // С учетом нового вращения получаем обратное смещение центра
    d = Vector2.Scale(rect.rect.size, Vector2.one - rect.pivot);
    radZ = rect.localEulerAngles.z * Mathf.Deg2Rad;
    s = new Vector2(d.x * Mathf.Cos(radZ) - d.y * Mathf.Sin(radZ),
                    d.x * Mathf.Sin(radZ) + d.y * Mathf.Cos(radZ));
    // Устанавливаем необходимую позицию
    rect.anchoredPosition = glob - s;
  }

  public static IInventoryChangeProcess AnimateItemAppearance(CountedItem item, GameObject source)
  {
    if (source == null || source.GetComponent<UIAttachment>() == null)
    {
      return InstantInventoryChangeProcess.instance;
    }
    UIAnimation animation = UIAnimation.Load(item.gameItem.appearanceAnimation);
    animation.item = item;
    // Load set the pivot to zero, so this places the rect's bottom-left corner at the source.
    animation.GetComponent<RectTransform>().anchoredPosition = source.GetComponent<UIAttachment>().GetUIPosition();
    animation.content.GetComponent<Image>().sprite = item.gameItem.sprite;
    
    var count = animation.GetComponent<Animation>().GetClipCount();
    // The int Range excludes its max, so index is 0..count-1; the loop steps through the states
    // until index reaches 0 and makes that clip the one played.
    var index = Random.Range(0, count);
    foreach(AnimationState state in animation.GetComponent<Animation>())
    {
      if (index == 0)
      {
        animation.GetComponent<Animation>().clip = state.clip;
        break;
      }
      index--;
    }

    // Чтобы сгруппировать все анимации, которые приходят друг за другом в пределах 1 кадра
    animation.Play();
    animation.onComplete.AddListener(() => {animation.isComplete = true;});
    return animation;
  }

  void Play()
  {
    // Graphics stay hidden until the scheduled time, so a queued animation is not visible early.
    foreach(Graphic child in GetComponentsInChildren<Graphic>())
    {
      child.enabled = false;
    }
    // Отображаем с небольшой задержкой
    var time = Mathf.Max(nextAnimationAt, Time.time);
    nextAnimationAt = time + GamePreferences.instance.itemAnimationDelay;
    // Runs on Scheduler rather than on this object.
    Scheduler.instance.StartCoroutine(WaitAndPlay(time));
  }

  IEnumerator WaitAndPlay(float time)
  {
    while (time > Time.time)
    {
      yield return new WaitForEndOfFrame();
    }
    foreach(Graphic child in GetComponentsInChildren<Graphic>())
    {
      child.enabled = true;
    }

    GetComponent<Animation>().Play();
    Scheduler.instance.StartCoroutine(WaitForAnimationComplete());
  }
  
  static UIAnimation Load(string animationName)
  {
    GameObject prefab = AssetBundleManager.LoadFromAnimations<GameObject>(animationName);
    GameObject go = GameObject.Instantiate(prefab);
    UIAnimation animation = go.GetComponent<UIAnimation>();
    
    RectTransform rectTransform = animation.GetComponent<RectTransform>();
    // A zero pivot makes anchoredPosition the bottom-left corner, which the placement in
    // AnimateItemAppearance and AlignAnchor rely on.
    rectTransform.pivot = Vector2.zero;
    GameInterface.instance.AddAnimation(animation);
    return animation;
  }
}
