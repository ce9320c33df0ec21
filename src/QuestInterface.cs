/*
 * Quest window that shows a quest's story and task, or its completion story and rewards. SetQuest
 * subscribes to QuestChanged on the shown quest, so task text follows the quest's changes, and
 * unsubscribes from the previous quest. CompleteQuest reuses SetQuest, switches to the reward
 * view, rebuilds the reward rows and opens the window. Opening also clears the highlight on the
 * quest button.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class QuestInterface : GameWindow<QuestInterface>
{
    public Quest CurrentQuest
    {
        get
        {
            return this.currentQuest;
        }
        set
        {
            this.SetQuest(value);
        }
    }

    public override void Open()
    {
        base.Open();
        Singleton<GameInterface>.instance.HighlightQuestButton(false);
    }

    public void SetQuest(Quest quest)
    {
        // Setting the shown quest again changes nothing, so its texts and its subscription stay as
        // they are.
        if (quest == this.currentQuest)
        {
            return;
        }
        if (this.currentQuest != null)
        {
            // Unsubscribing the old quest keeps it from updating this window after another quest
            // is shown.
            this.currentQuest.QuestChanged -= this.OnQuestChanged;
        }
        this.currentQuest = quest;
        this.currentQuest.QuestChanged += this.OnQuestChanged;
        this.icon.sprite = quest.sprite;
        this.caption.text = quest.OriginalName;
        this.story.text = Model.GetText(quest.story);
        this.task.text = Model.GetText(this.currentQuest.task);
        this.rewardContainer.gameObject.SetActive(false);
        this.taskContainer.gameObject.SetActive(true);
    }

    public void CompleteQuest(Quest quest)
    {
        this.SetQuest(quest);
        this.rewardContainer.gameObject.SetActive(true);
        this.taskContainer.gameObject.SetActive(false);
        // These texts replace the ones SetQuest just wrote, including when the quest was already
        // shown.
        this.caption.text = Model.GetText(quest.completeTitle);
        this.story.text = Model.GetText(quest.completeStory);
        foreach (Transform child in this.items)
        {
            // Destroy takes effect at the end of the frame, so removing the old rows while
            // iterating the container is fine.
            UnityEngine.Object.Destroy(child.gameObject);
        }
        foreach (CountedItem item in quest.reward.items)
        {
            GameObject rewardObject = UnityEngine.Object.Instantiate<GameObject>(this.rewardItemPrefab);
            rewardObject.GetComponent<CountedItemInterface>().item = item;
            rewardObject.GetComponent<CountedItemInterface>().showBackground = false;
            rewardObject.transform.SetParent(this.items, false);
        }
        // Decor rewards are ids that Model.Get<DecorArtikulInfo> resolves, and they use the same
        // row prefab as item rewards.
        foreach (UInt32 artikul in quest.reward.decors)
        {
            GameObject decorObject = UnityEngine.Object.Instantiate<GameObject>(this.rewardItemPrefab);
            decorObject.GetComponent<CountedItemInterface>().item = Model.Get<DecorArtikulInfo>(artikul);
            decorObject.GetComponent<CountedItemInterface>().showBackground = false;
            decorObject.transform.SetParent(this.items, false);
        }
        this.Open();
    }

    public void OnQuestChanged(object sender, QuestChangedEventArgs args)
    {
        // The task text is skipped once the label has been destroyed.
        if (this.task != null)
        {
            this.task.text = Model.GetText(args.quest.task);
        }
    }

    [NonSerialized]
    private Quest currentQuest;

    public Image icon;

    public TextMeshProUGUI caption;

    public TextMeshProUGUI story;

    public TextMeshProUGUI task;

    public RectTransform rewardContainer;

    public RectTransform taskContainer;

    public RectTransform items;

    public GameObject rewardItemPrefab;
}
