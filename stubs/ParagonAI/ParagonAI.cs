// Stand-in for ParagonAI: the enemy AI (BaseScript, idle behaviour with wandering) and the enemy Health whose death the level hears.
using UnityEngine;
using UnityEngine.AI;

namespace ParagonAI
{
    public class BaseScript : MonoBehaviour
    {
        public enum IdleBehaviour { Stand, Wander }
        public IdleBehaviour myIdleBehaviour = IdleBehaviour.Stand;
        public float wanderDiameter = 10;
        Vector3 m_Home;

        public void SetIdleBehavioueType(IdleBehaviour behaviour) { myIdleBehaviour = behaviour; }

        void Start() { m_Home = transform.position; }

        void Update()
        {
            var agent = GetComponent<NavMeshAgent>();
            if (myIdleBehaviour != IdleBehaviour.Wander || !agent.enabled || agent.hasPath) return;
            float r = wanderDiameter / 2;
            agent.SetDestination(m_Home + new Vector3(Random.Range(-r, r), 0, Random.Range(-r, r)));
        }
    }
}

public class Health : MonoBehaviour
{
    public float maxHealth = 100;
    public float health = 100;
    bool m_Dead;

    public void SetHP(float hp) { maxHealth = health = hp; }

    public float GetHealth() { return health / maxHealth * 100; }

    public void Damage(float damage)
    {
        if (m_Dead) return;
        health -= damage;
        if (health > 0) return;
        health = 0;
        m_Dead = true;
        vp_GlobalEvent<Transform>.Send("EnemyDeath", transform);
        var drops = WeaponManager.Instance.weapons.FindAll(w => !w.isGrenade);
        GameManager.Instance.CreatePickUpWeaponItem(transform.position, drops[Random.Range(0, drops.Count)].type.DisplayName);
        Destroy(gameObject);
    }

    public static void DamageTarget(GameObject target, float damage)
    {
        var h = target.GetComponent<Health>();
        if (h) h.Damage(damage);
        var p = target.GetComponent<vp_FPPlayerDamageHandler>();
        if (p) p.Damage(damage);
    }
}
