using UnityEngine;

/// <summary>The older window API; it opens, finds and closes views in WindowManagerV2's list.</summary>
public static class WindowManager
{
    public static GameObject ShowView(string path, int layer)
    {
        return WindowManagerV2.ShowView(path, layer);
    }

    /// <summary>The open view of that path, or null.</summary>
    public static GameObject GetView(string path)
    {
        return WindowManagerV2.GetView(path);
    }

    public static void CloseView(string path)
    {
        WindowManagerV2.CloseView(path);
    }
}
