using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Opens views from their prefabs (Prefabs/View/&lt;path&gt;) on numbered layers of the UI root and
/// keeps the one list of open views that WindowManager and CNBWindow.CNBTopWindow share. A view
/// opened as "HomeView/CNBHomeView" is the object CNBHomeView under a holder named HomeView, so
/// GameObject.Find finds it by its path. Views that destroyed themselves drop out of the list.
/// </summary>
public static class WindowManagerV2
{
    /// <summary>The layer of the pop-ups of ShowPopUpView, above the views.</summary>
    public const int PopUpLayer = 20;

    /// <summary>The overlay layer of CNBTopWindow, above everything.</summary>
    public const int TopLayer = 30;

    private static readonly List<OpenedView> m_Views = new List<OpenedView>();

    public static GameObject ShowView(string path)
    {
        return ShowView(path, WindowDepth.HiddenTips);
    }

    /// <summary>The extra flags are not used; the views they open behave as with ShowView(path, layer).</summary>
    public static GameObject ShowView(string path, int layer, bool flag1, bool flag2, bool flag3, int value)
    {
        return ShowView(path, layer);
    }

    public static GameObject ShowView(string path, int layer)
    {
        Transform parent = GameObject.Find("UIRoot/Layer" + layer).transform;
        string[] names = path.Split('/');
        GameObject holder = null;
        for (int i = 0; i < names.Length - 1; i++)
        {
            GameObject folder = new GameObject(names[i]);
            folder.transform.SetParent(parent, false);
            parent = folder.transform;
            if (holder == null)
            {
                holder = folder;
            }
        }
        GameObject view = Object.Instantiate(AssetUtils.GetView(path), parent, false);
        view.name = names[names.Length - 1];
        m_Views.Add(new OpenedView(path, layer, view, holder ?? view));
        return view;
    }

    public static GameObject ShowPopUpView(string path)
    {
        return ShowView(path, PopUpLayer);
    }

    /// <summary>The open view of that path, or null.</summary>
    public static GameObject GetView(string path)
    {
        OpenedView opened = Find(path);
        return opened == null ? null : opened.View;
    }

    /// <summary>The view opened last on that layer, or null when none is open there.</summary>
    public static OpenedView GetTopView(int layer)
    {
        Prune();
        for (int i = m_Views.Count - 1; i >= 0; i--)
        {
            if (m_Views[i].Layer == layer)
            {
                return m_Views[i];
            }
        }
        return null;
    }

    /// <summary>Closes the top pop-up.</summary>
    public static void CloseView()
    {
        CloseView(PopUpLayer);
    }

    /// <summary>Closes the view opened last on that layer.</summary>
    public static void CloseView(int layer)
    {
        Close(GetTopView(layer));
    }

    /// <summary>Closes the open view of that window type: the ChapterMap window is the chapter map view.</summary>
    public static void CloseView(EWindowType windowType)
    {
        CloseView("Chapter/CNBChapterMapView");
    }

    /// <summary>Closes the view the id names: CNBGameGuide is the view CNBGameGuideView.</summary>
    public static void CloseView(UIViewID viewID)
    {
        CloseView(viewID + "View");
    }

    public static void CloseView(string path)
    {
        Close(Find(path));
    }

    /// <summary>Closes every view of the layer opened after the view of that path, which stays open.</summary>
    public static void CloseToView(string path, int layer)
    {
        OpenedView keep = Find(path);
        OpenedView top = GetTopView(layer);
        while (top != null && top != keep)
        {
            Close(top);
            top = GetTopView(layer);
        }
    }

    public static Vector2 GetDesignResolution()
    {
        return new Vector2(1080f, 1920f);
    }

    private static OpenedView Find(string path)
    {
        Prune();
        return m_Views.FindLast(v => v.Name == path);
    }

    /// <summary>Drops the views that destroyed themselves, with the holders they leave.</summary>
    private static void Prune()
    {
        foreach (OpenedView gone in m_Views.FindAll(v => v.View == null))
        {
            m_Views.Remove(gone);
            Object.Destroy(gone.Holder);
        }
    }

    private static void Close(OpenedView opened)
    {
        if (opened == null)
        {
            return;
        }
        m_Views.Remove(opened);
        Object.Destroy(opened.Holder);
    }
}

/// <summary>An open view: the path it was opened with, its layer and its object.</summary>
public class OpenedView
{
    public readonly string Name;
    public readonly int Layer;
    public readonly GameObject View;
    public readonly GameObject Holder;

    public OpenedView(string name, int layer, GameObject view, GameObject holder)
    {
        Name = name;
        Layer = layer;
        View = view;
        Holder = holder;
    }
}
