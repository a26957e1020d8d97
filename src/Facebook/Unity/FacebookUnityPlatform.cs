namespace Facebook.Unity
{
    /// <summary>
    /// Unity supported platforms.
    /// </summary>
    public enum FacebookUnityPlatform
    {
        /// <summary>
        /// Unknown platform.
        /// </summary>
        Unknown,

        /// <summary>
        /// Android platform.
        /// </summary>
        Android,

        /// <summary>
        /// IOS platform.
        /// </summary>
        IOS,

        /// <summary>
        /// WebGL platform.
        /// </summary>
        WebGL,

        /// <summary>
        /// WebPlayer platform.
        /// </summary>
        WebPlayer,
    }
}
