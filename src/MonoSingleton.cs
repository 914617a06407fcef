using UnityEngine;

/// <summary>
/// The one live component of type T in the scene. Instance finds it, and when there is none it
/// creates a GameObject named after the type to hold it. It uses no Awake or OnDestroy of its own,
/// since subclasses declare private ones.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T m_Instance;

    public static T Instance
    {
        get
        {
            // While the player quits, OnDestroy handlers still reach the old instance, and
            // nothing new is created.
            if (ReferenceEquals(m_Instance, null) || (m_Instance == null && Application.isPlaying))
            {
                T found = FindObjectOfType<T>();
                if (found != null)
                {
                    m_Instance = found;
                }
                else if (Application.isPlaying)
                {
                    m_Instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
            }
            return m_Instance;
        }
    }
}
