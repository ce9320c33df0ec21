/*
 * Accepts a reference only if it is a SceneObject whose scene UID equals the scene chosen on the
 * filtered object. After the base anchor check, it uses reflection to read the ReferenceParameter
 * in the field named by sceneField and compares its Value. A missing field or a null value logs an
 * error and rejects the reference.
 */
using System.Reflection;
using UnityEngine;

public class AnchorInSceneFilter : GameObjectFilter 
{
	private string sceneField = "scene";

	public AnchorInSceneFilter(string sceneField = "scene") : base(ReferenceFilterScope.CurrentLocation, ReferenceLabel.Anchor) {
		this.sceneField = sceneField;
	}

	public override bool Validate (ReferenceInfo info)
	{
		if (!base.Validate (info))
			return false;

		FieldInfo field = CurrentTarget.GetType().GetField (sceneField);
		if (field == null) {
			Debug.LogError ("Badly configured filter: " + CurrentTarget + " has no field " + sceneField);
			return false;
		}

		StateMachine.ReferenceParameter sceneParameter = field.GetValue (CurrentTarget) as StateMachine.ReferenceParameter;
		if (sceneParameter == null) {
			Debug.LogError ("Badly configured filter: " + CurrentTarget + " has null value at " + sceneField + " field");
			return false;
		}

		string sceneUid = sceneParameter.Value;

		SceneObject place = info as SceneObject;
		if (place == null)
			return false;

		return place.SceneUID == sceneUid;
	}
}
