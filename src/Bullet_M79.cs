/*
 * Flies a grenade-style projectile toward a target and turns it into one explosion effect. DoMove
 * records the endpoints, tilts the shell by a computed launch angle, aims it at the target and
 * schedules a timed explosion. LateUpdate moves it forward every frame. A trigger contact, a
 * collision, the timer or nearness to pointB all lead to InstantiateBoomObj. That method makes the
 * explosion once and destroys the shell.
 */
using UnityEngine;

public class Bullet_M79 : MonoBehaviour{

    public vp_Explosion boomObj;
    public float speed = 10;
    public float moveDownSpeed = 3;

    public float g = -10;
    public Vector3 pointA;
    public Vector3 pointB;

    /// <summary>
    /// isBoom is set by DoMove and by the explosion. While it is false, LateUpdate's within-1-unit
    /// check can trigger the blast.
    /// </summary>
    bool isBoom = false;
    bool isExploded = false;
    private Vector3 moveDirection;
    private float verticalSpeed;//垂直初始速度
    private float angleSpeed; //角度速度
    private float angle;
    private float time;
    /// <summary>
    /// Flight time is distance / speed, and the climb takes half of it. For example, distance 20
    /// and speed 10 give tempTime 2 and upTime 1. With g = -10 that makes verticalSpeed -10, tan -1
    /// and an angle of -45°, so x is set to 45.
    /// </summary>
    public void DoMove(Vector3 startPosition, Vector3 endPosition)
    {
        pointA = startPosition;
        pointB = endPosition;
        isBoom = true;
        float distance = Vector3.Distance(startPosition, endPosition);
        float tempTime = distance / speed;
        float upTime = tempTime / 2;
        verticalSpeed = g * upTime;
        float tanValue = verticalSpeed / speed;
        double retAngle = System.Math.Atan(tanValue);
        angle = (float)(180 / System.Math.PI * retAngle);
        transform.eulerAngles =  new Vector3(-angle, transform.eulerAngles.y, transform.eulerAngles.z);
        angleSpeed = angle / upTime;
        moveDirection = startPosition - transform.position;
        // The explosion fires after the full flight time, even if no collider is hit.
        // InstantiateBoomObj cancels this Invoke when an earlier contact explodes the shell first.
        Invoke("InstantiateBoomObj", tempTime);
        transform.LookAt(endPosition);
    }

    void OnTriggerEnter(Collider other)
    {
        Debug.Log("Trigger Boom");
        InstantiateBoomObj();   
        
    }

    void OnCollisionEnter(Collision other)
    {
        Debug.Log("OnCollisionEnter Boom");
        InstantiateBoomObj();
    }
    void LateUpdate()
    {
        time += Time.deltaTime;
        // transform.forward is used as a world-space step, so the shell travels in a straight line
        // at speed units per second along its current facing.
        transform.Translate(transform.forward * speed * Time.deltaTime, Space.World);
        if (Mathf.Abs(Vector3.Distance(transform.position, pointB)) < 1 && !isBoom)
        {
            InstantiateBoomObj();
        }
    }

    void InstantiateBoomObj()
    {
        // A second contact in the same step comes before Destroy takes effect; it makes no second
        // explosion.
        if (isExploded)
            return;
        isExploded = true;
        isBoom = true;
        // Cancels the pending timed call so the scheduled explosion cannot run after a contact has
        // already caused one.
        CancelInvoke("InstantiateBoomObj");
        vp_Explosion sfx_Boom = GameObject.Instantiate(boomObj);
        // Create the boom effect(gameObject) when it explode or hit
        sfx_Boom.transform.position = this.transform.position;
        sfx_Boom.transform.rotation = this.transform.rotation;

        // The effect is detached from any parent, so it outlives the shell destroyed on the next
        // line.
        sfx_Boom.transform.parent = null;
        Destroy(this.gameObject);
    }

}
