using UnityEngine;

public class DestroyObj : MonoBehaviour{

    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// Destroys this whole GameObject after the given delay in seconds.
    /// </summary>
    public void DestroySelfObj(float time)
    {
        Destroy(this.gameObject, time);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
