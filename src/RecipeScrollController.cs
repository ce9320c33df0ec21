/*
 * Writes a fixed debug log line each time OnValueChanged is called.
 */
using UnityEngine;

public class RecipeScrollController : MonoBehaviour
{
    public void OnValueChanged()
    {
        Debug.Log("Value changed");
    }
}
