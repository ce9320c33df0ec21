/*
 * Shows the localized text for the key str on a TextMeshProUGUI or, if there is none, on a legacy
 * UI Text on the same object. The text is re-resolved through Model.GetText on Awake, OnEnable and
 * every inspector change, in edit mode as well.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

[AddComponentMenu("UI/Extension/LocaleText")]
[ExecuteInEditMode()]
public class LocaleUIText : MonoBehaviour {

	private TextMeshProUGUI _tmproText;
	private Text _uguiText;

	[SerializeField]
	[LocaleTextParameter]
	public string str = string.Empty;
	

	private TextMeshProUGUI tmproText {
		get {
			if (_tmproText != null) {
				return _tmproText;
			}

			_tmproText = GetComponent<TextMeshProUGUI> ();
			return _tmproText;
		}
	}

	private Text uguiText {
		get {
			if (_uguiText != null) {
				return _uguiText;
			}

			_uguiText = GetComponent<Text> ();
			return _uguiText;
		}
	}

	/// <summary>
	/// With neither component present, reading yields an empty string and writing does nothing.
	/// </summary>
	public string text {
		get {
			if (tmproText != null) {
				return tmproText.text;
			} else if (uguiText != null) {
				return uguiText.text;
			}

			return "";
		}
		set {
			if (tmproText != null) {
				tmproText.text = value;
			} else if (uguiText != null) {
				uguiText.text = value;
			}
		}
	}

	/// <summary>
	/// Setting stores the key and shows its translation; getting returns the shown text, not the
	/// key.
	/// </summary>
	public string Value {
		get {
			return text;
		}
		set {
			str = value;
            text = Model.GetText(str);
		}
	}

	public void Awake()
	{
		text = Model.GetText(str);
	}

	public void OnValidate()
	{
		text = Model.GetText(str);
	}

	public void OnEnable() {
		text = Model.GetText(str);
	}
}
