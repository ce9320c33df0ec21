/*
 * Each frame, target stays active unless Storage is offline. If replaceObject is set, it shows in
 * target's place while offline. target must be assigned.
 */
using UnityEngine;

public class OfflineController : MonoBehaviour
{
    public void Start()
    {
    }

    public void Update()
    {
        this.target.SetActive(Storage.state != StorageState.OFFLINE);
        if (this.replaceObject != null)
        {
            this.replaceObject.SetActive(Storage.state == StorageState.OFFLINE);
        }
    }

    public GameObject target;

    public GameObject replaceObject;
}
