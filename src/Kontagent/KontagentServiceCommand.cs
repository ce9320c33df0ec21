/*
 * Sends one queued MessageVO as a GET request to its Url plus its type, with the params as a query
 * string. It maps replies to errorCode and counts failed tries on the message. The daemon reads
 * Success and ErrorCode when the command completes.
 */
using System.Collections.Generic;
using System.Linq;
using core.command;
using UnityEngine;

namespace Kontagent
{
	/// <summary>
	/// Команда отправки сообщений Kontagent на сервер
	/// </summary>
	internal class KontagentServiceCommand : ServiceCommand
	{
		public KontagentServiceCommand(MessageVO msg)
		{
			Msg = msg;
			endpoint = msg.Url;
			endpoint += msg.Type + "/";
			ConnectionCheckDisabled = true;
			method = GET;
			TimeOut = Config.SEND_COMMAND_TIMEOUT;
			LogLevel = Command.LogLevels.Error;
		}

		public MessageVO Msg {get; private set;}

		protected override void ExecRequest()
		{
			endpoint += GetQueryString();
			SendData();
		}

		private string GetQueryString()
		{
			var p = new List<string>(Msg.Params.Count);
			// Keys and values are URL-escaped and joined as ?k1=v1&k2=v2.
			p.AddRange(Msg.Params.Select(item => string.Format("{0}={1}", WWW.EscapeURL(item.Key), WWW.EscapeURL(item.Value))));
			return "?" + string.Join("&", p.ToArray());
		}

		protected override void ProcessSuccess(HTTP.Response responce)
		{
			base.ProcessSuccess(responce);
			if (responce.status >= 200 && responce.status < 300)
			{
				if (string.IsNullOrEmpty(responce.Text))
				{
					LogError("Verification request error! Message not stored!", Msg.ToString());
				}
			} 
			else 
			{
				errorCode = ErrorCodes.REQUEST_ERROR;
				TrySendReplay();
			}
		}

		protected override void ProcessError(HTTP.Request r)
		{
			// Offline failures set NO_CONNECTION without counting a try; the daemon checks this
			// code to pause sending.
			if (IsConnected())
			{
				base.ProcessError(r);
				TrySendReplay();
			} 
			else 
			{
				errorCode = ErrorCodes.NO_CONNECTION;
			}
		}

		private void TrySendReplay()
		{
			Msg.CountReplays++;
			// The count is stored on the message, so it survives between commands and saves. At
			// two tries the loss is logged and errorCode is reset.
			if (Msg.CountReplays >= Config.MAX_COUNT_REPLAY_MSG)
			{
				LogError("Error delivery, message will be lost msg =", Msg.ToString());
				errorCode = core.command.ErrorCodes.NO_ERROR;
			}
		}
	}
}
