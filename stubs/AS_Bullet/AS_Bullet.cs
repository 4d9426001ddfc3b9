// Stand-in for the shooter asset's AS_Bullet: a pooled hitscan bullet that damages what it hits and leaves a hit effect; on a launcher shell it starts Bullet_M79's flight instead.
using UnityEngine;

public class AS_Bullet : MonoBehaviour
{
    public float Range = 100;
    public bool ShotGun;
    public float HitEffectLife = 1;
    [HideInInspector] public Vector3 firePosition;
    float m_Damage;

    public void Clear() { m_Damage = 0; }
    public void AS_Awake(float damage) { m_Damage = damage; }
    public void SetSource(Transform source) { }

    public void AS_Start()
    {
        RaycastHit hit;
        bool got = Physics.Raycast(transform.position, transform.forward, out hit, Range);
        var shell = GetComponent<Bullet_M79>();
        if (shell) { shell.DoMove(firePosition, got ? hit.point : transform.position + transform.forward * Range); return; }
        if (got)
        {
            var rm = ResourceManager.GetInstance();
            GameObject fx = hit.collider.GetComponent<Health>() ? rm.GetParticleBlood() : ShotGun ? rm.HitGroundParticle_ShotGun : rm.HitGroundParticle;
            Health.DamageTarget(hit.collider.gameObject, m_Damage);
            GameObject mark = Instantiate(fx);
            mark.transform.position = hit.point;
            mark.GetComponent<DestroyObj>().DestroySelfObj(HitEffectLife);
        }
        GameManager.Instance.SpawnPool_DesSPawn(transform);
    }
}
