/*
 * Asset of four arrays paired by index; Model.Init reads entry i from each array to build its id
 * maps.
 */
using UnityEngine;

[System.Serializable]
public class MapGuid : ScriptableObject
{
    [SerializeField]
    public string[] GUIDs;
    
    [SerializeField]
    public string[] container;
    
    [SerializeField]
    public int[] ServerIds;

    [SerializeField]
    public int[] Param1;

    public MapGuid ()
    {
    }
}
