namespace Facebook.Unity
{
    /// <summary>
    /// Result interface for callbacks of FBUnity.authenticate().
    /// </summary>
    public interface ILoginResult : IResult
    {
        /// <summary>
        /// Extends IResult, so check Error and Cancelled alongside AccessToken.
        /// </summary>
        AccessToken AccessToken { get; }
    }
}
