// Stand-in for the Facebook SDK (sign-in service): local users only, nothing leaves the machine.
namespace Facebook.Unity
{
	public partial interface IFacebookCallbackHandler
	{
	}
}
