/*
 * Shows a queue of comic frames one at a time over the game interface. Add enqueues a frame and
 * opens the viewer if it is not already showing. Tap moves to the next frame once that frame's
 * minimum display time has passed. An empty queue triggers a delayed Hide, which releases the
 * interface lock and frees assets. AddText appends a caption to the frame most recently passed to
 * Add, so Add must come first, and the caption is drawn at once if that frame is on screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine.UI;
using TMPro;

public class ComixInterface : Singleton<ComixInterface>
{
	public Image			bg;
	public Image			pict;

	public GameObject		texts;
	public GameObject		text1;
	
	public GameObject		skip;

	/// <summary>
	/// Real time after which a tap advances and the skip control appears.
	/// </summary>
	float					timeForTap;

	Queue<ComixInfo>		comix = new Queue<ComixInfo>();
	ComixInfo				curinfo;
	/// <summary>
	/// Most recent frame given to Add; AddText writes its captions here.
	/// </summary>
	ComixInfo				lastinfo;

	/// <summary>
	/// True while frames are being shown; Add opens the viewer only while this is false.
	/// </summary>
	bool					_isActive;

	public int				framesQueued
	{
		get { return comix.Count; }
	}

	public bool				isActive
	{
		get { return _isActive; }
		private set
		{
			_isActive = value;
		}
	}

	protected override void		Init()
	{
		// text1 serves as a hidden template; AddNewText activates its clones.
		text1.gameObject.SetActive(false);

		transform.SetParent(GameInterface.instance.comix, false);
		gameObject.SetActive(false);
	}

	public void		ShowComix()
	{
		gameObject.SetActive(true);
		GameInterface.instance.Lock("comix");
		DrawNext();
	}

	void			DrawNext()
	{
		// Running out of frames closes the viewer instead of drawing.
		if (comix.Count == 0)
		{
			Hide();
			return;
		}
		AudioManager.instance.PlayUI(GamePreferences.instance.nextComix);
		isActive = true;

		skip.SetActive(false);

		// The previous frame is disposed before it is replaced.
		if (curinfo != null)
			curinfo.Dispose();

		curinfo = comix.Dequeue();

		pict.sprite = curinfo.sprite;

		// Frame time is in milliseconds; for example, 2500 allows a tap 2.5 seconds from now.
		timeForTap = TrueTime.realtimeSinceStartup + curinfo.time / 1000.0f;
		// In the editor or with the developer GUI enabled, frames can be skipped immediately.
		if (Application.isEditor || Config.DevGuiEnabled)
			timeForTap = 0;

		// Shrinks the text area along one axis to the sprite's proportions; for example, a sprite
		// 800x400 in a 400x400 rect gives ratios 2 and 1, so textArea.y = 0.5 and the anchors span
		// y from 0.25 to 0.75.
		var spriteAspectW = pict.sprite.rect.width / pict.rectTransform.rect.width;
		var spriteAspectH = pict.sprite.rect.height / pict.rectTransform.rect.height;
		var textArea = Vector3.one;
		if (spriteAspectW > spriteAspectH)
			textArea.y = spriteAspectH / spriteAspectW;
		else
			textArea.x = spriteAspectW / spriteAspectH;

		(texts.transform as RectTransform).anchorMin = new Vector2((1 - textArea.x) / 2.0f, (1 - textArea.y) / 2.0f);
		(texts.transform as RectTransform).anchorMax = new Vector2((1 + textArea.x) / 2.0f, (1 + textArea.y) / 2.0f);
		
		// Removes the captions of the previous frame.
		foreach (Transform tr in texts.transform)
			Destroy(tr.gameObject);

		for (int i = 0; i < curinfo.text.Count; i++)
			AddNewText(i);
	}

	void	Update()
	{
		if (!skip.activeInHierarchy && TrueTime.realtimeSinceStartup > timeForTap)
			skip.SetActive(true);
	}

	void	AddNewText(int i)
	{
		GameObject	txtNode = Instantiate(text1);
		txtNode.SetActive(true);
		txtNode.transform.SetParent(texts.transform, false);
		var txt = txtNode.GetComponent<TextMeshProUGUI>();
		txt.text = Model.GetText(curinfo.text[i]);
		txt.fontSize = curinfo.fontSize[i];

		// The position sprite, matched to index i, marks where this caption sits on the frame.
		SetAnchors(txt, curinfo.sprite, curinfo.textPos.ElementAt(i));
	}

	/// <summary>
	/// Anchors are the position sprite's rect expressed as fractions of the frame sprite's rect;
	/// for example, a frame with x 0 and width 1000 and a position from 250 to 750 gives anchors
	/// 0.25 to 0.75.
	/// </summary>
	void SetAnchors(TextMeshProUGUI txt, Sprite target, Sprite pos)
	{
		(txt.gameObject.transform as RectTransform).anchorMin = new Vector2((pos.rect.xMin - target.rect.x) / target.rect.width, 
		                                                                    (pos.rect.yMin - target.rect.y) / target.rect.height);
		(txt.gameObject.transform as RectTransform).anchorMax = new Vector2((pos.rect.xMax - target.rect.x) / target.rect.width, 
		                                                                    (pos.rect.yMax - target.rect.y) / target.rect.height);
	}

	public void		Hide()
	{
		StartCoroutine(DoHide());
	}

	IEnumerator		DoHide()
	{
		// A second Hide while one is already pending does nothing.
		if (!isActive)
			yield break;
		isActive = false;
		yield return new WaitForSeconds(0.1f);
		// If Add queued a frame during the short wait, the viewer stays open and keeps showing.
		if (comix.Count > 0 || isActive)
		{
			isActive = true;
			yield break;
		}
		AudioManager.instance.PlayUI(GamePreferences.instance.hideComix);
		if (curinfo != null)
			curinfo.Dispose();
		gameObject.SetActive(false);
		GameInterface.instance.Release("comix");
		comix.Clear();
		curinfo = null;
		lastinfo = null;
		
		// Once every frame reference is dropped, unused assets are unloaded and a collection is
		// forced.
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}

	public void		Tap()
	{
		if (TrueTime.realtimeSinceStartup > timeForTap)
			DrawNext();
	}

	public void		Add(ComixInfo info)
	{
		lastinfo = info;
		comix.Enqueue(info);
		// While already showing, the new frame simply waits in the queue.
		if (!isActive)
			ShowComix();
	}

	public void		AddText(string txt, int fontSize, string textPosUid)
	{
		lastinfo.text.Add(txt);
		lastinfo.AddPositionByUid(textPosUid);
		lastinfo.fontSize.Add(fontSize);

		// Captions for a frame still in the queue are drawn later, when DrawNext reaches it.
		if (curinfo == lastinfo)
			AddNewText(lastinfo.text.Count - 1);
	}
}
