// Stand-in for the Unity engine: an operation that ends at the start of the next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class AsyncOperation : YieldInstruction
	{
		private static readonly List<AsyncOperation> pending = new List<AsyncOperation>();
		private readonly Action onDone;
		private bool done;

		static AsyncOperation() { Engine.frameStarted += Finish; }

		internal AsyncOperation() : this(null) { }

		// onDone is the work, run when the operation ends.
		internal AsyncOperation(Action onDone)
		{
			this.onDone = onDone;
			pending.Add(this);
		}

		// Engine.Reset: operations under way end with the objects they were for.
		internal static void DropPending() { pending.Clear(); }

		private static void Finish()
		{
			foreach (AsyncOperation op in pending.ToArray())
			{
				pending.Remove(op);
				op.done = true;
				if (op.onDone != null)
					op.onDone();
			}
		}

		public bool isDone { get { return done; } }
		public float progress { get { return done ? 1f : 0f; } }
	}
}
