/*
 * Serializable UnityEvent with an int argument, so the Inspector can show it.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable] 
public class SelectElementEvent : UnityEvent<int>
{
}
