// Stand-in for UI Extensions' UICircle: a graphic with a sprite. It sits in UnityEngine.UI because the
// code names it with only that namespace imported.
namespace UnityEngine.UI
{
    public class UICircle : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
    }
}
