/*
 * A lazily created singleton that caches one window per UIType. GetWindow builds a window by
 * instantiating its prefab, wrapping it in a freshly instantiated panel prefab and linking the
 * two.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIWindowManager
{
    private static UIWindowManager instance;
    public static UIWindowManager GetInstance()
    {
        if(instance == null)
        {
            instance = new UIWindowManager();
            instance.allWindowDic = new Dictionary<UIType, UIBaseWindow>();
        }
        return instance;
    }

    //所有窗口脚本
    private Dictionary<UIType, UIBaseWindow> allWindowDic;
    public UIBaseWindow GetWindow(UIType uiType)
    {
        //存在UI则返回
        if (allWindowDic.ContainsKey(uiType) && (allWindowDic[uiType] != null))
        {
            return allWindowDic[uiType];
        }
        //如果被删除了，则删除键值对
        allWindowDic.Remove(uiType);
        //不存在则加载资源
        GameObject objPrefab = GameObject.Instantiate(ResourceManager.GetInstance().GetWindowPrefab(uiType));
        objPrefab.name = uiType.ToString();
        UIBaseWindow window = objPrefab.GetComponent<UIBaseWindow>();

        //创建Panel
        GameObject panelObj = GameObject.Instantiate(ResourceManager.GetInstance().GetUIWindowPanelPrefab());
        panelObj.name = uiType.ToString() + "Panel";
        // The new panel stays under no root until GameUIRoot.Push calls its OnEnter.
        window.transform.SetParent(panelObj.transform, false);
        panelObj.GetComponent<UIWindowPanel>().Init(window);
        window.InitUI(uiType, panelObj.GetComponent<UIWindowPanel>());
        allWindowDic.Add(uiType, window);
        return allWindowDic[uiType];
    }
}
