// Stand-in for UnityEngine.UI's Graphic and the two graphics the game uses, Image and Text.
// Nothing is drawn: each holds its colour, sprite, fill and text so the game and the tests can
// read them back. Their state is in ordinary fields, so a prefab sets it and Instantiate copies it.
namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        private Color m_Color = Color.white;
        private Material m_Material;
        private bool m_RaycastTarget = true;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        /// <summary>
        /// The material it is drawn with. One that the prefab does not set is made on first use,
        /// where Unity would hand out its default UI material.
        /// </summary>
        public virtual Material material
        {
            get
            {
                if (m_Material == null)
                {
                    m_Material = new Material();
                }
                return m_Material;
            }
            set { m_Material = value; }
        }

        /// <summary>Whether a touch can land on it; here only held, since taps find their object by name.</summary>
        public bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

        public RectTransform rectTransform
        {
            get { return (RectTransform)transform; }
        }
    }

    public class Image : Graphic
    {
        public enum Type
        {
            Simple,
            Filled
        }

        public enum FillMethod
        {
            Horizontal,
            Radial360
        }

        private Sprite m_Sprite;
        private Type m_Type = Type.Simple;
        private FillMethod m_FillMethod = FillMethod.Radial360;
        private int m_FillOrigin;
        private float m_FillAmount = 1f;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public Type type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }

        public FillMethod fillMethod
        {
            get { return m_FillMethod; }
            set { m_FillMethod = value; }
        }

        public int fillOrigin
        {
            get { return m_FillOrigin; }
            set { m_FillOrigin = value; }
        }

        /// <summary>How much of a Filled image shows, kept between 0 and 1.</summary>
        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        /// <summary>
        /// Unity sizes the rectangle to the sprite's pixels. Sprites here are blank and have no
        /// size, so the rectangle keeps the size it has.
        /// </summary>
        public void SetNativeSize()
        {
        }
    }

    public class Text : Graphic
    {
        private string m_Text = "";
        private int m_FontSize = 14;

        /// <summary>The string shown; null is kept as "", as in Unity.</summary>
        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }

        public int fontSize
        {
            get { return m_FontSize; }
            set { m_FontSize = value; }
        }
    }
}
