using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows this object only while offline and turns off the target button's interaction meanwhile.
/// </summary>
public class OfflineBankController : MonoBehaviour
{
    public void Start()
    {
    }

    public void Update()
    {
        if (this.target == null)
        {
            return;
        }
        Button component = this.target.GetComponent<Button>();
        // Nothing changes when the target has no Button.
        if (component != null)
        {
            component.interactable = (Storage.state != StorageState.OFFLINE);
            base.gameObject.SetActive(Storage.state == StorageState.OFFLINE);
        }
    }

    public GameObject target;
}
