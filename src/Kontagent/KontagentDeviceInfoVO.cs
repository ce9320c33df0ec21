namespace Kontagent
{
	/// <summary>
	/// Информация об устройстве и приложении
	/// Гарантированно единажды
	/// </summary>
	public class KontagentDeviceInfoVO : KontagentDataVO
	{
		/// <summary>
		/// Sent as v_maj; null or empty leaves it out.
		/// </summary>
		public string majorVersion;
	}
}
