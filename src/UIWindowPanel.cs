/*
 * Wraps one window. It moves itself between roots, toggles its own active state and background
 * image, and calls the window's enable and disable hooks.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIWindowPanel : MonoBehaviour
{
    public UIBaseWindow uiwindow;
    private Image bgImage;
    void Awake()
    {
        bgImage = GetComponent<Image>();
    }
    public void Init(UIBaseWindow uiwindow)
    {
        this.uiwindow = uiwindow;
    }

    public void ShowBg()
    {
        bgImage.enabled = true;
    }

    public void HideBg()
    {
        bgImage.enabled = false;
    }
    public void OnEnter(Transform tf, bool onEnter)
    {
        this.transform.SetParent(tf, false);
        // After SetParent this panel counts among tf's children, so childCount - 1 is the last
        // slot, which draws on top.
        this.transform.SetSiblingIndex(tf.childCount - 1);
        if (onEnter)
        {
            gameObject.SetActive(true);
            uiwindow.OnWindowEnable();
        }
    }
    public void OnExit(bool onExit)
    {
        // Exiting always moves the panel to sibling index 1, even when onExit is false and it
        // stays active.
        this.transform.SetSiblingIndex(1);
        if (onExit)
        {
            gameObject.SetActive(false);
            uiwindow.OnWindwoDisable();
        }
    }
}
