using System.Collections.Generic;

using UnityEngine;

namespace Facebook.Unity
{
    /// <summary>
    /// Result interface for responses to Facebook.Unity.FacebookBase.API.
    /// </summary>
    public interface IGraphResult : IResult
    {
        /// <summary>
        /// Gets the result as a list of objects.
        /// </summary>
        IList<object> ResultList { get; }

        /// <summary>
        /// Typed as a Unity Texture2D, which ties this result to UnityEngine.
        /// </summary>
        Texture2D Texture { get; }
    }
}
