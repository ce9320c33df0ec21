/*
 * Moves a marker over a row of page slots and shows or hides the previous and next arrows to match
 * the page that a GridScrollRect found under the parent reports through its SelectElement event.
 * Slot and arrow clicks ask that scroll rect to move. A slot click also moves the marker directly,
 * while an arrow click waits for the event to call PageSelected. Start has to run before any
 * click, since it looks up the scroll rect.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ScrollIndicator : MonoBehaviour
{
  public Transform currentPoint;
  public Transform emptySlots;
  public Transform arrowPrev;
  public Transform arrowNext;

  private int currentIndex;
  private GridScrollRect gridScroll;

  void Start()
  {
    currentIndex = 0;
    currentPoint.position = emptySlots.GetChild(currentIndex).position;
    gridScroll = transform.parent.GetComponentInChildren<GridScrollRect>();
    gridScroll.SelectElement.AddListener(PageSelected);
    UpdateArrows(currentIndex);
  }

  void UpdateArrows(int index)
  {
    if (arrowPrev != null)
    {
      arrowPrev.gameObject.SetActive(index > 0);
    }
    if (arrowNext != null)
    {
      // The next arrow hides on the last slot: with 3 slots, index 2 hides it.
      arrowNext.gameObject.SetActive(index < emptySlots.childCount - 1);
    }
  }

  public void ClickOnEmpty(Transform emptySlot)
  {
    gridScroll.UpdatePosition(emptySlot.GetSiblingIndex());
    PageSelected(emptySlot.GetSiblingIndex());
  }

  public void ClickPrev()
  {
    // Clamped at the first slot; currentIndex itself changes only in PageSelected.
    gridScroll.UpdatePosition(Math.Max(0, currentIndex - 1));
  }

  public void ClickNext()
  {
    // Clamped at the last slot: with 4 slots and currentIndex 3, it asks for 3 again.
    gridScroll.UpdatePosition(Math.Min(emptySlots.childCount - 1, currentIndex + 1));
  }

  public void PageSelected(int selected)
  {
    currentPoint.position = emptySlots.GetChild(selected).position;
    currentIndex = selected;
    UpdateArrows(selected);
  }
}
