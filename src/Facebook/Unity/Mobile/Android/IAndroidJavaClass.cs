namespace Facebook.Unity.Mobile.Android
{
    using System;

    /// <summary>
    /// Abstracts over AndroidJavaClass as a way to remap and access methods.
    /// </summary>
    internal interface IAndroidJavaClass
    {
        /// <summary>
        /// Calls the static method with the given parameters.
        /// </summary>
        /// <param name="methodName">Method to call.</param>
        /// <typeparam name="T">Type of the return value.</typeparam>
        T CallStatic<T>(string methodName);

        /// <summary>
        /// With no extra arguments, args arrives as an empty array, not null.
        /// </summary>
        void CallStatic(string methodName, params object[] args);
    }
}
