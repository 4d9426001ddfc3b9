using UnityEngine;
using UnityEngine.UI;

public class UIAdaptation : MonoBehaviour {
    public static UIAdaptation defaultManager;
	// Use this for initialization
	void Start () {
        // For example, 2160x1080 gives 2.0; above GameConfig.standard_aspect the scaler matches
        // height, otherwise width.
        float scale = (float)Screen.width / Screen.height;
        CanvasScaler scaler = transform.GetComponent<CanvasScaler>();
        scaler.matchWidthOrHeight = scale > GameConfig.standard_aspect ? 1 : 0;
    }

    /// <summary>
    /// The most recently enabled instance serves the static properties, or another enabled one once it
    /// is disabled; they throw while none is enabled.
    /// </summary>
    void OnEnable()
    {
        defaultManager = this;
    }

    void OnDisable()
    {
        if (defaultManager == this)
            defaultManager = FindObjectOfType<UIAdaptation>();
    }

    /// <summary>
    /// 当前画布宽度
    /// </summary>
    public static float Width
    {
        get
        {
            return defaultManager.transform.GetComponent<RectTransform>().sizeDelta.x;
        }
    }

    /// <summary>
    /// 当前画布高度
    /// </summary>
    public static float Height
    {
        get
        {
            return defaultManager.transform.GetComponent<RectTransform>().sizeDelta.y;
        }
    }

    /// <summary>
    /// 当前画布缩放比率
    /// </summary>
    public static float ScaleFactor
    {
        get
        {
            return defaultManager.transform.GetComponent<Canvas>().scaleFactor;
        }
    }
}
