// Stand-in for PoolManager (PathologicalGames.SpawnPool): spawn reuses a despawned instance of the prefab, else instantiates under the pool; despawn deactivates and keeps it.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class SpawnPool : MonoBehaviour
    {
        readonly Dictionary<Transform, List<Transform>> m_Instances = new Dictionary<Transform, List<Transform>>();
        readonly HashSet<Transform> m_Spawned = new HashSet<Transform>();

        /// <summary>
        /// No OnSpawned message is sent here, and Despawn sends no OnDespawned, unlike PoolManager,
        /// which broadcasts both to the instance.
        /// </summary>
        public Transform Spawn(Transform prefab)
        {
            if (!m_Instances.TryGetValue(prefab, out var list)) m_Instances[prefab] = list = new List<Transform>();
            list.RemoveAll(t => t == null);
            foreach (var t in list)
            {
                if (m_Spawned.Contains(t)) continue;
                m_Spawned.Add(t);
                t.gameObject.SetActive(true);
                return t;
            }
            Transform inst = Instantiate(prefab);
            inst.parent = transform;
            list.Add(inst);
            m_Spawned.Add(inst);
            return inst;
        }

        public void Despawn(Transform instance)
        {
            if (!m_Spawned.Remove(instance))
            {
                Debug.LogError("SpawnPool " + name + ": " + instance.name + " not found in SpawnPool");
                return;
            }
            instance.gameObject.SetActive(false);
        }
    }
}
