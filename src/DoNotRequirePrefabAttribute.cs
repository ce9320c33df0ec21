/*
 * Empty marker attribute with no members. AudioManager is marked with it.
 */
using UnityEngine;
using System;

public class DoNotRequirePrefabAttribute : Attribute {
    
}
