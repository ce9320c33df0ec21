/*
 * Builds an mtu message from a revenue VO: the value always, "s" when set, and the transaction
 * type's name, such as "direct", when given.
 */
namespace Kontagent
{
	/// <summary>
	/// Сообщение в формате Money Transaction User
	/// </summary>
	internal class Mtu : AbstractMessageCreator
	{
		private readonly KontagentRevenueVO _revenueVO;
		public Mtu(KontagentRevenueVO revenueVO) : base(MessageTypes.mtu, revenueVO)
		{
			_revenueVO = revenueVO;
		}

		protected override void FillMessageParams()
		{
			base.FillMessageParams();
			msg.Add("v", _revenueVO.value.ToString());
			msg.Add("s", _revenueVO.s);
			if (_revenueVO.type != null)
			{
				msg.Add("tu", _revenueVO.type.ToString());
			}
		}
	}
}
