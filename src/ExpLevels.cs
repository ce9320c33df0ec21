/*
 * Pairs an experience amount with a level and bonus references; the asset stores such values as
 * separate serialized arrays.
 */
using UnityEngine;

public class ExpLevel
{
	public int exp;
	public int level;
	public string bonusUID;
	public uint bonusArtikulID;

    public ExpLevel()
    {
    }
}

[System.Serializable]
public class ExpLevels : ScriptableObject
{
	[SerializeField]
	public int[] exp;
	[SerializeField]
	public int[] level;
	[SerializeField]
	public string[] bonusGUIDs;
	[SerializeField]
	public int[] serverBonusArtikulIDs;
}
