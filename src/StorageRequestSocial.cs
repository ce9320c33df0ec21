/*
 * Holds a request back until Facebook login is done and the server's social bind matches, and only
 * then calls RunSocial. The login callbacks are static delegates shared by all pending social
 * requests: each request subscribes in Run, a single login dialog serves them all, and Finish or
 * Fail unsubscribes them.
 */
using Facebook.Unity;

public class StorageRequestSocial : StorageRequest {
  static protected bool _socialWindowOpen = false;
  static SRFBLoginDelegate onLoginOk;
  static SRFBLoginDelegate onLoginFail;
  static public bool socialWindowOpen {
    get {
      return _socialWindowOpen;
    }
  }
  public override void Run()
  {
    if (FB.IsLoggedIn) {
      //Do request if accaunt has a bind with storage
      if (Storage.socialBindLogin != AccessToken.CurrentAccessToken.UserId) {
        //Server request to CanBind
        OnFBLogin(null);
      } else {
        //Run "Binded" request command
        RunSocial();
      }
    } else {
      // A non-null onLoginOk means another request has already started a login, so this one only
      // waits for its outcome.
      if (onLoginOk != null) {
        //Is logon or token refresh
        onLoginOk += RunSocial;
        onLoginFail += Fail;
      } else {
        //Logon with FB
        onLoginOk += RunSocial;
        onLoginFail += Fail;
        RemoteStatistic.FBOpen("connection");
        FB.LogInWithReadPermissions(new string[]{"public_profile","email","user_friends"}, OnFBLogin);
      }
    }
  }
  public virtual void RunSocial()
  {
    // By default the request then runs as a plain StorageRequest.
    base.Run();
  }
  public override void Finish()
  {
    // Unsubscribing here stops a later login from running or failing this completed request again.
    onLoginOk -= RunSocial;
    onLoginFail -= Fail;
    base.Finish();
  }
  public override void Fail()
  {
    onLoginOk -= RunSocial;
    onLoginFail -= Fail;
    base.Fail();
  }
  /// <summary>
  /// On FB Ready
  /// </summary>
  void OnFBLogin(ILoginResult result)
  {
    if (FB.IsLoggedIn) {
      RemoteStatistic.FBAccept("connection", 0);
      // On request has bind
      Storage.SetBool("UserUseFB", true);
      // A null result means the call came from Run with a mismatched bind; an empty bind after a
      // real login asks the server to bind this Facebook id.
      if (Storage.socialBindLogin != string.Empty || result == null) {
        //Id exists
        if (Storage.socialBindLogin != AccessToken.CurrentAccessToken.UserId) {
          //Bind to another fb account
          FB.LogOut();
          if (result != null) {
            //Hide messages on login next
            Singleton<MessageWindow>.instance.Show(Model.GetText("gui.ids_are_different"));
          }
          if (onLoginFail != null) {
            onLoginFail();
          }
        } else {
          //Accept login
          if (onLoginOk != null) {
            onLoginOk();
          }
        }
      } else {
        Storage.DoRequest(new SRBindEmpty(AccessToken.CurrentAccessToken.UserId), OnBind);
      }
    } else {
      RemoteStatistic.FBReject("connection");
      Logging.Warn("FB:Error:"+result.Error);
      Logging.Warn("FB:Text:"+result.RawResult);
      Singleton<MessageWindow>.instance.Show(Model.GetText("gui.facebook_login_fail"));
      if (onLoginFail != null) {
        onLoginFail();
      }
    }
  }
  public void OnBind(StorageRequest request)
  {
    if (request.success) {
      if (onLoginOk != null) {
        onLoginOk();
      }
    } else {
      if (onLoginFail != null) {
        onLoginFail();
      }
      // When binding fails, the user info for this Facebook id is fetched and shown in a
      // choose-account window.
      Storage.DoRequest(new SRGetUserInfo(AccessToken.CurrentAccessToken.UserId), OnReadyChooseAccount);
    }
  }
  public void OnReadyChooseAccount(StorageRequest request)
  {
    Singleton<ChooseAccountInterface>.instance.Show((request as SRGetUserInfo).socialInfo);
  }
}
