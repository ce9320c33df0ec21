/*
 * Scene component that stores a boolean value for a named state-machine parameter.
 */
using UnityEngine;

using StateMachine;


public class BoolParameterComponent : ParameterComponent {
    public bool value;
}
