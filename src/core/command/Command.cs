using System;
using System.Collections.Generic;
using UnityEngine;

namespace core.command
{
	/// <summary>
	/// Base of the commands: it completes once, with Success read off errorCode, and then calls
	/// every complete handler with itself.
	/// </summary>
	public abstract class Command : ICommand
	{
		public enum LogLevels
		{
			Error
		}

		private readonly List<Action<ICommand>> completeHandlers = new List<Action<ICommand>>();

		protected ErrorCodes errorCode;

		public LogLevels LogLevel { get; set; }

		public bool Success { get; protected set; }

		public bool Complete { get; private set; }

		public ErrorCodes ErrorCode
		{
			get { return errorCode; }
		}

		public void AddCompleteHandler(Action<ICommand> completeHandler)
		{
			completeHandlers.Add(completeHandler);
		}

		public abstract void Execute();

		/// <summary>
		/// A command still running completes as failed with TERMINATED.
		/// </summary>
		public virtual void Terminate()
		{
			if (!Complete)
			{
				errorCode = ErrorCodes.TERMINATED;
				Finish();
			}
		}

		protected void Finish()
		{
			Success = errorCode == ErrorCodes.NO_ERROR;
			Complete = true;
			foreach (var handler in completeHandlers.ToArray())
			{
				handler(this);
			}
		}

		protected void LogError(params string[] messages)
		{
			Debug.LogError("[" + GetType().Name + "] " + string.Join(" ", messages));
		}
	}
}
