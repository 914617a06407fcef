/*
 * Coroutine that waits the given seconds in real time, unaffected by Time.timeScale, then invokes
 * the callback when it is not null.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CNBUtil
{
    public class CNBCoroutineUtil
    {
        public static IEnumerator DelayAction(float time, Action callback)
        {
            yield return new WaitForSecondsRealtime(time);

            if (callback != null)
            {
                callback();
            }
        }
    }
}
