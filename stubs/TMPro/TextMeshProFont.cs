// Stand-in for TextMesh Pro's font asset (only its type is used).
using UnityEngine;

namespace TMPro
{
	public partial class TextMeshProFont : ScriptableObject
	{
	}
}
