/*
 * Shows a window that lists social requests of one type, gift or ask, with tabs to switch between
 * them. Open and ClickTab call UpdateContent, which stores the filter and fetches all requests.
 * OnRequests then destroys the old rows and builds one SocialRequestInterface row per item ID,
 * merging requests that share an ID. The Unknown filter, used on Open, becomes Gift when any gift
 * exists and Ask otherwise.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class SocialRequestsInterface : GameWindow<SocialRequestsInterface>
{
  public GameObject askPrefab;
  public GameObject giftPrefab;
  public RectTransform container;

  public GameObject tabGift;
  public GameObject tabGiftSelect;
  public GameObject tabAsk;
  public GameObject tabAskSelect;

  public GameObject noRequests;

  private Dictionary<string, GameObject> elements = new Dictionary<string, GameObject>();
  /// <summary>
  /// Kept between the fetch and its callback; Unknown is resolved in OnRequests.
  /// </summary>
  private RequestType filterType;

  protected override void Init()
  {
    base.Init();
    noRequests.SetActive(false);
  }

  public override void Open()
  {
    base.Open();
    UpdateContent(RequestType.Unknown);
  }

  public void ClickTab(int index)
  {
    // Tabs are locked while a social window is open, the same guard a row's Accept uses.
    if (StorageRequestSocial.socialWindowOpen) return;
    
    SetTabs(index);
    UpdateContent(index == 0 ? RequestType.Gift : RequestType.Ask);
  }

  private void SetTabs(int index)
  {
    // Index 0 selects gifts: the gift tab shows its selected variant and the ask tab its plain
    // one.
    tabGift.SetActive(index == 1);
    tabGiftSelect.SetActive(index == 0);

    tabAsk.SetActive(index == 0);
    tabAskSelect.SetActive(index == 1);
  }

  public void UpdateContent(RequestType type)
  {
    filterType = type;
    Storage.DoRequest(new SRSAppRequests(), OnRequests);
  }

  void OnRequests(StorageRequest req)
  {
    var request = req as SRSAppRequests;
    if (request.success)
    {
      GameObject go = null;
      // Cleared together with the destroyed rows, so grouping never reaches a row from an earlier
      // fetch.
      elements.Clear();
      // Удаление старых подарков
      for (int i = container.childCount - 1; i >= 0; i--)
      {
        Destroy(container.GetChild(i).gameObject);
      }

      if (filterType == RequestType.Unknown)
      {
        filterType = RequestType.Gift;
        if (request.requests.Where(r => r.type == RequestType.Gift).Count() == 0)
        {
          filterType = RequestType.Ask;
        }
      }

      SetTabs(filterType == RequestType.Gift ? 0 : 1);

      if (request.requests.Where(r => r.type == filterType).Count() == 0)
      {
        noRequests.SetActive(true);
        noRequests.GetComponent<TextMeshProUGUI>().text = Model.GetText(filterType == RequestType.Gift ? "gui.no_gifts" : "gui.no_asks");
      }
      else
      {
        noRequests.SetActive(false);
      }

      foreach (RequestInfo info in request.requests.Where(r => r.type == filterType))
      {
        // Requests with the same item ID share one row: two gift requests for one item give a
        // single row with their counts summed.
        if (elements.ContainsKey(info.itemID))
        {
          go = elements[info.itemID];
          go.GetComponent<SocialRequestInterface>().Add(info);
        }
        else
        {
          // Each type has its own row prefab; the row text comes from its own first request.
          go = Instantiate(filterType == RequestType.Gift ? giftPrefab : askPrefab);
          go.GetComponent<SocialRequestInterface>().Init(info);
          // Добавляем гифт в контейнер
          go.GetComponent<RectTransform>().SetParent(container, false);
          elements[info.itemID] = go;
        }
      }
    }
    else
    {
      // On failure the old rows and tabs are left as they were.
      Logging.Error("Error on AppRequests()");
    }
  }
}
