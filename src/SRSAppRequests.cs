/*
 * Facebook-backed social requests built on StorageRequestSocial: reading and pruning incoming app
 * requests, deleting one request, sending invites, asking for or gifting items, and loading user
 * photos. Each class makes its Graph or dialog call in RunSocial and reports through Finish or
 * Fail, which fire onDone. SRSAppRequests runs SRSDeleteRequest objects one after another, and
 * once they are done it starts an SRSUserPhoto for every kept sender. SRSRequestItem writes the
 * JSON payload that SRSAppRequests later reads back, and it keeps its ask limits in Storage keys.
 */
using System.Collections.Generic;
using System.Linq;

using Facebook.Unity;
using UnityEngine;

using DateTime = System.DateTime;

public class SRSAppRequests : StorageRequestSocial {
  /// <summary>
  /// Filled by FBAnswer with the requests that pass the age and limit checks; a new list is created
  /// on each answer.
  /// </summary>
  public List<RequestInfo> requests;
  /// <summary>
  /// Queue of deletions: the head is the one currently running, and onCleanOne removes it when it
  /// returns.
  /// </summary>
  List<SRSDeleteRequest> cleanUp = new List<SRSDeleteRequest>();
  public override void RunSocial()
  {
    FB.API("me/apprequests", HttpMethod.GET, FBAnswer);
  }
  void FBAnswer(IGraphResult result)
  {
    if (result.Error != null) {
      Fail();
    } else {
      var data = result.ResultDictionary["data"] as List<object>;
      requests = new List<RequestInfo>();
      for(int i = 0; i < data.Count; i++) {
        // Requests older than Model.SC_LIMIT_ASK_TTL seconds, measured from created_time against
        // local time, are queued for deletion instead of being kept.
        if ((DateTime.Now - DateTime.Parse("" + (data[i] as Dictionary<string, object>)["created_time"])).TotalSeconds > Model.SC_LIMIT_ASK_TTL) {
          cleanUp.Add(new SRSDeleteRequest("" + (data[i] as Dictionary<string, object>)["id"]));
        } else {
          RequestInfo info = new RequestInfo();
          info.id = ("" + (data[i] as Dictionary<string, object>)["id"]);
          info.fromID = ("" + ((data[i] as Dictionary<string, object>)["from"] as Dictionary<string, object>)["id"]);
          // The data field is a JSON string in the form SRSRequestItem.OnCreateObject writes;
          // without it the request is taken as an ask for one energy.
          if ((data[i] as Dictionary<string, object>).ContainsKey("data")) {
            var optionInfo = MiniJSON.Json.Deserialize("" + (data[i] as Dictionary<string, object>)["data"]) as Dictionary<string, object>;
            // The concatenation binds before ==, so the string value is compared with "ask"; any
            // other value is read as a gift.
            info.type = "" + optionInfo["request"] == "ask" ? RequestType.Ask : RequestType.Gift;
            info.itemID = "" + optionInfo["item_id"];
            if (optionInfo.ContainsKey("ask_id")) {
              info.ask_id = "" + optionInfo["ask_id"];
            }
            info.itemCount = System.Convert.ToInt32(optionInfo["count"]);
          } else {
            info.type = RequestType.Ask;
            info.itemID = Model.ENERGY_UID;
            info.itemCount = 1;
          }
          // Only requests carrying ask_id are limited here, and counts are taken over requests
          // already kept, so the order of data decides which ones survive.
          if (!string.IsNullOrEmpty(info.ask_id)) {
            int askLimit = info.itemID == Model.ENERGY_UID ? Model.SC_LIMIT_ASK_ENERGY_FRIENDS : Model.SC_LIMIT_ITEMS_PER_ASK;
            // With an ask limit of 2, a third kept answer sharing one ask_id is dropped and
            // deleted; the same happens once a sender already has SC_LIMIT_UNIQUE_FRIEND_ANSWER
            // kept requests of any kind.
            if (requests.Where(r => r.ask_id == info.ask_id).Count() >= askLimit || requests.Where(r => r.fromID == info.fromID).Count() >= Model.SC_LIMIT_UNIQUE_FRIEND_ANSWER) {
              cleanUp.Add(new SRSDeleteRequest(info.id));
              continue;
            }
          }
          requests.Add(info);
        }
      }
      // Deletions run one after another: each callback starts the next, and Finish runs only once
      // the queue is empty.
      if (cleanUp.Count == 0) {
        Finish();
      } else {
        Storage.DoRequest(cleanUp[0], onCleanOne);
      }
    }
  }
  void onCleanOne(StorageRequest req)
  {
    // The head is dropped whether or not its delete succeeded, so a failed delete neither stops
    // the chain nor fails this request.
    cleanUp.RemoveAt(0);
    if (cleanUp.Count == 0) {
      Finish();
    } else {
      Storage.DoRequest(cleanUp[0], onCleanOne);
    }
  }
  public override void Finish()
  {
    // Each kept sender gets a photo request with no callback; the results only land in
    // SRSUserPhoto's shared cache.
    foreach(var request in requests) {
      Storage.DoRequest(new SRSUserPhoto(request.fromID));
    }
    base.Finish();
  }
}

