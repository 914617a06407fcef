/*
 * Random picks: a key chosen with chance proportional to its weight, or a yes/no draw against a
 * probability; an empty or null dictionary returns the default.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CNBUtil
{
    public class CNBHitTarggetByWeightUtil
    {
        public static string Grab(Dictionary<string, float> weightDic, string defaultValue)
        {
            if (weightDic == null || weightDic.Count <= 0)
            {
                return defaultValue;
            }
            float totalWeight = 0;
            foreach (var pair in weightDic)
            {
                totalWeight += pair.Value;
            }
            float curGrab = UnityEngine.Random.Range(0, totalWeight);
            float runningWeight = 0;
            // Walks the running total, e.g. weights a=1 and b=3 with a roll of 2.5 pass a (total
            // 1) and stop at b (total 4).
            foreach (var pair in weightDic)
            {
                runningWeight += pair.Value;
                if (curGrab <= runningWeight)
                {
                    return pair.Key;
                }
            }
            return defaultValue;
        }

        public static bool Grab(float probability) {
            float curGrab = UnityEngine.Random.Range(0, 1f);

            // A probability of 0 or below never hits.
            return curGrab < probability;
        }

    }

}
