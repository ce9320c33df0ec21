/*
 * Builds a ucc message from a third-party VO: base fields, a constant "i" of "0", then tu, s and
 * su when set.
 */
namespace Kontagent
{
	/// <summary>
	/// Сообщение в формате User Cookie Creative
	/// </summary>
	internal class Ucc : AbstractMessageCreator
	{
		private readonly KontagentThirdPartyVO _thirdPartyVO;
		public Ucc(KontagentThirdPartyVO thirdPartyVO) : base(MessageTypes.ucc, thirdPartyVO)
		{
			_thirdPartyVO = thirdPartyVO;
		}

		protected override void FillMessageParams()
		{
			base.FillMessageParams();
			msg.Add("i", "0");
			msg.Add("tu", _thirdPartyVO.tu);
			msg.Add("s", _thirdPartyVO.s);
			msg.Add("su", _thirdPartyVO.su);
		}
	}
}
