/*
 * Lists the kinds of reference labels and declares what every reference exposes.
 */
using UnityEngine;
using System;

[Serializable]
public enum ReferenceLabel
{
    Reference,
    Stateful,
    Interactive,
    Anchor,
    Item,
    Recipe,
    BonusArtikul,
    CraftMachine,
    CraftEngine,
    CutScene,
    BoolParameter,
    StringParameter,
    IntParameter,
    Quest,
    CameraAnchor,
    Location,
    Scene,
    ScenePreferences,
    UIAttachment,
    Bonus,
    Parameter
}

/// <summary>
/// A reference gives an instance UID and a name, both read-only.
/// </summary>
public interface IReference
{
    string InstanceUID { get; }
    string name { get; }
}
