/*
 * Groups support SDK options for log level, article sorting and rate-my-app actions.
 */
using UnityEngine;

namespace ZendeskSDK
{
    /// <summary>
    /// This LogLevel is separate from the global one and grows more verbose, from Error 0 to
    /// Verbose 4.
    /// </summary>
    public enum LogLevel
    {
        Error = 0,
        Warn = 1,
        Info = 2,
        Debug = 3,
        Verbose = 4,
    }

    public enum SortBy
    {
        Position = 0,
        Title = 1,
        CreatedAt = 2,
        UpdatedAt = 3,
    }

    public enum SortOrder
    {
        Ascending = 0,
        Descending = 1,
    }

    /// <summary>
    /// Rate-my-app actions start at 1, so zero is not a valid action.
    /// </summary>
    public enum ZDKRMAAction
    {
        ZDKRMARateApp = 1,
        ZDKRMASendFeedback = 2,
        ZDKRMADontAskAgain = 3,
        ZDKRMAUndisplayed = 4,
    }
}
