/*
 * Builds an evt message from a custom event VO: base fields, the name, and the value and level
 * only when they are set.
 */
namespace Kontagent
{
	/// <summary>
	/// Сообщение в формате Event
	/// </summary>
	internal class Evt : AbstractMessageCreator
	{
		private readonly KontagentCustomEventVO _eventVo;
		public Evt(KontagentCustomEventVO eventVo) : base(MessageTypes.evt, eventVo)
		{
			_eventVo = eventVo;
		}

		protected override void FillMessageParams()
		{
			base.FillMessageParams();
			msg.Add("n", _eventVo.eventName);
			// A null value is left out, while zero is sent as "0".
			if (_eventVo.eventValue != null)
			{
				msg.Add("v", _eventVo.eventValue.Value.ToString());
			}
			if (_eventVo.playerLevel != null)
			{
				msg.Add("l", _eventVo.playerLevel.Value.ToString());
			}
		}
	}
}
