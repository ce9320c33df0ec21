namespace Kontagent
{
	/// <summary>
	/// Базовый класс данных для формирования сообщения
	/// </summary>
	public abstract class KontagentDataVO
	{
		/// <summary>
		/// Sent Base64-encoded as data when not empty.
		/// </summary>
		public string jsonData;
	}
}
