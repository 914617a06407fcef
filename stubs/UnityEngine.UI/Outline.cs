// Stand-in for UnityEngine.UI.Outline, the effect that draws a border around a Text or an Image.
// Nothing is drawn: it holds the border's colour.
namespace UnityEngine.UI
{
    public class Outline : MonoBehaviour
    {
        private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);

        public Color effectColor
        {
            get { return m_EffectColor; }
            set { m_EffectColor = value; }
        }
    }
}
