namespace Facebook.Unity
{
    /// <summary>
    /// Facebook delegate for initializing the SDK.
    /// </summary>
    public delegate void InitDelegate();

    /// <summary>
    /// Facebook delegate for when the unity app loses focus/shown.
    /// </summary>
    /// <param name="isUnityShown">Whether unity is shown and focused.</param>
    public delegate void HideUnityDelegate(bool isUnityShown);

    /// <summary>
    /// Facebook delegate.
    /// </summary>
    /// <param name="result">Result.</param>
    /// <typeparam name="T">The 1st type parameter.</typeparam>
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    /// <summary>
    /// Http verb used by the Graph API.
    /// </summary>
    public enum HttpMethod
    {
        GET,
        POST,
        DELETE
    }

    /// <summary>
    /// Action type; send, turn, or ask for.
    /// </summary>
    public enum OGActionType
    {
        /// <summary>
        /// User sends something to 1 or more friends.
        /// </summary>
        SEND,

        /// <summary>
        /// User request to receive something from friends.
        /// </summary>
        ASKFOR,

        /// <summary>
        /// User turn a friend into something.
        /// </summary>
        TURN
    }

    /// <summary>
    /// Mode for the share dialog.
    /// </summary>
    public enum ShareDialogMode
    {
        /// <summary>
        /// FB determines best mode to use.
        /// </summary>
        AUTOMATIC,

        /// <summary>
        /// The native app dialog should be used.
        /// </summary>
        NATIVE,

        /// <summary>
        /// The website/webview dialog should be used.
        /// </summary>
        WEB,

        /// <summary>
        /// The feed dialog should be used.
        /// </summary>
        FEED
    }
}
