/*
 * On entering its state, stores enable in Storage under the key sys plus the element name, so
 * elementName Map gives the key sysMap.
 */
using System;
using StateMachine;

namespace StateMachine.Action {
	[Info (
	category = "Game.Interface",
	description = "Enable/disable UI-element",
	url = "Link"
	)]
	public class EnableUI : StateAction
    {
        public string elementName;
        public bool enable;

        public override void OnEnter()
        {
			Storage.SetBool("sys" + this.elementName, this.enable);
        }
    }
}
