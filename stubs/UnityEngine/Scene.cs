// Stand-in for the engine's Camera, RenderSettings and NavMeshAgent (UnityEngine, UnityEngine.AI): the main camera by tag, the skybox, an agent walking straight to its destination.
namespace UnityEngine
{
    public partial class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }
    }

    public static partial class RenderSettings
    {
        public static Material skybox;
    }
}

namespace UnityEngine.AI
{
    public partial class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public Vector3 destination { get; private set; }
        public bool hasPath { get; private set; }
        bool m_Stepping;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            hasPath = true;
            if (!m_Stepping) { m_Stepping = true; EngineLoop.AddUpdater(Step); }
            // Always returns true and never consults a NavMesh, unlike Unity's SetDestination,
            // which returns false when the destination cannot be requested.
            return true;
        }

        bool Step()
        {
            if (this != null && hasPath && enabled && gameObject.activeInHierarchy)
            {
                transform.position = Vector3.MoveTowards(transform.position, destination, speed * Time.deltaTime);
                if (Vector3.Distance(transform.position, destination) > 0) return true;
            }
            hasPath = m_Stepping = false;
            return false;
        }
    }
}
