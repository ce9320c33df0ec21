/*
 * Base for components that rely on a Reference on the same GameObject and expose its UID;
 * subclasses override associatedReferenceType to declare their label.
 */
using UnityEngine;

[RequireComponent(typeof(Reference))]
public abstract class ManagedObject : MonoBehaviour
{
    public string InstanceUID
    {
        get
        {
            return GetComponent<Reference>().InstanceUID;
        }
    }

    public virtual ReferenceLabel associatedReferenceType
    {
        get { return ReferenceLabel.Reference; }
    }
}
