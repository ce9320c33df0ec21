// Stand-in for the Facebook SDK (sign-in service): local users only, nothing leaves the machine.
namespace Facebook.Unity
{
	public partial class AccessToken
	{
		internal AccessToken(string userId)
		{
			UserId = userId;
		}

		public static AccessToken CurrentAccessToken { get; internal set; }
		public string UserId { get; }
	}
}
