/*
 * Scene component that stores a reference id string for a named state-machine parameter.
 */
using UnityEngine;

using StateMachine;
public class ReferenceParameterComponent : ParameterComponent {
    [ReferenceComponentParameter]
    public string value;
}
