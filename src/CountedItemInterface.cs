/*
 * Shows one item's icon, count and caption, and toggles this object's own background image with
 * showBackground. Start fills the view once; UpdateText can be called again to refresh the count
 * and caption.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CountedItemInterface : MonoBehaviour
{
	public IItemInterface		item;
	public Image				icon;
	public TextMeshProUGUI		count;
	public TextMeshProUGUI		caption;

	public bool					showBackground = true;

	public void					Start()
	{
		if (GetComponent<Image>() != null)
			GetComponent<Image>().enabled = showBackground;
		// Without an item, only the background setting is applied.
		if (item == null)
			return;
		if (icon != null)
			icon.sprite = item.iSprite;
		UpdateText();
	}

	public void					UpdateText()
	{
		if (count != null)
		{
			// A count is shown only for stackable items.
			if (item.iStackable)
			{
				count.enabled = true;
				count.text = item.iCount.ToString();
			}
			else
				count.enabled = false;
		}
		if (caption != null)
			caption.text = item.iCaption;
	}
}
