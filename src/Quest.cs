/*
 * Quest record holding a state machine, localized texts, a sprite and a bonus UID. Setting the
 * current task raises QuestChanged. The task is saved to and loaded from Storage under instanceUID
 * plus ".task".
 */
using System;
using UnityEngine;
using StateMachine;

[Serializable]
public class Quest : ReferenceInfo
{
    public StateMachine.StateMachine stateMachine;

    [LocaleTextParameter]
    public	string title;
    [LocaleTextParameter]
    public	string story;
    [LocaleTextParameter]
    public	string completeTitle;
    [LocaleTextParameter]
    public	string completeStory;

    public	Sprite	sprite;
    [BonusFilter]
    public	string	bonusUID;
    [NonSerialized]
    public	Bonus	reward;

    string currentTask;

    public event EventHandler<QuestChangedEventArgs> QuestChanged;

    public string task
    {
        get { return currentTask; }
        set
        {
            Debug.Log("Setting task = " + value);
            currentTask = value;

            // Copying the handler to a local keeps the null check and the call on the same
            // delegate.
            var handler = QuestChanged;
            if (handler != null)
            {
                handler(this, new QuestChangedEventArgs(this));
            }
        }
    }

    public void SaveTask()
    {
        Storage.SetString(instanceUID + ".task", currentTask);
    }

    public void LoadTask()
    {
        // Falls back to "No task." when nothing is saved; the field is assigned directly, so no
        // QuestChanged is raised.
        currentTask = Storage.GetString(instanceUID + ".task", "No task.");
    }
}

/// <summary>
/// Carries the quest whose task changed.
/// </summary>
public class QuestChangedEventArgs : EventArgs
{
    public Quest quest;

    public QuestChangedEventArgs(Quest quest)
    {
        this.quest = quest;
    }
}
