/*
 * Typed setting tied to a location. parameterType says which of the three value fields applies,
 * and the setting shows in popups only for the current location.
 */
using System;

public class GlobalParameter : RefLocationInfo
{
    public enum GlobalParameterType
    {
        Bool,
        String,
        Integer,
    }

    public string stringValue;
    public bool boolValue;
    public int intValue;

    public GlobalParameterType parameterType;
    public override bool showInPopup
    {
        get
        {
            return locationUID == ScenePreferences.CurrentLocationUID;
        }
    }
}
