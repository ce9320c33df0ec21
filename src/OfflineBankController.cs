using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows this object's graphic only while offline and turns off the target button's interaction
/// meanwhile; the object itself stays active, so it goes on following the connection.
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
        Button button = this.target.GetComponent<Button>();
        // Nothing changes when the target has no Button.
        if (button != null)
        {
            button.interactable = (Storage.state != StorageState.OFFLINE);
            base.GetComponent<Graphic>().enabled = (Storage.state == StorageState.OFFLINE);
        }
    }

    public GameObject target;
}
