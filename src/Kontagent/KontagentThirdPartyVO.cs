namespace Kontagent 
{
	/// <summary>
	/// Информация об партнерских программах
	/// </summary>
	public class KontagentThirdPartyVO : KontagentSubTypesVO
	{
		/// <summary>
		/// Sent as tu, s and su in ucc; empty values are omitted.
		/// </summary>
		public string tu;
		public string s;
		public string su;
	}
}
