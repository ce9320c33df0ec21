/*
 * Builds an mcpu message, the one TrackDeviceInfo sends: base fields, the major version if a VO
 * was given, and the OS and device model from SystemInfo.
 */
using UnityEngine;

namespace Kontagent
{
	/// <summary>
	/// Сообщение в формате Mobile Cookie Profile User
	/// </summary>
	internal class Mcpu : AbstractMessageCreator
	{
		private readonly KontagentDeviceInfoVO _deviceInfoVO;
		public Mcpu(KontagentDeviceInfoVO deviceInfoVO = null) : base(MessageTypes.mcpu, deviceInfoVO)
		{
			_deviceInfoVO = deviceInfoVO;
		}

		protected override void FillMessageParams()
		{
			base.FillMessageParams();
			msg.Add("v_maj", _deviceInfoVO == null ? null : _deviceInfoVO.majorVersion);
			msg.Add("os", SystemInfo.operatingSystem);
			msg.Add("d", SystemInfo.deviceModel);
		}
	}
}
