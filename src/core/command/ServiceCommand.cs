using System;
using UnityEngine;

namespace core.command
{
	/// <summary>
	/// A command that sends one HTTP request to endpoint. After ProcessSuccess or ProcessError has
	/// run, the command completes with the errorCode they left.
	/// </summary>
	public abstract class ServiceCommand : Command
	{
		protected const string GET = "GET";

		protected string endpoint;
		protected string method = GET;
		protected bool ConnectionCheckDisabled;
		/// <summary>
		/// Milliseconds; 0 waits without limit.
		/// </summary>
		protected float TimeOut;

		private HTTP.Request request;

		/// <summary>
		/// Without a network (unless the check is disabled) it completes at once with NO_CONNECTION.
		/// </summary>
		public override void Execute()
		{
			if (!ConnectionCheckDisabled && !IsConnected())
			{
				errorCode = ErrorCodes.NO_CONNECTION;
				Finish();
				return;
			}
			ExecRequest();
		}

		protected virtual void ExecRequest()
		{
			SendData();
		}

		protected void SendData()
		{
			request = new HTTP.Request(method, endpoint);
			request.timeout = (int)TimeOut;
			request.Send(OnRequestDone);
		}

		private void OnRequestDone(HTTP.Request r)
		{
			// A terminated command has completed already.
			if (Complete)
			{
				return;
			}
			if (r.exception == null)
			{
				ProcessSuccess(r.response);
			}
			else
			{
				ProcessError(r);
			}
			Finish();
		}

		protected virtual void ProcessSuccess(HTTP.Response response)
		{
		}

		protected virtual void ProcessError(HTTP.Request request)
		{
			errorCode = request.exception is TimeoutException ? ErrorCodes.TIMEOUT_EXPIRED : ErrorCodes.HTTP_ERROR;
			LogError(request.method, request.uri.ToString(), request.exception.Message);
		}

		public override void Terminate()
		{
			if (request != null)
			{
				request.Abort();
			}
			base.Terminate();
		}

		protected bool IsConnected()
		{
			return Application.internetReachability != NetworkReachability.NotReachable;
		}
	}
}
