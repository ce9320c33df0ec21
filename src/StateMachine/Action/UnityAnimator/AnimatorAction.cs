namespace StateMachine.Action.UnityAnimator
{
	/// <summary>
	/// Base of the Animator actions: finds the Animator of gameObject (the owner when left empty)
	/// on enter, and disables itself when there is none.
	/// </summary>
	public abstract class AnimatorAction : StateAction
	{
		[RequiredField(DefaultReference.Owner)]
		[ObjectType(typeof(UnityEngine.GameObject))]
		public ObjectParameter gameObject;

		protected UnityEngine.Animator animator;

		public override void OnEnter()
		{
			var go = gameObject.Value as UnityEngine.GameObject;
			animator = go != null ? go.GetComponent<UnityEngine.Animator>() : null;
			if (animator == null) {
				UnityEngine.Debug.LogWarning("No Animator on " + go + " for " + GetType().Name, stateMachine.behaviour);
				enabled = false;
			}
		}
	}
}
