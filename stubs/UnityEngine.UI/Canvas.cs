// Stand-in for UnityEngine's Canvas (the UI module): its render mode, sorting and scale as plain state.
namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera }

    public class Canvas : MonoBehaviour
    {
        [SerializeField] RenderMode m_RenderMode;
        [SerializeField] bool m_OverrideSorting;
        [SerializeField] int m_SortingOrder;
        [SerializeField] float m_ScaleFactor = 1;
        public RenderMode renderMode { get { return m_RenderMode; } set { m_RenderMode = value; } }
        public bool overrideSorting { get { return m_OverrideSorting; } set { m_OverrideSorting = value; } }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
        public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = value; } }
    }
}
