namespace Kontagent
{
	/// <summary>
	/// Сообщение в формате Daemon Pulse
	/// </summary>
	internal class Pgr : AbstractMessageCreator
	{
		/// <summary>
		/// Heartbeat message: it carries only ts, plus s, which is added when it is queued.
		/// </summary>
		public Pgr() : base(MessageTypes.pgr) { }
	}
}
