/*
 * One console row: shows its message with control characters unparsed, and a click copies the
 * message into the console's detailed view.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class LoggingMessage : MonoBehaviour, IPointerClickHandler
{
	[System.NonSerialized]
	public string message;
	public TMPro.TextMeshProUGUI text;

	public void Start()
	{
		text.parseCtrlCharacters = false;
		text.text = message;
	}

	public void OnPointerClick(PointerEventData data)
	{
		Logging.instance.detailedMessage.text = message + "\n\n";
	}
}
