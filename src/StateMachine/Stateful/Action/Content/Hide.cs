/*
 * Stateful action that hides or shows content by switching renderers. The object's
 * ContentVariationsDirector chooses which level of the hierarchy is affected, and without a
 * director the whole object is switched.
 */
using UnityEngine;

using StateMachine.Action;
using StateMachine.Action.Audio;

using GameObject = UnityEngine.GameObject;
using Color = UnityEngine.Color;
using Resources = UnityEngine.Resources;
using File = System.IO.File;
using UnityEngine.UI;
using Path = System.IO.Path;

namespace StateMachine.Stateful.Action.Content
{
    [Info(category = "Game.Content"), StateArguments("content::hide", "hide")]
    public class Hide : StatefulAction
    {
        [DefaultValue(true)]
        public BoolParameter hide;

        public override void Execute(GameObject go)
        {
            var variation = go.GetComponent<ContentVariationsDirector>();
            // With no director, HideAll is used, so the later branches always have a director to
            // read children from.
            ContentHideStrategy strategy = variation ? variation.hideStrategy : ContentHideStrategy.HideAll;
            switch (strategy)
            {
                // Switches every active renderer on the object and all its children.
                case ContentHideStrategy.HideAll:
                    foreach (var renderer in go.GetComponentsInChildren<Renderer>())
                    {
                        renderer.enabled = !hide.Value;
                    }
                    break;
                // Skips renderers on the director's own object and switches each direct child's
                // subtree.
                case ContentHideStrategy.HideChildren:
                    foreach (var child in variation.transform)
                    {
                        foreach (var renderer in (child as Transform).GetComponentsInChildren<Renderer>())
                        {
                            renderer.enabled = !hide.Value;
                        }
                    }
                    break;
                // Goes one level deeper: renderers on the root and on its direct children stay
                // unchanged, e.g. root/A/B switches only B and below.
                case ContentHideStrategy.HideChildrenOfChildren:
                    foreach (var child in variation.transform)
                    {
                        foreach (var childOfChild in child as Transform)
                        {
                            foreach (var renderer in (childOfChild as Transform).GetComponentsInChildren<Renderer>())
                            {
                                renderer.enabled = !hide.Value;
                            }
                        }
                    }
                    break;
            }
        }
    }
}
