/*
 * Shows the health of the enemy under the player's view each frame. EnemyCheck sphere-casts from
 * the main camera along its forward direction against enemyMask and keeps the hit only if nothing
 * else blocks the line to it. Update shows the label with that enemy's health while one is tracked
 * and hides it otherwise; Start must find a Player-tagged object first.
 */
using UnityEngine;
using UnityEngine.UI;

public class NameTips : MonoBehaviour
{
    public LayerMask enemyMask = 0x2000000;
    public Text nameLable;
    public float AssistedTargetingRadius = 1f;

    protected Camera m_PlayerCamera;
    protected vp_PlayerEventHandler Player;
    protected bool m_Interacting;
    protected Transform m_CurrentTrackedEnemy;

    protected void Awake()
    {
        if (!nameLable) { nameLable = GetComponent<Text>(); }
        nameLable.enabled = false;
    }

    public void Start()
    {
        m_PlayerCamera = Camera.main;
        Player = GameObject.FindGameObjectWithTag("Player").GetComponent<vp_PlayerEventHandler>();
    }

    protected void Update()
    {
        EnemyCheck();

        if (m_CurrentTrackedEnemy != null)
        {
            nameLable.enabled = true;
            Health health = m_CurrentTrackedEnemy.GetComponent<Health>();
            nameLable.text = string.Format("HP: {0:##}%", health.GetHealth());
        }
        else
        {
            nameLable.enabled = false;
        }
    }

    protected void EnemyCheck()
    {
        // While interacting or dead, the previously tracked enemy is left unchanged rather than
        // cleared.
        if (m_Interacting || Player.Dead.Active)
        {
            return;
        }
        Transform currentTrackedLockedOn = null;
        RaycastHit hit;
        if (Physics.SphereCast(m_PlayerCamera.transform.position, AssistedTargetingRadius, m_PlayerCamera.transform.forward, out hit, Mathf.Infinity, enemyMask))
        {
            currentTrackedLockedOn = hit.collider.transform;
        }

        if (currentTrackedLockedOn != null)
        {
            // The linecast ignores enemyMask and layer 27, so only colliders on other layers
            // between the camera and the target count as blocking.
            this.m_CurrentTrackedEnemy = !Physics.Linecast(m_PlayerCamera.transform.position, currentTrackedLockedOn.position, ~(enemyMask | 1 << 27)) ? currentTrackedLockedOn : null;
        }
        else
        {
            this.m_CurrentTrackedEnemy = null;
        }
    }
}
