/*
 * Window that opens the support request list or the request form through the Zendesk wrapper, then
 * closes itself.
 */
using UnityEngine;
using UnityEngine.UI;


public class FeedbackLandingWindow : GameWindow<FeedbackLandingWindow>
{
	public Button requestCreationButton;

	public void ShowRequestList()
	{
		ZendeskSoldavexWrapper.ShowRequestList();
		Close();
	}

	public void ShowRequestCreation()
	{
		ZendeskSoldavexWrapper.ShowRequestCreation();
		Close();
	}

	/// <summary>
	/// On open, the creation button is made interactable only when the wrapper reports existing
	/// requests.
	/// </summary>
	public override void Open()
	{
		base.Open();
		if (requestCreationButton == null)
		{
			return;
		}
		ZendeskSoldavexWrapper.IfHasAnyRequests(hasAnyRquests => {
			requestCreationButton.interactable = hasAnyRquests;
		});
	}
}
