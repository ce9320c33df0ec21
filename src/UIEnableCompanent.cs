/*
 * Turns a GameObject's other behaviours and its children off or on according to a boolean in
 * Storage named "sys" plus settingName, falling back to defaultActive. Start waits for
 * Storage.Ready and applies the value, and Update re-reads it every frame. Switching off records
 * each behaviour's enabled flag and each child's state before disabling them, and switching on
 * restores those records.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIEnableCompanent : MonoBehaviour
{
  public const string prefix = "sys";
  
  public bool defaultActive;
  public string settingName;
  
  /// <summary>
  /// Starts true, so a true setting leaves everything untouched on the first apply.
  /// </summary>
  private bool isActive = true;
  private Dictionary<Behaviour, bool> statesComponents = new Dictionary<Behaviour, bool>();
  private Dictionary<GameObject, bool> statesChilds = new Dictionary<GameObject, bool>();

  public IEnumerator Start()
  {
    while (!Storage.Ready)
    {
      yield return new WaitForEndOfFrame();
    }
    SetActive(Storage.GetBool(prefix + settingName, defaultActive));
  }

  public void Update()
  {
    if (Storage.Ready)
      SetActive(Storage.GetBool(prefix + settingName, defaultActive));
  }

  void SetActive(bool active)
  {
    // Repeated values return here, so the per-frame call in Update does no work unless the setting
    // changed.
    if (isActive == active)
    {
      return;
    }
    isActive = active;
    if (active)
    {
      foreach (Behaviour component in GetComponents<Behaviour>())
      {
        // Behaviours added while switched off have no record and are left as they are.
        if (component != this && statesComponents.ContainsKey(component))
        {
          component.enabled = statesComponents[component];
        }
      }

      for (int i = 0; i < transform.childCount; i++)
      {
        GameObject child = transform.GetChild(i).gameObject;
        if (statesChilds.ContainsKey(child))
        {
          child.SetActive(statesChilds[child]);
        }
      }
    }
    else
    {
      statesComponents.Clear();
      foreach (Behaviour component in GetComponents<Behaviour>())
      {
        if (component != this)
        {
          statesComponents[component] = component.enabled;
          component.enabled = false;
        }
      }

      statesChilds.Clear();
      for (int i = 0; i < transform.childCount; i++)
      {
        GameObject child = transform.GetChild(i).gameObject;
        // Each switch-off replaces the previous records with the current states.
        statesChilds[child] = child.activeInHierarchy;
        child.SetActive(false);
      }
    }
  }
}
