/*
 * Checks once, at Start. When offline, it hides target and keeps this object. Otherwise it hides
 * itself and leaves target alone.
 */
using UnityEngine;

public class OfflineReplacer : MonoBehaviour
{
    public void Start()
    {
        if (Storage.state == StorageState.OFFLINE)
        {
            this.target.SetActive(false);
        }
        else
        {
            base.gameObject.SetActive(false);
        }
    }

    public GameObject target;
}
