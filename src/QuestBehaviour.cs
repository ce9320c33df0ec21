/*
 * Runs a quest's state machine and keeps its progress in storage under the quest's instance uid
 * plus ".state". A state's id is saved before it is entered, and the same id with ".done" after.
 * On load, a ".done" suffix restores that state without running its enter actions again.
 */
using System;
using UnityEngine;

public class QuestBehaviour : StateMachine.StateMachineBehaviour
{
    public Quest quest;

    public override string InstanceUID
    {
        get { return quest.InstanceUID; }
        set { Debug.LogWarning("Can't set instance uid for quest"); }
    }

    public override void SetupMachine()
    {
        if (quest == null)
        {
            enabled = false;
            return;
        }

        base.SetupMachine();
    }

    public override void SetupDefaultState()
    {
        // Example: a stored "s2.done" selects state s2 with jump set. An empty value, or an id
        // matching no state, falls back to the default state.
        string stateUid = Storage.GetString(quest.InstanceUID + ".state");

        bool jump = false;
        if (stateUid.EndsWith(".done"))
        {
            jump = true;
            stateUid = stateUid.Replace(".done", string.Empty);
        }

        if (stateUid != string.Empty)
        {
            currentState = executingStateMachine.states.Find(state => state.id == stateUid);
        }

        if (currentState == null)
        {
            currentState = executingStateMachine.states.Find(state => state.isDefaultState == true);
        }

        if (jump)
        {
            currentState.executeActionsOnEnter = false;
        }
    }

    public override void BeforeEnter()
    {
        // When enter actions are skipped, the stored value keeps its ".done" marker instead of
        // going back to the bare id.
        if (currentState.executeActionsOnEnter)
        {
            string key = quest.InstanceUID + ".state";
            Storage.SetString(key, currentState.id);
        }
    }

    public override void AfterEnter()
    {
        string key = quest.InstanceUID + ".state";
        Storage.SetString(key, currentState.id + ".done");
    }
}
