/*
 * Builds a cpu message: base fields, the major version when a device VO is given, and the OS and
 * device model read from SystemInfo on every fill.
 */
using UnityEngine;

namespace Kontagent
{
	/// <summary>
	/// Сообщение в формате Cookie Profile User
	/// </summary>
	internal class Cpu : AbstractMessageCreator
	{
		private readonly KontagentDeviceInfoVO _deviceInfoVO;
		public Cpu(KontagentDeviceInfoVO deviceInfoVO = null) : base(MessageTypes.cpu, deviceInfoVO)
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
