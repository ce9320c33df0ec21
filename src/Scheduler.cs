/*
 * Starts a coroutine on the scheduler singleton that checks a condition at each frame end and ends
 * once it returns true. Callers can yield the returned Coroutine to wait.
 */
using System.Collections;
using UnityEngine;

[DoNotRequirePrefab]
public class Scheduler : Singleton<Scheduler>
{
    public static Coroutine WaitFor(WaitCondition condition)
    {
        return Singleton<Scheduler>.instance.StartCoroutine(DoWaitFor(condition));
    }

    private static IEnumerator DoWaitFor(WaitCondition condition)
    {
        while (!condition())
            yield return new WaitForEndOfFrame();
    }

    public delegate bool WaitCondition();
}
