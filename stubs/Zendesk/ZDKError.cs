// Stand-in for the Zendesk support SDK: keeps the tickets made here in memory and answers from them.
namespace ZendeskSDK
{
	public partial class ZDKError
	{
		public string Description;
	}
}
