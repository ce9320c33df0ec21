namespace Kontagent
{
	/// <summary>
	/// 1-й запуск приложения
	/// Гарантированно единажды
	/// </summary>
	public class KontagentAppAddedVO : KontagentDataVO
	{
		/// <summary>
		/// Sent as u and su in apa; empty tags are omitted.
		/// </summary>
		public string uniqueTrackingTag;
		public string shortUniqueTrackingTag;
	}
}
