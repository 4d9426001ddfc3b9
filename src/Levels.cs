using UnityEngine;

// The map view of the old menu window; GameMenuPlane finds it on the child "Map" and slides it in and out.
public class Levels : MonoBehaviour
{
}
