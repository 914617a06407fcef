// Stand-in for UnityEngine.EventSystems: the pointer handler interfaces and the data they are
// handed. There is no EventSystem or raycasting; the host (StandIn.Player.Tap) sends the events to
// the object it taps and its parents, as Unity's ExecuteEvents.ExecuteHierarchy does.
namespace UnityEngine.EventSystems
{
    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    /// <summary>One press of the finger; the game's handlers read nothing from it.</summary>
    public class PointerEventData
    {
        internal PointerEventData()
        {
        }
    }
}
