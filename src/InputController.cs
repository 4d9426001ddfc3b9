/*
 * Feeds the mobile input layer's move axes: while enabled, each requested axis id is read from
 * ETCInput.
 */
using UnityEngine;

public class InputController : MonoBehaviour{

    public void OnEnable()
    {
        vp_InputMobile.MoveAxisCallback += GetMove;
    }

    float GetMove(string id)
    {
        return ETCInput.GetAxis(id);
    }

    public void OnDisable() {
        vp_InputMobile.MoveAxisCallback -= GetMove;
    }
}
