/*
 * Event fields read by Evt; a null value or level is left out.
 */
namespace Kontagent
{
	/// <summary>
	/// Пользовательские события
	/// </summary>
	public class KontagentCustomEventVO : KontagentSubTypesVO
	{
		public string eventName;
		public int? eventValue;
		public uint? playerLevel;
	}
}
