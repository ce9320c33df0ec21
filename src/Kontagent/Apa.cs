/*
 * Builds an apa message: base fields, then both tracking tags from the VO; MessageVO.Add skips
 * null or empty tags.
 */
namespace Kontagent
{
	/// <summary>
	/// Сообщение в формате Application Added
	/// </summary>
	internal class Apa : AbstractMessageCreator
	{
		private readonly KontagentAppAddedVO _appAddedVO;
		public Apa(KontagentAppAddedVO appAddedVO) : base(MessageTypes.apa, appAddedVO)
		{
			_appAddedVO = appAddedVO;
		}

		protected override void FillMessageParams()
		{
			base.FillMessageParams();
			msg.Add("u", _appAddedVO.uniqueTrackingTag);
			msg.Add("su", _appAddedVO.shortUniqueTrackingTag);
		}
	}
}
