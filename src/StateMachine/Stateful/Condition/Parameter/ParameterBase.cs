/*
 * Base for parameter conditions, adding a hidden name field that subclasses read.
 */
using UnityEngine;
using StateMachine.Condition;

namespace StateMachine.Stateful.Condition.Parameter
{
    public abstract class ParameterBase : StateCondition
    {
        [HideInInspector]
        public StringParameter parameterName;
    }
}
