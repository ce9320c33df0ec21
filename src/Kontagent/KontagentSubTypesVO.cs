namespace Kontagent 
{
	/// <summary>
	/// Информация о составных частях сообщения (subTypes)
	/// </summary>                                                                                                                        
	public abstract class KontagentSubTypesVO : KontagentDataVO
	{
		/// <summary>
		/// Sent as st1, st2 and st3; empty values are omitted.
		/// </summary>
		public string st1;
		public string st2;
		public string st3;
	}
}
