// Stand-in for Unity IAP 1.x (billing): knows the products it was given, answers every purchase unpaid.
namespace UnityEngine.Purchasing
{
	public partial interface IGooglePlayConfiguration
	{
		void SetPublicKey(string key);
	}
}