public class SRSDeleteRequest : StorageRequestSocial {
  public string requestID;
  public SRSDeleteRequest(string requestID)
  {
    this.requestID = requestID;
  }
  public override void RunSocial()
  {
    FB.API(requestID, HttpMethod.DELETE, OnDeleteObject);
  }
  void OnDeleteObject(IGraphResult result)
  {
    if (result.Error != null) {
      Logging.Error("Delete object fail: "+result.Error);
      Fail();
    } else {
      Finish();
    }
  }
}

public class SRSInvite : StorageRequestSocial {
  public string sends = null;
  public override void RunSocial()
  {
    // Set while the Facebook dialog is open and cleared when its answer arrives; read through
    // socialWindowOpen.
    _socialWindowOpen = true;
    // Ids invited earlier are kept as one comma-separated string under "invited" and passed to the
    // dialog as exclusions.
    string[] excludeIds = Storage.GetString("invited","").Split(new string[]{","}, System.StringSplitOptions.RemoveEmptyEntries);

    Logging.Debug("excludeIds : " + Storage.GetString("invited",""));
    RemoteStatistic.FBOpen("invite");
    FB.AppRequest(Model.GetText("gui.invite_message"), null, null, excludeIds, null, "", Model.GetText("gui.invite_title"), FBAnswer);
  }
  void FBAnswer(IAppRequestResult result)
  {
    _socialWindowOpen = false;
    if (result.Error != null) {
      Logging.Error("Facebook error in invite request: "+result.Error);
      Fail();
    } else {
      Logging.Debug("Facebook invite request passed: "+result.RawResult);
      string hasInvited = Storage.GetString("invited","");
      if (!string.IsNullOrEmpty(hasInvited)) hasInvited += ",";
      // Recipients are cut from the raw JSON text: for "to":["1","2"], si+6 lands after the
      // bracket, the text up to the next ] is taken, quotes are removed and it splits into 1 and
      // 2.
      int si = result.RawResult.IndexOf("\"to\":[");
      if (si != -1) {
        sends = "";
        string[] sendList = result.RawResult.Substring(si+6,result.RawResult.IndexOf("]", si)-si-6).Replace("\"","").Split(new string[]{","}, System.StringSplitOptions.RemoveEmptyEntries);
        string[] currentIdes = hasInvited.Split(new string[]{","}, System.StringSplitOptions.RemoveEmptyEntries);
        int amount = 0;
        for (int i = 0; i < sendList.Length; i++) {
          // Only ids not yet in the stored list are appended and counted, so amount is the number
          // of new invitees.
          if (currentIdes.Where(s => s == sendList[i]).Count() == 0) {
            sends += (sends == string.Empty) ? "" : ",";
            sends += sendList[i];
            amount++;
          }
        }
        if (sends != string.Empty) {
          RemoteStatistic.FBAccept("invite", amount);
        }
        // Written even when sends is empty; the stored string may then end in a comma, which
        // RemoveEmptyEntries ignores on the next read.
        Storage.SetString("invited", hasInvited + sends);
        Finish();
      } else {
        RemoteStatistic.FBReject("invite");
        Fail();
      }
    }
  }
}

