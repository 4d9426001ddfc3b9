/*
 * Maps each UIType to its prefab name under one resource folder, e.g. UIType.Setting gives
 * "UIInterface/Setting".
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ui窗口预设的资源路径定义
/// </summary>
public class UIResourceDefines
{
    //每个窗口名称对应预设路径 
    public static Dictionary<UIType, string> windowPrefabPathDic = new Dictionary<UIType, string>(){
        {UIType.StartGame, "StartGame"},
        {UIType.GameMenu, "GameMenu"},
        {UIType.Loading, "Loading"},
        {UIType.MapChoosePlane, "MapChoosePlane"},
        {UIType.ShopPlane, "ShopPlane"},
        {UIType.Setting, "Setting"},
        {UIType.MoreGame, "MoreGame"},
        {UIType.LeaderBoard, "LeaderBoard"},
        {UIType.SelfProfile, "SelfProfile"}
    };

    //UI预设资源父路径
    public static string UIRelativePath = "UIInterface/";
    public static string GetUIPrefabPath(UIType uiType)
    {
        // A type missing from the dictionary, such as UIType.UnKnown, throws KeyNotFoundException.
        return UIRelativePath + windowPrefabPathDic[uiType];
    }
}
