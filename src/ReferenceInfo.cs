/*
 * Asset describing a referenceable item by UID, with a localized display name and a link back to
 * the scene object registered under the same UID. Equality and hashing use only the UID, so two
 * distinct assets with the same UID compare equal and act as the same dictionary key.
 */
using UnityEngine;

[System.Serializable]
public class ReferenceInfo : ScriptableObject, IReference
{
    public int crc = 0;

    [SerializeField]
    [ReadOnlyReference]
    protected string instanceUID = string.Empty;

    [SerializeField]
    protected string statisticName = string.Empty;
    [SerializeField]
    protected string originalName = string.Empty;

    public string InstanceUID
    {
        get { return instanceUID; }
        set { instanceUID = value; }
    }

    public string StatisticName
    {
        get { return statisticName; }
        set { statisticName = value; }
    }

    public virtual string Caption { get {
            return OriginalName;
        }
    }

    public virtual bool showInPopup
    {
        get
        {
            return true;
        }

    }

    /// <summary>
    /// The stored value is a text key, translated through Model.GetText on every read.
    /// </summary>
    public string OriginalName
    {
        get { return Model.GetText(originalName); }
        set { originalName = value; }
    }

    public ReferenceInfo Info
    {
        get { return this; }
    }

    /// <summary>
    /// Null unless a Reference with this UID has been registered and its GameObject has not been
    /// collected.
    /// </summary>
    public GameObject targetObject
    {
        get
        {
            return Reference.GetObject(InstanceUID);
        }
    }

    #region - Property virtual methods -
    public override bool Equals(object other)
    {
        return Equals(other as ReferenceInfo);
    }
    
    public bool Equals(ReferenceInfo other)
    {
        return other != null && other.instanceUID == instanceUID;
    }

    /// <summary>
    /// Null and empty UIDs both hash to 0.
    /// </summary>
    public override int GetHashCode()
    {
        if (string.IsNullOrEmpty(instanceUID))
            return 0;

        return instanceUID.GetHashCode();
    }

    /// <summary>
    /// This replaces Unity's Object equality for ReferenceInfo operands, so comparing with null
    /// checks only the reference, not whether the asset was destroyed.
    /// </summary>
    public static bool operator ==(ReferenceInfo a, ReferenceInfo b)
    {
        // If both are null, or both are same instance, return true.
        if (System.Object.ReferenceEquals(a, b))
        {
            return true;
        }

        // If one is null, but not both, return false.
        if (((object)a == null) || ((object)b == null))
        {
            return false;
        }

        // Return true if the fields match:
        return a.instanceUID == b.instanceUID;
    }

    public static bool operator !=(ReferenceInfo a, ReferenceInfo b)
    {
        return !(a == b);
    }
    #endregion

    ///<inheritdoc />
    string IReference.name
    {
        get { return name; }
    }
}
