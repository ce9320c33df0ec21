/*
 * Declares an interaction handler that reports priority, active state and needs, then handles an
 * InteractiveObject.
 */
using UnityEngine;

public interface IInteractionHandler
{
    int priority { get; }
    bool isActive { get; }
    bool requireAnimation { get; }
    bool requirePosition { get; }
    InteractionIcon interactionIcon { get; }
    bool HandleInteraction(InteractiveObject obj);
}
