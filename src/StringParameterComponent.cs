/*
 * Scene component that stores a localized-text string for a named state-machine parameter.
 */
using UnityEngine;

using StateMachine;
public class StringParameterComponent : ParameterComponent {
    [LocaleTextParameter]
    public string value;
}
