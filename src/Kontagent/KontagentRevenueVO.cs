namespace Kontagent
{
	/// <summary>
	/// Информация о внутриигровой покупки
	/// </summary>
	public class KontagentRevenueVO : KontagentSubTypesVO
	{
		/// <summary>
		/// Null leaves tu out; otherwise the enum name is sent.
		/// </summary>
		public TransactionType? type;
		public int value;
		public string s;

		public enum TransactionType
		{
			direct,
			indirect,
			advertisement,
			credits,
			other,
		}
	}
}
