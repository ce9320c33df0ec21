using System;

namespace Facebook.Unity
{
    /// <summary>
    /// Delegate type used to define facebook callbacks.
    /// </summary>
    /// <param name="result">
    /// Object that contains the information returned from the Facebook callback.
    /// </param>
    /// <typeparam name="T">
    /// Type of the object that contains the information returned from the Facebook callback.
    /// </typeparam>
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    /// <summary>
    /// Receives no result, so success or failure is not passed to it.
    /// </summary>
    public delegate void InitDelegate();

    /// <summary>
    /// isUnityShown tells the handler which way visibility changed.
    /// </summary>
    public delegate void HideUnityDelegate(bool isUnityShown);
}
