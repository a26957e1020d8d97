namespace Facebook.Unity
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Generic result interface.
    /// </summary>
    public interface IResult
    {
        /// <summary>
        /// Error message if there was an error (null otherwise).
        /// </summary>
        string Error
        {
            get;
        }

        /// <summary>
        /// Dictionary with results.
        /// </summary>
        IDictionary<string, object> ResultDictionary
        {
            get;
        }

        /// <summary>
        /// Raw result from the native layer.
        /// </summary>
        string RawResult
        {
            get;
        }

        /// <summary>
        /// Whether the request/dialog was cancelled by the user.
        /// </summary>
        bool Cancelled
        {
            get;
        }
    }

    /// <summary>
    /// Result of share operations.
    /// </summary>
    public interface IShareResult : IResult
    {
        /// <summary>
        /// Facebook post ID of the share (null from native dialogs).
        /// </summary>
        string PostId
        {
            get;
        }
    }

    /// <summary>
    /// Graph result.
    /// </summary>
    public interface IGraphResult : IResult
    {
        /// <summary>
        /// Gets the result list for multiple nodes (null otherwise).
        /// </summary>
        /// <value>The list of dictionaries of results.</value>
        IList<object> ResultList
        {
            get;
        }

        /// <summary>
        /// Gets the texture with a profile picture (null otherwise).
        /// </summary>
        /// <value>The texture for the profile picture.</value>
        Texture2D Texture
        {
            get;
        }
    }

    /// <summary>
    /// Login result.
    /// </summary>
    public interface ILoginResult : IResult
    {
        /// <summary>
        /// Gets the access token (null if there was an error).
        /// </summary>
        AccessToken AccessToken
        {
            get;
        }
    }

    /// <summary>
    /// Access token refresh result.
    /// </summary>
    public interface IAccessTokenRefreshResult : IResult
    {
        /// <summary>
        /// Gets the refreshed access token (null if there was an error).
        /// </summary>
        AccessToken AccessToken
        {
            get;
        }
    }

    /// <summary>
    /// App request result.
    /// </summary>
    public interface IAppRequestResult : IResult
    {
        /// <summary>
        /// Gets the request ID.
        /// </summary>
        string RequestID
        {
            get;
        }

        /// <summary>
        /// Gets the recepients(filtered).
        /// </summary>
        IEnumerable<string> To
        {
            get;
        }
    }

    /// <summary>
    /// CallbackId matches a native reply to the request that is waiting for it.
    /// </summary>
    internal interface IInternalResult : IResult
    {
        string CallbackId
        {
            get;
        }
    }

    /// <summary>
    /// App link result.
    /// </summary>
    public interface IAppLinkResult : IResult
    {
        /// <summary>
        /// Gets the URL (null if there was an error).
        /// </summary>
        string Url
        {
            get;
        }

        /// <summary>
        /// Gets the target URL.
        /// </summary>
        string TargetUrl
        {
            get;
        }

        /// <summary>
        /// Gets the ref.
        /// </summary>
        string Ref
        {
            get;
        }

        /// <summary>
        /// Gets the extras.
        /// </summary>
        IDictionary<string, object> Extras
        {
            get;
        }
    }

    /// <summary>
    /// Group create result.
    /// </summary>
    public interface IGroupCreateResult : IResult
    {
        /// <summary>
        /// The id of the new group when creation succeeds.
        /// </summary>
        string GroupId
        {
            get;
        }
    }
}
