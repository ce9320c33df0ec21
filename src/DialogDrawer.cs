using UnityEngine;

//	Just a component
[AddComponentMenu("")]
public class DialogDrawer : MonoBehaviour
{
}
