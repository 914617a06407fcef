// Stand-in for TrashMan, the object pool: a bin per prefab; spawn takes an idle copy of the
// bin's prefab (or makes one) and places it; despawn deactivates it, moves it out of its parent
// into the pool and raises the bin's onDespawnedEvent at once. The scene holds one TrashMan.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>The pool of one prefab.</summary>
[Serializable]
public class TrashManRecycleBin
{
    public GameObject prefab;

    public event Action<GameObject> onDespawnedEvent;

    [NonSerialized] internal readonly List<GameObject> m_Spawned = new List<GameObject>();

    internal void Despawned(GameObject go)
    {
        if (onDespawnedEvent != null)
        {
            onDespawnedEvent(go);
        }
    }
}

public class TrashMan : MonoBehaviour
{
    public static TrashMan instance;

    public List<TrashManRecycleBin> recycleBinCollection = new List<TrashManRecycleBin>();

    private void Awake()
    {
        instance = this;
    }

    /// <summary>A copy of the prefab of that name at that position, active, in the pool's own space until the caller moves it.</summary>
    public static GameObject spawn(string gameObjectName, Vector3 position = default(Vector3), Quaternion rotation = default(Quaternion))
    {
        TrashManRecycleBin bin = instance.recycleBinCollection.Find(b => b.prefab.name == gameObjectName);
        if (bin == null)
        {
            Debug.LogError("TrashMan has no bin for " + gameObjectName);
            return null;
        }
        bin.m_Spawned.RemoveAll(go => go == null);
        GameObject spawned = bin.m_Spawned.Find(go => !go.activeSelf);
        if (spawned == null)
        {
            spawned = Instantiate(bin.prefab, instance.transform, false);
            spawned.SetActive(false);
            spawned.name = bin.prefab.name;
            bin.m_Spawned.Add(spawned);
        }
        spawned.transform.localPosition = position;
        spawned.transform.localRotation = rotation;
        spawned.SetActive(true);
        return spawned;
    }

    /// <summary>Puts a spawned object back: inactive, in the pool, and the bin's event raised. A second despawn does nothing.</summary>
    public static void despawn(GameObject go)
    {
        if (go == null || !go.activeSelf)
        {
            return;
        }
        TrashManRecycleBin bin = instance.recycleBinCollection.Find(b => b.m_Spawned.Contains(go));
        go.SetActive(false);
        go.transform.SetParent(instance.transform, false);
        if (bin != null)
        {
            bin.Despawned(go);
        }
    }

    public static void despawnAfterDelay(GameObject go, float delayInSeconds)
    {
        instance.StartCoroutine(DespawnLater(go, delayInSeconds));
    }

    private static IEnumerator DespawnLater(GameObject go, float delay)
    {
        yield return new WaitForSeconds(delay);
        despawn(go);
    }
}
