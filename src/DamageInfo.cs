/*
 * Carries one hit: its damage amount, the collider that was struck and the force vector.
 */
using UnityEngine;

public class DamageInfo{//伤害信息
    public float damage;
    public Collider hit;
    public Vector3 force;

    public DamageInfo(float damage, Collider hit, Vector3 force) {
        this.damage = damage;
        this.hit = hit;
        this.force = force;
    }
}
