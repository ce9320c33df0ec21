// Stand-in for the Unity engine: an operation that ends on a later frame.
using System;

namespace UnityEngine
{
	public partial class AsyncOperation : YieldInstruction
	{
		private readonly int doneFrame;
		private Action onDone;

		internal AsyncOperation() : this(null) { }

		// Done from the next frame on; onDone runs when it is first seen done.
		internal AsyncOperation(Action onDone)
		{
			doneFrame = Time.frameCount + 1;
			this.onDone = onDone;
		}

		public bool isDone
		{
			get
			{
				if (Time.frameCount < doneFrame)
					return false;
				Action a = onDone;
				onDone = null;
				if (a != null)
					a();
				return true;
			}
		}

		public float progress { get { return isDone ? 1f : 0f; } }
	}
}
