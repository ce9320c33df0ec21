/*
 * Base for reference records tied to a location; location resolves locationUID through Reference
 * on each access.
 */
using System;

[Serializable]
public class RefLocationInfo : ReferenceInfo
{
    [ReadOnlyReference]
    public string locationUID = string.Empty;
    public LocationInfo location
    {
        get { return Reference.GetAsset<LocationInfo>(locationUID); }
    }
}
