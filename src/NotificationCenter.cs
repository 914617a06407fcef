using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Delivers named notifications to the components that observe them. An observer's object gets
/// the notification through SendMessage: its method named like the notification is called, with
/// the Notification or with no parameter, private ones included. Destroyed observers are dropped;
/// inactive ones get nothing.
/// </summary>
public class NotificationCenter : MonoBehaviour
{
    private static NotificationCenter m_DefaultCenter;

    private readonly Dictionary<string, List<Component>> m_Observers = new Dictionary<string, List<Component>>();

    public static NotificationCenter DefaultCenter
    {
        get
        {
            if (m_DefaultCenter == null)
            {
                m_DefaultCenter = new GameObject("Default Notification Center").AddComponent<NotificationCenter>();
            }
            return m_DefaultCenter;
        }
    }

    public void AddObserver(Component observer, string name)
    {
        List<Component> observers;
        if (!m_Observers.TryGetValue(name, out observers))
        {
            observers = new List<Component>();
            m_Observers[name] = observers;
        }
        if (!observers.Contains(observer))
        {
            observers.Add(observer);
        }
    }

    public void RemoveObserver(Component observer, string name)
    {
        List<Component> observers;
        if (m_Observers.TryGetValue(name, out observers))
        {
            observers.Remove(observer);
        }
    }

    public void PostNotification(Component sender, string name)
    {
        PostNotification(sender, name, null);
    }

    public void PostNotification(Component sender, string name, Hashtable data)
    {
        List<Component> observers;
        if (!m_Observers.TryGetValue(name, out observers))
        {
            return;
        }
        Notification notification = new Notification(sender, name, data);
        observers.RemoveAll(observer => observer == null);
        foreach (Component observer in observers.ToArray())
        {
            if (observer != null)
            {
                observer.gameObject.SendMessage(name, notification, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}

/// <summary>What a posted notification carries to its observers.</summary>
public class Notification
{
    public Component sender;
    public string name;
    public Hashtable data;

    public Notification(Component sender, string name, Hashtable data)
    {
        this.sender = sender;
        this.name = name;
        this.data = data;
    }
}
