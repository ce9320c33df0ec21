/*
 * Keeps the active quests as a comma-joined uid list in storage under ACTIVE_QUESTS and mirrors it
 * with one QuestBehaviour per quest on this object. Start waits for storage, then adds a behaviour
 * for each saved uid. Assigning a quest appends its uid and adds a behaviour. Completing one
 * removes both, grants the bonus reward and shows the completion window.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;


[DoNotRequirePrefab]
public class QuestManager : Singleton<QuestManager>
{
	public IEnumerator Start()
	{
		while (!Storage.Ready)
			yield return new WaitForEndOfFrame();

		foreach (string uid in LoadActiveQuests())
			AddQuestBehaviour(Reference.GetAsset<Quest>(uid));
	}

	public void Reset()
	{
		QuestBehaviour[] behaviours = gameObject.GetComponents<QuestBehaviour>();
		foreach (var behaviour in behaviours)
			Destroy(behaviour);
	}


	public void AssignQuest(Quest quest)
	{
		List<string> ActiveQuests = LoadActiveQuests();
		ActiveQuests.Add(quest.InstanceUID);
		AddQuestBehaviour(quest);

		SaveActiveQuests(ActiveQuests);
	}

	public void CompleteQuest(Quest quest)
	{
		// A behaviour for this quest must exist; otherwise First throws before anything is saved.
		Destroy(GetComponents<QuestBehaviour>().First((qb) => qb.quest == quest));

		List<string> ActiveQuests = LoadActiveQuests();
		ActiveQuests.Remove(quest.InstanceUID);
		SaveActiveQuests(ActiveQuests);

		quest.reward = Storage.GiveQuestBonus(quest.InstanceUID, quest.bonusUID);

		UnityEngine.Events.UnityAction gainReward = null;
		// Reward items reach the inventory only when the quest window closes. The listener removes
		// itself, so it runs once.
		gainReward = () => { 
		
			foreach (var item in quest.reward.items) {
				Singleton<Inventory>.instance
					.AddItem<QuestTraffic>(item, false)
					.WithSpecificSource(quest.OriginalName);
			}

			Singleton<QuestInterface>.instance.WindowClosed.RemoveListener(gainReward);
		};

		Singleton<QuestInterface>.instance.WindowClosed.AddListener(gainReward);
		Singleton<QuestInterface>.instance.CompleteQuest(quest);

		Singleton<AudioManager>.instance.PlayUI(GamePreferences.instance.questCompleteSound, 1.0f);
	}

	private List<string> LoadActiveQuests()
	{
		string activeQuestsString = Storage.GetString("ACTIVE_QUESTS");
		List<string> uids = new List<string>();

		if (!string.IsNullOrEmpty(activeQuestsString))
		{
			// Example: "a,b" gives ["a","b"]; an empty or missing value gives an empty list.
			uids.AddRange(activeQuestsString.Split(','));
		}

		return uids;
	}

	private void SaveActiveQuests(List<string> uids)
	{
		Storage.SetString("ACTIVE_QUESTS", string.Join(",", uids.ToArray()));
	}

	private void AddQuestBehaviour(Quest quest)
	{
		quest.LoadTask();

		Singleton<QuestInterface>.instance.SetQuest(quest);

		QuestBehaviour qb = gameObject.AddComponent<QuestBehaviour>();
		qb.quest = quest;
		qb.stateMachine = quest.stateMachine;
	}
}
