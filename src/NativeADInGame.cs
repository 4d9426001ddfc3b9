/*
 * Moves a native ad's RectTransform to a requested anchored position and back, through static
 * calls routed to the most recently enabled instance. Start records the resting position that
 * hiding restores. Showing or hiding also sends the object a BeginFlip or EndFlip message, which
 * passes without error when no component handles it.
 */
using UnityEngine;

public class NativeADInGame : MonoBehaviour
{

    private static NativeADInGame Instance;

    protected RectTransform rt_NativeAd;
    protected Vector3 nativeOriginPoint;
    // Use this for initialization

    public void OnEnable()
    {
        Instance = this;
    }

    public void OnDisable()
    {
        // Clear only when this is still the registered instance, so a newer one set in OnEnable
        // stays reachable.
        if (Instance == this)
        {
            Instance = null;
        }
    }

    void Start()
    {
        if (!rt_NativeAd)
        {
            rt_NativeAd = GetComponent<RectTransform>();
        }

        // Captured once, so HideNative returns to the position held at Start; hiding before Start
        // has run moves the ad to the zero vector.
        nativeOriginPoint = rt_NativeAd.anchoredPosition3D;

    }

    /// <summary>
    /// Does nothing while no instance is enabled.
    /// </summary>
    public static void ShowNative(Vector3 point)
    {
        if (Instance == null)
        {
            return;
        }

        Instance.ShowNativeAt(point);
    }

    public void ShowNativeAt(Vector3 point)
    {
        if (rt_NativeAd)
        {
            // The point is relative to the ad's anchors, not to screen pixels.
            rt_NativeAd.anchoredPosition3D = point;
            rt_NativeAd.SendMessage("BeginFlip", SendMessageOptions.DontRequireReceiver);
        }
    }

    public static void Hide()
    {
        if (Instance == null)
        {
            return;
        }

        Instance.HideNative();
    }

    public void HideNative()
    {
        if (rt_NativeAd)
        {
            rt_NativeAd.anchoredPosition3D = nativeOriginPoint;
            rt_NativeAd.SendMessage("EndFlip", SendMessageOptions.DontRequireReceiver);
        }
    }


}
