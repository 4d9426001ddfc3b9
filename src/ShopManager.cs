using UnityEngine;

// The shop view of the old menu window; GameMenuPlane finds it on the child "Shop" and slides it in and out.
public class ShopManager : MonoBehaviour
{
}
