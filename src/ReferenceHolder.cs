/*
 * Abstract base for components carrying a UID; PersistentProperty names the serialized field that
 * stores it, such as Reference's "instanceUID".
 */
using UnityEngine;

public abstract class ReferenceHolder : MonoBehaviour
{
    public bool isPrefabReference = false;

    #region - Abstract methods -

    public abstract string InstanceUID
    {
        get;
        set;
    }

    public abstract string PersistentProperty
    {
        get;
    }
    #endregion

    private string _uid = string.Empty;
}
