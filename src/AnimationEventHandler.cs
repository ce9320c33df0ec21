/*
 * Relays Unity animation events to AnimationEvent conditions: an animation clip event whose
 * function is StateMachineEvent lands on this component, which passes the event name to every
 * registered condition.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class AnimationEventHandler : MonoBehaviour {
    List<StateMachine.Condition.AnimationEvent> conditions = new List<StateMachine.Condition.AnimationEvent>();

	public void StateMachineEvent( string eventName ) {
        foreach ( StateMachine.Condition.AnimationEvent condition in conditions ) {
            condition.HandleAnimationEvent( eventName );
        }
    }

    public void AddCondition( StateMachine.Condition.AnimationEvent condition ) {
        // Duplicates are skipped, so a condition that registers again on each state entry is still
        // called once per event.
        if ( !conditions.Contains( condition ) ) {
            conditions.Add( condition );
        }
    }

    public void RemoveCondition( StateMachine.Condition.AnimationEvent condition ) {
        conditions.Remove( condition );
    }
}
