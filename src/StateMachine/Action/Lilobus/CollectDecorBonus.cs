/*
 * On state entry, asks LilobusController to try collecting the decor bonus of the box chosen in
 * the inspector; the box field is required and filtered to boxes.
 */
using UnityEngine;
using System;
using System.Linq;

namespace StateMachine.Action.Lilobus
{
	[Info( category = "Game.Lilobus",
	description = "Try collect decor-bonus from box",
	url = "Link")]
	public class CollectDecorBonus : StateAction {
		[RequiredField( requiredType = DefaultReference.Required, editableDefault = true, editableValue = true) ]
		[BoxFilter]
		[Tooltip("Box to test.")]
		public ReferenceParameter boxArtikul;

		public override void OnEnter(){
			LilobusController.TryDecorCollectBonus( boxArtikul.Value );
		}
	}
}
