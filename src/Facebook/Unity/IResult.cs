using System.Collections.Generic;

namespace Facebook.Unity
{
    /// <summary>
    /// Defines value for props of all response objects.
    /// </summary>
    public interface IResult
    {
        /// <summary>
        /// Error and Cancelled are separate members, so callers check both.
        /// </summary>
        string Error { get; }

        IDictionary<string, object> ResultDictionary { get; }

        string RawResult { get; }

        bool Cancelled { get; }
    }
}
