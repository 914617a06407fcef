using System.Collections.Generic;
using UnityEngine;

public static class GameUIUtils
{
    /// <summary>
    /// The object and all its descendants, inactive ones included, by name. Where a name repeats,
    /// the first found, parents before children, is kept.
    /// </summary>
    public static Dictionary<string, GameObject> CollectAllGameObjects(GameObject root)
    {
        Dictionary<string, GameObject> all = new Dictionary<string, GameObject>();
        Collect(root.transform, all);
        return all;
    }

    private static void Collect(Transform t, Dictionary<string, GameObject> all)
    {
        if (!all.ContainsKey(t.name))
        {
            all.Add(t.name, t.gameObject);
        }
        for (int i = 0; i < t.childCount; i++)
        {
            Collect(t.GetChild(i), all);
        }
    }
}
