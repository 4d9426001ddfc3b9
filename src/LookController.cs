/*
 * Feeds the mobile input layer's look axes: while enabled, each requested axis id is read from
 * ETCInput.
 */
using UnityEngine;

public class LookController : MonoBehaviour{

    public void OnEnable()
    {
        vp_InputMobile.LookAxisCallback += GetLook;
    }

    public void OnDisable() {
        vp_InputMobile.LookAxisCallback -= GetLook;
    }

    float GetLook(string id)
    {
        
        return ETCInput.GetAxis(id);
    }

}
