// Stand-in for UnityEngine.UI's Selectable and the controls the game uses: Button, Slider and
// InputField. Nothing is drawn and there are no transitions or navigation; a Button raises onClick
// when a tap reaches it, and the others hold their value. As in Unity, a Selectable takes the press
// and release itself, so those stop at it on their way up the parents.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        private bool m_Interactable = true;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        /// <summary>Unity shows the pressed look here; there is nothing to show.</summary>
        public virtual void OnPointerDown(PointerEventData eventData)
        {
        }

        /// <summary>Unity drops the pressed look here; there is nothing to show.</summary>
        public virtual void OnPointerUp(PointerEventData eventData)
        {
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        /// <summary>Raises onClick, only while the button is active, enabled and interactable.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!isActiveAndEnabled || !interactable)
            {
                return;
            }
            m_OnClick.Invoke();
        }
    }

    public class Slider : Selectable
    {
        private float m_Value;

        /// <summary>The position of the handle, kept between 0 and 1 (Unity's default range).</summary>
        public float value
        {
            get { return m_Value; }
            set { m_Value = Mathf.Clamp01(value); }
        }
    }

    public class InputField : Selectable
    {
        private string m_Text = "";

        /// <summary>The string typed in; null is kept as "".</summary>
        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }
    }
}
