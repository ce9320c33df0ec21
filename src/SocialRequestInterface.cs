/*
 * Shows one row of the social request list, grouping requests for the same item. Init starts the
 * row with its first request, and Add merges more requests and sums their counts. Start then shows
 * the item sprite, picks the ask or gift caption from the first request, and loads up to three
 * sender photos into the avatar slots. Accept sends gift claims all at once, but sends ask replies
 * one at a time, chained through OnAskAccept and OnDeleteRequest by indexAsk.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SocialRequestInterface : MonoBehaviour
{
  public GameObject readyBG;
  public GameObject readyFG;
  public GameObject waitBG;
  public GameObject waitFG;
  public Image avatar1;
  public Image avatar2;
  public Image avatar3;
  public TextMeshProUGUI text;
  public TextMeshProUGUI count;
  public Image itemView;
  public RectTransform check;

  [System.NonSerialized]
  public CountedItem item;
  [System.NonSerialized]
  public List<RequestInfo> infos = new List<RequestInfo>();
  
  private void Start()
  {
    // A transparent avatar counts as a free slot; GetAvatar fills the first one whose alpha is
    // below 1.
    avatar1.color = avatar2.color = avatar3.color = new Color(0, 0, 0, 0);
    itemView.sprite = item.gameItem.sprite;
    itemView.preserveAspect = true;
    count.text = string.Empty;
    // infos[0] must exist here, so Init has to run before Start.
    text.text = infos[0].type == RequestType.Ask ? Model.GetText("gui.ask") : Model.GetText("gui.gift");
    
    SetSprites();
    CheckSet(false);
  }

  private void CheckSet(bool on)
  {
    check.gameObject.SetActive(on);
    readyBG.SetActive(on);
    readyFG.SetActive(on);
    waitBG.SetActive(!on);
    waitFG.SetActive(!on);
  }

  private int indexAsk;
  
  public void Accept()
  {
    if (StorageRequestSocial.socialWindowOpen) return;
    
    // A visible check means the row was already accepted, so later clicks do nothing; the 0.2
    // alpha stays until OnDeleteRequest sets it white.
    if (!check.gameObject.activeInHierarchy)
    {
      CheckSet(true);
      check.GetComponent<Image>().color = new Color(1, 1, 1, 0.2f);

      if (infos[0].type == RequestType.Ask)
      {
        indexAsk = 0;
        Storage.DoRequest(new SRSRequestItem(RequestType.Gift, infos[0]), OnAskAccept);
      }
      else
      {
        foreach (var info in infos)
        {
          Storage.DoRequest(new SRGetRequestedItem(info), OnGiftAccept);
        }
      }
    }
  }

  public void OnGiftAccept(StorageRequest request)
  {
    var gift = request as SRGetRequestedItem;
    if (gift.success)
    {
      foreach (CountedItem i in gift.items)
      {
        Inventory.instance.AddItem<AskTraffic>(i).WithSpecificSource(gift.info.fromID);
      }
      // Only a successful claim deletes its request; a failed one leaves the row dimmed.
      Storage.DoRequest(new SRSDeleteRequest((request as SRGetRequestedItem).info.id), OnDeleteRequest);
    }
  }

  public void OnAskAccept(StorageRequest request)
  {
    // indexAsk counts replies sent, whether or not they succeeded; a failure skips the delete and
    // goes straight to the next reply.
    indexAsk++;
    if (request.success)
    {
      Storage.DoRequest(new SRSDeleteRequest((request as SRSRequestItem).parentRequest.id), OnDeleteRequest);
    }
    else
    {
      OnDeleteRequest(request);
    }
  }

  public void OnDeleteRequest(StorageRequest request)
  {
    // With 3 asks: after the first reply indexAsk is 1 and infos[1] is sent; after the third it is
    // 3, so the row turns white and the list refreshes. For gifts, each delete reaches the
    // refresh.
    if (infos[0].type == RequestType.Ask && indexAsk < infos.Count)
    {
      Storage.DoRequest(new SRSRequestItem(RequestType.Gift, infos[indexAsk]), OnAskAccept);
      return;
    }

    check.GetComponent<Image>().color = Color.white;
    GameInterface.instance.UpdateSocialRequests();
  }

  public void Init(RequestInfo requestInfo)
  {
    infos.Add(requestInfo);
    item = ScriptableObject.CreateInstance<CountedItem>();
    item.gameItemUID = requestInfo.itemID;
    item.count = requestInfo.itemCount;
  }

  public void Add(RequestInfo requestInfo)
  {
    infos.Add(requestInfo);
    item.count += requestInfo.itemCount;
  }

  private void SetSprites()
  {
    var limit = 3;
    foreach (var info in infos)
    {
      // The check happens before the decrement: 3, 2 and 1 pass, and the fourth request sees 0 and
      // stops, so at most three photos are requested.
      if (limit-- == 0)
      {
        break;
      }
      Storage.DoRequest(new SRSUserPhoto(info.fromID), OnUserPhoto);
    }
  }

  private void OnUserPhoto(StorageRequest request)
  {
    GetAvatar().sprite = (request as SRSUserPhoto).sprite;
  }
  
  private Image GetAvatar()
  {
    // Slots fill in order; if all three are already opaque, avatar3 is overwritten.
    Image avatar = null;
    if (avatar1.color.a < 1)
    {
      avatar = avatar1;
    }
    else if (avatar2.color.a < 1)
    {
      avatar = avatar2;
    }
    else
    {
      avatar = avatar3;
    }
    avatar.color = new Color(1, 1, 1, 1);
    return avatar;
  }

}
