/*
 * Stateful action that sets a bool parameter on every animator under the object and records the
 * value on its StatefulObject. Each animator also receives the previously stored value under the
 * name with ".persist" appended.
 */
using UnityEngine;


using GameObject = UnityEngine.GameObject;
using Resources = UnityEngine.Resources;
using File = System.IO.File;
using System;

namespace StateMachine.Stateful.Action.Animator
{
    [Info(category = "Game.Animator")]
    [StateArguments("animator::boolean", "parameterValue", "parameterName")]
    public class SetBool : AnimatorAction
    {
        public BoolParameter parameterValue;

        public override void Execute(GameObject go)
        {
            var statefulObject = go.GetComponent<StatefulObject>();
            var animators = go.GetComponentsInChildren<UnityEngine.Animator>();
            // Key used both as the extra animator parameter and as the stored state name, e.g.
            // "open" becomes "open.persist".
            var name = parameterName.Value + ".persist";
            // This is read before SetState below, so it holds the value from the previous
            // execution; it is false when no StatefulObject exists.
            var persisted = statefulObject != null ? statefulObject.GetBoolState(name) : false;
            foreach (var anim in animators)
            {
                if (statefulObject != null)
                {
                    // Example: stored true, new value false, so animators get open.persist=true
                    // and open=false, and the store then becomes false.
                    anim.SetBool(name, persisted);
                }
                anim.SetBool(parameterName.Value, parameterValue.Value);
            }
            if (statefulObject != null)
            {
                // Saves the new value for the next execution's persist parameter.
                statefulObject.SetState(name, parameterValue.Value);
            }
        }
    }
}
