/*
 * Shows the progress of the social and the local account side by side so the player can pick which
 * one to keep. Show fills both panels and remembers the social id. Choose sends a rebind request
 * with that id. OnRebind closes the window, then reports an error, confirms that the local account
 * was kept, or reloads the game.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ChooseAccountInterface : GameWindow<ChooseAccountInterface>
{
	public TextMeshProUGUI localLevel;
	public TextMeshProUGUI localExp;
	public TextMeshProUGUI localMoney;
	public TextMeshProUGUI socialLevel;
	public TextMeshProUGUI socialExp;
	public TextMeshProUGUI socialMoney;

	string socialID;

	public void	Show(SocialInfo socialInfo)
	{
		// Past the last level threshold the last threshold is shown.
		var moreLevels = Model.levels.Where(s => s.exp > socialInfo.exp).DefaultIfEmpty(Model.levels.Last());

		socialLevel.text = "" + Model.GetLevelByExp(socialInfo.exp);
		socialMoney.text = "" + socialInfo.money;
		// Experience is shown as current over the next threshold; for example, 150 exp with
		// thresholds 100 and 200 shows "150/200".
		socialExp.text = "" + socialInfo.exp + "/" + moreLevels.First().exp;

		var localExpValue = Inventory.instance.GetItem(Model.EXP_UID).count;
		// The local panel repeats the same threshold lookup, using the experience count held in
		// the inventory.
		var localMoreLevels = Model.levels.Where(s => s.exp > localExpValue).DefaultIfEmpty(Model.levels.Last());

		localLevel.text = "" + Model.GetLevelByExp(localExpValue);
		localMoney.text = "" + Inventory.instance.GetItem(Model.MONEY_UID).count;
		localExp.text = "" + localExpValue + "/" + localMoreLevels.First().exp;

		// Kept so that Choose, which is called after Show, can send the id.
		socialID = socialInfo.id;

		Open();
	}

	public void Choose(bool local)
	{
		// The finished request is passed to OnRebind.
		Storage.DoRequest(new SRRebind(socialID, local), OnRebind);
	}

	void OnRebind(StorageRequest request)
	{
		Close ();

		if (!request.success) 
		{
			MessageWindow.instance.Show (Model.GetText("gui.rebind_error"));
			return;
		}

		// Casts back to SRRebind to read which side was chosen; only a remote choice reloads the
		// game.
		if ((request as SRRebind).local)
			MessageWindow.instance.Show (Model.GetText("gui.social_sync_done"));
		else
			Game.Reload (true);
	}
}
