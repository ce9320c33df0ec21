/*
 * Asset holding location UIDs in the order given by the array.
 */
using UnityEngine;

public class LocationLoadingOrder : ScriptableObject
{
    public string[] orderedLocationUIDs;
}
