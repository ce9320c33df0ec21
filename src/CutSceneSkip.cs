/*
 * Skip control for cutscenes, placed under the interface's dialogs. Show and Hide toggle it and
 * take or release the interface lock. On and Off hide it temporarily only while it is shown. Skip,
 * also triggered by clicks on the interface's empty space, sets bSkip, which this class clears
 * only in Init.
 */
using UnityEngine;

public class CutSceneSkip : Singleton<CutSceneSkip> {
	public bool bShow;
	public bool bSkip;

	protected override void Init()
	{
		bShow = false;
		bSkip = false;
		transform.SetParent (GameInterface.instance.dialogs, false);
		// Clicking the interface's empty space counts as a skip request.
		GameInterface.instance.DummySpaceClicked.AddListener(()=>{Skip();});
		gameObject.SetActive (false);
	}

	public void Show()
	{
		bShow = true;
		gameObject.SetActive (true);
		GameInterface.instance.Lock("cutSceneSkip");
	}

	public void Hide()
	{
		bShow = false;
		gameObject.SetActive (false);
		GameInterface.instance.Release("cutSceneSkip");
	}

	public void On()
	{
		// On and Off have no effect unless Show has been called more recently than Hide.
		if (bShow)
			gameObject.SetActive (true);
	}

	public void Off()
	{
		if (bShow)
			gameObject.SetActive (false);
	}

	public void Skip()
	{
		bSkip = true;
	}
}
