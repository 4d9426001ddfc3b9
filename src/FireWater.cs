using UnityEngine;

public class FireWater : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// Any collider carrying the player damage handler takes a flat 100 damage on entry; other
    /// colliders are ignored.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {

        if (other.gameObject.GetComponent<vp_FPPlayerDamageHandler>())
        {
            other.gameObject.GetComponent<vp_FPPlayerDamageHandler>().Damage(100);
        }

    }

    // Update is called once per frame
    void Update()
    {

    }
}
