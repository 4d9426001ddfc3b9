/*
 * Base for every window, holding its UIType and owning panel as set by InitUI, with empty virtual
 * hooks that panels and UIMainController call.
 */
using UnityEngine;

public abstract class UIBaseWindow : MonoBehaviour
{
    protected UIType selfUIType;
    public UIType UIType { get { return selfUIType; } }
    public UIWindowPanel uiWindowPanel;
    public void InitUI(UIType uiType, UIWindowPanel uiWindow)
    {
        selfUIType = uiType;
        uiWindowPanel = uiWindow;
    }

    public virtual void OnWindowEnable()
    {

    }

    public virtual void OnWindwoDisable()
    {

    }

    public virtual void OnWindowEnter()
    {

    }

    public virtual void OnWindowExit()
    {

    }
}