public class SRSRequestItem : StorageRequestSocial {
  /// <summary>
  /// Storage keys for the last non-energy ask time and for the date and count of energy asks.
  /// </summary>
  public const string LAST_MY_ASK = "last_my_ask";
  public const string LAST_ENERGY_ASK_TIME = "last_energy_ask_time";
  public const string LAST_ENERGY_ASK_COUNT = "last_energy_ask_count";
  public const string LAST_ANSWER_TIME = "last_answer_time_user_";
  public const string LAST_ANSWER_COUNT = "last_answer_count_user_";
  public RequestType type = RequestType.Ask;
  public CountedItem item;
  public RequestInfo parentRequest;
  public string failText = null;
  public SRSRequestItem(RequestType rType, CountedItem rItem)
  {
    type = rType;
    item = rItem;
  }
  public SRSRequestItem(RequestType rType, string itemUID, int count)
  {
    type = rType;
    item = ScriptableObject.CreateInstance<CountedItem>();
    item.gameItemUID = itemUID;
    item.count = count;
  }
  /// <summary>
  /// Answering an existing request: the payload carries its id as ask_id, and the dialog targets
  /// its sender only.
  /// </summary>
  public SRSRequestItem(RequestType rType, RequestInfo info)
  {
    type = rType;
    item = ScriptableObject.CreateInstance<CountedItem>();
    item.gameItemUID = info.itemID;
    item.count = info.itemCount;
    parentRequest = info;
  }
  public override void RunSocial()
  {
    // Limits apply only to asks; gifts go straight to the dialog.
    if (type == RequestType.Ask) {
      //Limited for energy ?
      if (item.gameItemUID == Model.ENERGY_UID) {
        // Energy asks are limited per calendar day: the ask fails once the stored count reaches
        // SC_LIMIT_ASK_ENERGY and the stored time is today, while a time from an earlier day lets
        // it through.
        if (Storage.HasKey(LAST_ENERGY_ASK_TIME) && Storage.GetInt(LAST_ENERGY_ASK_COUNT) >= Model.SC_LIMIT_ASK_ENERGY) {
          DateTime d = DateTime.Parse(Storage.GetString(LAST_ENERGY_ASK_TIME));
          if (d.Date == DateTime.Now.Date) {
            failText = Model.GetText("gui.limit_ask_energy");
            Fail();
            return;
          }
        }
      } else {
        // Without a stored time, lastTime starts at the interval itself, so the first ask passes.
        int lastTime = Model.SC_LIMIT_ASK_INTERVAL;
        if (Storage.HasKey(LAST_MY_ASK)) {
          System.TimeSpan delta = DateTime.Now-(DateTime.Parse(Storage.GetString(LAST_MY_ASK)));
          lastTime = (int)delta.TotalSeconds;
        }
        if (lastTime < Model.SC_LIMIT_ASK_INTERVAL) {
          // Shows whole minutes left: with an interval of 600 s and an ask 120 s ago, 480 s remain
          // and Minutes gives 8; under a minute left gives 0.
          failText = Model.GetText("gui.limit_ask_interval", (System.TimeSpan.FromSeconds(Model.SC_LIMIT_ASK_INTERVAL-lastTime)).Minutes);
          Fail();
          return;
        }
      }
    }
    RemoteStatistic.FBOpen(type.ToString().ToLower());
    // Called directly with a null result, which the method never reads.
    OnCreateObject(null);
  }
  void OnCreateObject(IAppLinkResult result)
  {
    const string FB_APP_ID = "YOUR_FB_APP_ID";

    string sitem = type == RequestType.Ask ? "ask" : "gift";
    // Payload read back by SRSAppRequests.FBAnswer, for example {"request":"ask", "item_id":"X",
    // "count":1}, with ask_id added when answering.
    string data = "{";
    data += "\"request\":\"" + sitem + "\"";
    data += ", \"item_id\":\"" + item.gameItemUID + "\"";
    data += ", \"count\":" + item.count;
    if (parentRequest != null) {
      data += ", \"ask_id\":\""+parentRequest.id+"\"";
    }
    data  += "}";

    _socialWindowOpen = true;
    FB.AppRequest(Model.GetText("gui."+sitem+"_item_message"), type == RequestType.Ask ? OGActionType.ASKFOR : OGActionType.SEND, FB_APP_ID, parentRequest == null ? null : new string[]{parentRequest.fromID}, data, Model.GetText("gui."+sitem+"_item_title"), FBAnswer);
  }
  void FBAnswer(IAppRequestResult result)
  {
    _socialWindowOpen = false;
    Logging.Trace(result.RawResult);
    if (result.Error != null) {
      failText = Model.GetText("gui.fb_request_send_fail");
      Fail();
    } else {
      // A cancelled dialog returns without error but with a cancelled key; it is counted as a
      // rejection and fails the request.
      if (result.ResultDictionary.ContainsKey("cancelled")) {
        RemoteStatistic.FBReject(type.ToString().ToLower());
        failText = Model.GetText("gui.fb_request_cancelled");
        Fail();
        return;
      }
      int amount = 0;
      // Limit bookkeeping happens only after the dialog succeeds, so a cancelled or failed ask
      // does not use up the limit.
      if (type == RequestType.Ask) {
        if (item.gameItemUID == Model.ENERGY_UID) {
          if (Storage.HasKey(LAST_ENERGY_ASK_TIME)) {
            DateTime d = DateTime.Parse(Storage.GetString(LAST_ENERGY_ASK_TIME));
            // On the same day the count goes up by one; on a new day it restarts at 1, matching
            // the daily check in RunSocial.
            if (d.Date == DateTime.Now.Date) {
              Storage.SetInt(LAST_ENERGY_ASK_COUNT, Storage.GetInt(LAST_ENERGY_ASK_COUNT)+1);
            } else {
              Storage.SetInt(LAST_ENERGY_ASK_COUNT, 1);
            }
          } else {
            Storage.SetInt(LAST_ENERGY_ASK_COUNT, 1);
          }
          Storage.SetString(LAST_ENERGY_ASK_TIME, DateTime.Now.ToString());
        } else {
          Storage.SetString(LAST_MY_ASK, DateTime.Now.ToString());
        }
        int si = result.RawResult.IndexOf("\"to\":[");
        if (si != -1) {
          amount = result.RawResult.Substring(si+6,result.RawResult.IndexOf("]", si)-si-6).Replace("\"","").Split(new string[]{","}, System.StringSplitOptions.RemoveEmptyEntries).Length;
        }
      } else {
        amount = 1;
      }
      RemoteStatistic.FBAccept(type.ToString().ToLower(), amount);
      Finish();
    }
  }
}

