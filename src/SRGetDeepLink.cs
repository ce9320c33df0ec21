using UnityEngine;
using Facebook.Unity;

public class SRGetDeepLink : StorageRequest {

    public SocialInfo info = new SocialInfo();

    public SRGetDeepLink() {
    }

    /// <summary>
    /// Skips the backend and asks the Facebook SDK directly; it fails at once if FB is not
    /// initialized yet.
    /// </summary>
    public override void Run() {
        if (FB.IsInitialized) {
            FB.GetAppLink(FBAnswer);
        } else {
            Fail();
        }
    }

    void FBAnswer(IAppLinkResult result) {
        // Logged at once: Facebook's init comes before the debug console exists.
        Debug.Log(result.RawResult);
        // Only the error decides the result; the link itself is only logged.
        if (result.Error != null) {
            Fail();
            return;
        }
        Finish();
    }
}
