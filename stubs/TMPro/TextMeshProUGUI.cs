// Stand-in for TextMesh Pro's UI text: holds its text and settings, draws nothing.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public partial class TextMeshProUGUI : MaskableGraphic
	{
		[SerializeField]
		protected string m_text;
		[SerializeField]
		protected float m_fontSize = 36;
		[SerializeField]
		protected bool m_parseCtrlCharacters = true;

		public float fontSize { get { return m_fontSize; } set { m_fontSize = value; } }
		public bool parseCtrlCharacters { get { return m_parseCtrlCharacters; } set { m_parseCtrlCharacters = value; } }
		public string text { get { return m_text; } set { m_text = value; } }
	}
}
