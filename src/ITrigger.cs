/*
 * Declares something that can be fired without arguments.
 */
using UnityEngine;

public interface ITrigger
{
    void Fire();
}
