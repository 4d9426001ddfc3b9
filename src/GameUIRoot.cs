/*
 * Holds a stack of windows shown under one canvas root. Push fetches the window from
 * UIWindowManager, stacks it and has its panel re-parent itself under this root; Pop removes the
 * top and lets its panel exit. After each Push the render mode of the object named UIRootFront is
 * recomputed from the pushed type, whichever root did the push. Awake also applies setup chosen by
 * this object's name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameUIRoot : MonoBehaviour
{
    private Stack<UIBaseWindow> windowStack;
    public Stack<UIBaseWindow> WindowStack
    {
        get
        {
            return windowStack;
        }
    }

	void Awake () {
        windowStack = new Stack<UIBaseWindow>();
        if (gameObject.name == "UIRootBack")
        {
            // The background canvas overrides sorting with order 99, so its draw order no longer
            // follows its place in the hierarchy.
            Canvas backgroundCanvas = GameUtility.FindDeepChild<Canvas>(this.gameObject, "UIRootBackBackground");
            backgroundCanvas.overrideSorting = true;
            backgroundCanvas.sortingOrder = 99;
        }

        if (gameObject.name == "UIRootHelp")
        {
            Debug.Log("UIDEBUG this is UIRootHelp "+this.gameObject.name);
            // These buttons are hidden both by the explicit Top path and by FindDeepChild's name
            // search.
            this.transform.FindChild("Top").FindChild("AdsPromotionIcon_Parent").gameObject.SetActive(false);
            GameUtility.FindDeepChild<Button>(this.gameObject, "AdsPromotionIcon_Parent").gameObject.SetActive(false);
            this.transform.FindChild("Top").FindChild("Button_RewardVideo").gameObject.SetActive(false);
            GameUtility.FindDeepChild<Button>(this.gameObject, "Button_RewardVideo").gameObject.SetActive(false);
        }

        Debug.Log("UIDEBUG this is GameUIRoot " + this.gameObject.name);
    }

    private void SetFrontCanvasRenderMode(UIType uiType)
    {
        GameObject rootObj = GameObject.Find("UIRootFront");
        if (rootObj == null)
        {
            return;
        }
        Canvas rootFrontCanvas = rootObj.GetComponent<Canvas>();
        bool canvasCamera = true;
        // Only the enum's default value gives ScreenSpaceOverlay; every other type gives
        // ScreenSpaceCamera. Nothing changes if no object is named UIRootFront.
        if (uiType == default(UIType))
        {
            canvasCamera = false;
        }

        if(canvasCamera)
        {
            rootFrontCanvas.renderMode = RenderMode.ScreenSpaceCamera;
        }
        else
        {
            rootFrontCanvas.renderMode = RenderMode.ScreenSpaceOverlay;
        }
    }

    public void Push(UIType type,bool onEnter = true)
    {
        UIBaseWindow window = UIWindowManager.GetInstance().GetWindow(type);
        windowStack.Push(window);
        // With onEnter false, the panel is only re-parented and is neither activated nor sent
        // OnWindowEnable.
        window.uiWindowPanel.OnEnter(this.transform,onEnter);
        SetFrontCanvasRenderMode(type);
    }
    public void Pop(bool onExit = true)
    {
        // Peek on an empty Stack throws InvalidOperationException, so there must be at least one
        // window before Pop.
        UIBaseWindow baseWindow = windowStack.Peek();
        windowStack.Pop();
        baseWindow.uiWindowPanel.OnExit(onExit);
    }
    public void Replace(UIType type)
    {
        // Uses the default flags, so the old top is deactivated and the new window is activated.
        Pop();
        Push(type);
    }

    public void Clear()
    {
        // Enumerates from top to bottom, deactivating each window before the stack is emptied.
        foreach(var window in windowStack)
        {
            window.uiWindowPanel.OnExit(true);
        }
        windowStack.Clear();
    }
}
