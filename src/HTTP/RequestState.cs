namespace HTTP
{
    /// <summary>
    /// Waiting is 0, so a defaulted value reads as the initial state.
    /// </summary>
    public enum RequestState
    {
        /// <summary>
        /// The initial state of a HTTPRequest.
        /// </summary>
        Waiting,

        /// <summary>
        /// The send operation finished and the request is waiting for the server answer.
        /// </summary>
        Reading,

        /// <summary>
        /// The request is finished or aborted.
        /// </summary>
        Done
    }
}
