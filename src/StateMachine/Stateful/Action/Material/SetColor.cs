/*
 * Stateful action that sets a color property on one of the object's renderer materials, chosen by
 * index. The property defaults to _Color and the index to 0.
 */
using UnityEngine;

using StateMachine.Action;
using StateMachine.Action.Audio;

using GameObject = UnityEngine.GameObject;
using Color = UnityEngine.Color;
using Resources = UnityEngine.Resources;

namespace StateMachine.Stateful.Action.Material
{
    [Info(category = "Game.Material")]
	[StateArguments("color", "color", "index", "propertyName")]
    public class SetColor : StatefulAction
    {
		[DefaultValue(0)]
		public IntParameter index;
		[DefaultValue("_Color")]
		public StringParameter propertyName;
		public ColorParameter color;

        public override void Execute(GameObject go)
        {
            if (go.GetComponent<Renderer>() == null)
            {
                // Objects without a Renderer only produce a warning.
                Debug.LogWarning("GameObject " + go.name + " has no renderer while material action exectuded");
                return;
            }
			if (index.Value == 0)
			{
				// Index 0 uses the material property, which Unity instances per renderer.
				go.GetComponent<Renderer>().material.SetColor(propertyName.Value, color.Value);
			}
			else if (go.GetComponent<Renderer>().materials.Length > index.Value)
			{
				// Unity returns a copy of the materials array, so the changed array must be
				// assigned back.
				var materials = go.GetComponent<Renderer>().materials;
				materials[index.Value].SetColor(propertyName.Value, color.Value);
				// Indices at or beyond the material count are ignored without a log.
				go.GetComponent<Renderer>().materials = materials;
			}
        }
    }
}
