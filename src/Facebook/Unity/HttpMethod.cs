namespace Facebook.Unity
{
    /// <summary>
    /// Defines what Http method to use.
    /// </summary>
    public enum HttpMethod
    {
        /// <summary>
        /// Http GET method.
        /// </summary>
        GET,

        /// <summary>
        /// Http POST method.
        /// </summary>
        POST,

        /// <summary>
        /// Http DELETE method.
        /// </summary>
        DELETE
    }
}
