/*
 * Compares the comix interface's queued frame count with an integer using the chosen comparer; for
 * example, 3 queued frames with Less and value 5 passes.
 */
using UnityEngine;

namespace StateMachine.Condition
{
	[Info( category="Game.Comix",
	description="Is comix run",
	       url = "Link")]
	public class ComixFramesQueued : StateCondition{
		[Tooltip( "Is frames left greater or less?" )]
		public FloatComparer comparer;
		[Tooltip("Value to test with.")]
		public IntParameter value;

		public override bool Validate () {
			int v = Singleton<ComixInterface>.instance.framesQueued;
			switch( this.comparer ) {
			case FloatComparer.Less:			return v < value.Value;
			case FloatComparer.Greater:			return v > value.Value;
			case FloatComparer.Equal:			return v == value.Value;
			case FloatComparer.NotEqual:		return v != value.Value;
			case FloatComparer.LessOrEqual:		return v <= value.Value;
			case FloatComparer.GreaterOrEqual:	return v >= value.Value;
			}
			// Any comparer not handled above fails.
			return false;
		}
	}
}
