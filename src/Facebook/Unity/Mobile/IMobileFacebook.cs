/*
 * Adds mobile-only members to IFacebook: a settable share dialog mode, app invites and fetching
 * deferred app links, each reporting through a typed callback.
 */
using Facebook.Unity;
using System;

namespace Facebook.Unity.Mobile
{
    internal interface IMobileFacebook : IFacebook
    {
         ShareDialogMode ShareDialogMode { get; set; }

         void AppInvite(Uri appLinkUrl, Uri previewImageUrl, FacebookDelegate<IAppInviteResult> callback);

         void FetchDeferredAppLink(FacebookDelegate<IAppLinkResult> callback);
    }
}
