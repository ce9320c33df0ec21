/*
 * Unity asset holding server constants as parallel name and string-value arrays.
 */
using UnityEngine;

[System.Serializable]
public class ServerConsts : ScriptableObject {
  [SerializeField]
  public string[] names;
  [SerializeField]
  public string[] stringValues;
}
