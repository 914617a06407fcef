using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>Hands a click on its object to onClick, with the object.</summary>
public class CustomEventListener : MonoBehaviour, IPointerClickHandler
{
    public delegate void VoidDelegate(GameObject go);

    public VoidDelegate onClick;

    /// <summary>The listener of that object, added when it has none.</summary>
    public static CustomEventListener Get(GameObject go)
    {
        CustomEventListener listener = go.GetComponent<CustomEventListener>();
        if (listener == null)
        {
            listener = go.AddComponent<CustomEventListener>();
        }
        return listener;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (onClick != null)
        {
            onClick(gameObject);
        }
    }
}
