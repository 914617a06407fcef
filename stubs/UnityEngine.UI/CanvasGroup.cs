// Stand-in for UnityEngine.CanvasGroup, which fades a piece of UI and everything under it. Unity
// keeps it in the UnityEngine namespace, beside the UI package rather than in it; so does this.
// Nothing is drawn: it holds its alpha.
namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        private float m_Alpha = 1f;

        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = value; }
        }
    }
}
