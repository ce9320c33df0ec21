/*
 * Describes an interaction's progress through start and complete flags, value, remaining time and
 * sprite, and lets callers boost it.
 */
using UnityEngine;

public interface IInteractionProgress
{
    bool    started             { get; }
    bool    complete            { get; }
    float   value               { get; }
    float   remainingTime       { get; }
    Sprite  sprite              { get; }

    void Boost();
}