public class SRSUserPhoto : StorageRequestSocial {
  public string userID;
  public Sprite sprite;
  public Rect rect;
  public SRSUserPhoto(string userID, Rect rect = default(Rect))
  {
    this.userID = userID;
    this.rect = rect;
    // A zero or negative width or height falls back to 128×128.
    if (rect.width <= 0 || rect.height <= 0) {
      this.rect = new Rect(0,0,128,128);
    }
  }
  /// <summary>
  /// Shared by all instances and keyed by user id only, so a photo loaded at one size is returned
  /// for later requests of any size.
  /// </summary>
  static Dictionary<string, Sprite> cachePhoto = new Dictionary<string, Sprite>();
  public override void RunSocial()
  {
    if (cachePhoto.ContainsKey(userID)) {
      sprite = cachePhoto[userID];
      Finish();
    } else {
      // With redirect=false the Graph API answers with JSON holding the picture URL under
      // data.url.
      FB.API(userID+"/picture?redirect=false&width="+(int)rect.width+"&height="+(int)rect.height, HttpMethod.GET, FBAnswer);
    }
  }

  void FBAnswer(IGraphResult result)
  {
    if (result.Error != null) {
      Fail();
    } else {
      var data =  result.ResultDictionary["data"] as Dictionary<string, object>;
      string uri = ""+data["url"];
      Storage.DoRequest(new SRDownloadSprite(uri, rect), OnLoadPhoto);
    }
  }
  void OnLoadPhoto(StorageRequest request)
  {
    sprite = (request as SRDownloadSprite).sprite;
    // The sprite is cached without checking whether the download succeeded.
    cachePhoto[userID] = (request as SRDownloadSprite).sprite;
    Finish();
  }
}
