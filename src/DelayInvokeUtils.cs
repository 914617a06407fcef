using System;
using System.Collections;
using UnityEngine;

public static class DelayInvokeUtils
{
    /// <summary>Calls action after delay seconds of game time; it must be run with StartCoroutine.</summary>
    public static IEnumerator DelayToInvokeDo(Action action, float delay)
    {
        yield return new WaitForSeconds(delay);
        action();
    }
}
