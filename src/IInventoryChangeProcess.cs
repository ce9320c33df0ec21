/*
 * Lets callers wait on an inventory change animation by yielding its enumerator.
 */
using System.Collections;

public interface IInventoryChangeProcess
{
    IEnumerator WaitForAnimationComplete();
}
