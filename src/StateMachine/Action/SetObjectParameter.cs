namespace StateMachine.Action
{
	/// <summary>
	/// Writes value into parameter (linked to the machine's parameter it names).
	/// </summary>
	[Info(category = "Parameter", description = "Sets an object parameter.")]
	public class SetObjectParameter : StateAction
	{
		public ObjectParameter parameter;
		public ObjectParameter value;

		public override void OnEnter()
		{
			parameter.Value = value.Value;
			Finish();
		}
	}
}
