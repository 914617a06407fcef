// Stand-in for FingerGestures: the detectors and recognizer the game adds to its objects, fed by
// the host's finger (StandIn.Player.Press, Drag and Release). Each sends its message by name
// (OnFingerDown, OnFingerUp, OnDrag) to its target object, as SendMessage does.
using System.Collections.Generic;
using UnityEngine;

/// <summary>The finger of an event: where it is on the screen, in pixels.</summary>
public class FingerInfo
{
    public Vector2 Position;
}

public class FingerDownEvent
{
    public FingerInfo Finger = new FingerInfo();
}

public class FingerUpEvent
{
    public FingerInfo Finger = new FingerInfo();
}

public class DragGesture
{
    public Vector2 Position;
}

/// <summary>Sends OnFingerDown to MessageTarget (its own object when none is set) when a finger goes down.</summary>
public class FingerDownDetector : MonoBehaviour
{
    public GameObject MessageTarget;
}

/// <summary>Sends OnFingerUp to MessageTarget (its own object when none is set) when a finger goes up.</summary>
public class FingerUpDetector : MonoBehaviour
{
    public GameObject MessageTarget;
}

/// <summary>Sends OnDrag to EventMessageTarget (its own object when none is set) while a finger moves.</summary>
public class DragRecognizer : MonoBehaviour
{
    public GameObject EventMessageTarget;
}

/// <summary>Turns the host's finger into the messages of the active, enabled detectors.</summary>
internal static class FingerInput
{
    internal static void Down(Vector2 position)
    {
        FingerDownEvent e = new FingerDownEvent();
        e.Finger.Position = position;
        foreach (FingerDownDetector d in Active<FingerDownDetector>())
        {
            Send(d, d.MessageTarget, "OnFingerDown", e);
        }
    }

    internal static void Move(Vector2 position)
    {
        DragGesture gesture = new DragGesture { Position = position };
        foreach (DragRecognizer d in Active<DragRecognizer>())
        {
            Send(d, d.EventMessageTarget, "OnDrag", gesture);
        }
    }

    internal static void Up(Vector2 position)
    {
        FingerUpEvent e = new FingerUpEvent();
        e.Finger.Position = position;
        foreach (FingerUpDetector d in Active<FingerUpDetector>())
        {
            Send(d, d.MessageTarget, "OnFingerUp", e);
        }
    }

    private static List<T> Active<T>() where T : MonoBehaviour
    {
        List<T> all = new List<T>();
        foreach (T d in Object.FindObjectsOfType<T>())
        {
            if (d.enabled)
            {
                all.Add(d);
            }
        }
        return all;
    }

    private static void Send(MonoBehaviour detector, GameObject target, string message, object e)
    {
        if (detector)
        {
            (target != null ? target : detector.gameObject).SendMessage(message, e, SendMessageOptions.DontRequireReceiver);
        }
    }
}
