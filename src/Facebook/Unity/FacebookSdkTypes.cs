namespace Facebook.Unity
{
    /// <summary>
    /// Defines type of action to be performed for Open Graph object.
    /// </summary>
    public enum OGActionType
    {
        /// <summary>
        /// Send action type.
        /// </summary>
        SEND,

        /// <summary>
        /// Ask for action type.
        /// </summary>
        ASKFOR,

        /// <summary>
        /// Turn action type.
        /// </summary>
        TURN,
    }

    /// <summary>
    /// Defines how Facebook SDK will show dialog to user.
    /// </summary>
    public enum ShareDialogMode
    {
        /// <summary>
        /// Automatic dialog mode will be defined by Facebook SDK.
        /// </summary>
        AUTOMATIC,

        /// <summary>
        /// Show dialog on a Native client app.
        /// </summary>
        NATIVE,

        /// <summary>
        /// Show dialog using web view.
        /// </summary>
        WEB,

        /// <summary>
        /// Show dialog using feed dialog.
        /// </summary>
        FEED
    }
}
