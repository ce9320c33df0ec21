/*
 * On enter, sends methodName to the target with one argument chosen by parameterType, then
 * finishes at once.
 */
using UnityEngine;

namespace StateMachine.Action
{
	/// <summary>
	/// Calls methodName on every behaviour of gameObject (the owner when left empty), with the value
	/// that parameterType picks.
	/// </summary>
	[Info(category = "GameObject", description = "Sends a message to a game object.")]
	public class SendMessage : StateAction
	{
		[RequiredField(DefaultReference.Owner)]
		[ObjectType(typeof(GameObject))]
		public ObjectParameter gameObject;
		public StringParameter methodName;
		public MessageParameterType parameterType;
		public IntParameter intValue;
		public FloatParameter floatValue;
		public StringParameter stringValue;
		public ObjectParameter objectValue;

		public override void OnEnter()
		{
			// A null or non-GameObject target sends nothing, but the action still finishes.
			var go = gameObject.Value as GameObject;
			if (go != null) {
				switch (parameterType) {
					case MessageParameterType.Int: go.transform.SendMessage(methodName, intValue.Value); break;
					case MessageParameterType.Float: go.transform.SendMessage(methodName, floatValue.Value); break;
					case MessageParameterType.String: go.transform.SendMessage(methodName, stringValue.Value); break;
					case MessageParameterType.Object: go.transform.SendMessage(methodName, objectValue.Value); break;
					// With no argument, a missing receiver is allowed; the typed sends use Unity's
					// default, which requires a receiver.
					default: go.transform.SendMessage(methodName, SendMessageOptions.DontRequireReceiver); break;
				}
			}
			Finish();
		}
	}
}
