/*
 * Adds mobile-only Facebook completion callbacks to the shared handler, each taking the native
 * result as a string.
 */
namespace Facebook.Unity.Mobile
{
    using UnityEngine;

    internal interface IMobileFacebookCallbackHandler : IFacebookCallbackHandler
    {
        void OnAppInviteComplete(string message);

        void OnFetchDeferredAppLinkComplete(string message);

        void OnRefreshCurrentAccessTokenComplete(string message);
    }
}
