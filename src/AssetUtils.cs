using UnityEngine;

/// <summary>Loads the game's prefabs and sprites from Resources, and places views made from prefabs.</summary>
public static class AssetUtils
{
    /// <summary>The prefab of a view: Prefabs/View/&lt;path&gt;.</summary>
    public static GameObject GetView(string path)
    {
        return Resources.Load<GameObject>("Prefabs/View/" + path);
    }

    public static GameObject GetPrefabView(string path)
    {
        return GetView(path);
    }

    /// <summary>The prefab of a game object: Prefabs/Game/&lt;path&gt;.</summary>
    public static GameObject GetGame(string path)
    {
        return Resources.Load<GameObject>("Prefabs/Game/" + path);
    }

    /// <summary>A sprite: Sprites/&lt;path&gt;. The second argument is not used.</summary>
    public static Sprite GetSprite(string path, Object extra = null)
    {
        return Resources.Load<Sprite>("Sprites/" + path);
    }

    /// <summary>A copy of the prefab under parent, named like the prefab, at that sibling index (-1: last).</summary>
    public static GameObject AddViewByPrefab(GameObject prefab, GameObject parent, int index = -1)
    {
        GameObject view = Object.Instantiate(prefab, parent.transform, false);
        view.name = prefab.name;
        if (index >= 0)
        {
            view.transform.SetSiblingIndex(index);
        }
        return view;
    }
}
