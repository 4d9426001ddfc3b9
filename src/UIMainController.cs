/*
 * Drives main UI navigation. windowStack records the window history; its top window sits under
 * uiRootFrontMain, and earlier ones are parked under uiRootBack. httpWindowStack tracks popups
 * under uiRootHelp on its own. Awake looks up all three roots by object name, so those objects
 * must exist by then. Update also turns the back key into a double-press exit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
public class UIMainController : MonoBehaviour
{
    private static UIMainController instance;
    public static UIMainController GetInstance()
    {
        return instance;
    }
    /// <summary>
    /// 背景UI
    /// </summary>
    public GameUIRoot uiRootBack;
    /// <summary>
    /// 主界面UI
    /// </summary>
    public GameUIRoot uiRootFrontMain;
    /// <summary>
    /// 弹窗Help UI
    /// </summary>
    public GameUIRoot uiRootHelp;

    /// <summary>
    /// Http 窗口管理
    /// </summary>
    public Stack<UIType> httpWindowStack;
    /// <summary>
    /// 窗口管理
    /// </summary>
    public Stack<UIType> windowStack;
    private bool _isFirstClick;
    private float _countDown = 0.5f;
    /// <summary>
    /// The deadline for a second back press, valid only while _isFirstClick is true.
    /// </summary>
    private float _endTime;
    void Awake()
    {
        instance = this;
        uiRootBack = GameObject.Find("UIRootBack").GetComponent<GameUIRoot>();
        uiRootFrontMain = GameObject.Find("UIRootFront").GetComponent<GameUIRoot>();
        uiRootHelp = GameObject.Find("UIRootHelp").GetComponent<GameUIRoot>();
        windowStack = new Stack<UIType>();
        httpWindowStack = new Stack<UIType>();
    }

    void Start()
    {

    }

    private void OnDestroy()
    {
        instance = null;
    }

    private void Update()
    {
        //安卓返回键
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Example: a press at t=10 sets _endTime to 10.5. A second press before 10.5 exits;
            // once 10.5 is reached, the check below clears the flag and the next press starts
            // over.
            if(!_isFirstClick)
            {
                _endTime = Time.time + _countDown;
                _isFirstClick = true;
            }
            else
            {
                //退出时删除缓存数据
                PlayFabManager.instance.ClearPlayFabData();
                // Quitting waits 0.1 seconds after the cached data is cleared.
                StartCoroutine(DelayTimeCallback(0.1f, () =>
                {
                    Application.Quit();
                }));
            }
        }
        if(_isFirstClick && Time.time - _endTime >= 0)
        {
            _isFirstClick = false;
        }
    }

    IEnumerator DelayTimeCallback(float time, Action callBack)
    {
        yield return new WaitForSeconds(time);
        callBack();
    }
    public void Push(UIType type)
    {
        // A type already on the stack is not added again; the stack unwinds down to it instead.
        if(windowStack.Contains(type))
        {
            PopTo(type);
            return;
        }
        if (windowStack.Count > 0)
        {
            // The current window's panel moves to the back root without being deactivated, and
            // then gets OnWindowExit.
            uiRootFrontMain.Pop(false);
            uiRootBack.Push(windowStack.Peek(), false);
            UIWindowManager.GetInstance().GetWindow(windowStack.Peek()).OnWindowExit();
        }
        uiRootFrontMain.Push(type);
        windowStack.Push(type);
    }
    public void Pop()
    {
        // Needs a non-empty stack. The top window exits; the new top moves from the back root to
        // the front without being re-enabled, and then gets OnWindowEnter.
        windowStack.Pop();
        uiRootFrontMain.Pop();

        if (windowStack.Count > 0)
        {
            uiRootBack.Pop(false);
            uiRootFrontMain.Push(windowStack.Peek(), false);
        }
        if(windowStack.Count != 0)
        {
            UIWindowManager.GetInstance().GetWindow(windowStack.Peek()).OnWindowEnter();
        }
    }

    public void Replace(UIType type)
    {
        // Only the top is swapped. The window below stays on the back root, and no OnWindowExit or
        // OnWindowEnter hook is called.
        uiRootFrontMain.Replace(type);
        windowStack.Pop();
        windowStack.Push(type);
    }

    public void PopTo(UIType type)
    {
        // Push and PopTo call each other only across opposite Contains results, so this branch
        // ends in a plain push.
        if(!windowStack.Contains(type))
        {
            Push(type);
            return;
        }
        // The loop ends because type is known to be on the stack.
        while(GetCurrentUIType() !=type)
        {
            Pop();
        }
    }
    /// <summary>
    /// Http 弹出栈
    /// </summary>
    /// <param name="type"></param>
    public void HttpPush(UIType type)
    {
        if (httpWindowStack.Contains(type))
        {
            PopToHttp(type);
            return;
        }
        // Popups stack without moving or deactivating the ones below, which stay shown.
        uiRootHelp.Push(type);
        httpWindowStack.Push(type);
    }
    public void HttpPop()
    {
        httpWindowStack.Pop();
        uiRootHelp.Pop();
    }

    public void PopToHttp(UIType type)
    {
        if (!httpWindowStack.Contains(type))
        {
            HttpPush(type);
            return;
        }
        while (GetCurrentHTTPUIType() != type)
        {
            HttpPop();
        }
    }

    public UIType GetCurrentHTTPUIType()
    {
        if (httpWindowStack.Count > 0)
        {
            return httpWindowStack.Peek();
        }
        // UnKnown stands for an empty popup stack, as in GetCurrentUIType.
        return UIType.UnKnown;
    }

    public void Clear()
    {
        windowStack.Clear();
        uiRootFrontMain.Clear();
        uiRootBack.Clear();
        uiRootHelp.Clear();
        httpWindowStack.Clear();
    }

    public UIType GetCurrentUIType()
    {
        if(windowStack.Count>0)
        {
            return windowStack.Peek();
        }
        return UIType.UnKnown;
    }
}
