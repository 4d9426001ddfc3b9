/*
 * Game-wide settings shared through static fields: the reference aspect ratio, debug and
 * frame-rate switches, store links, and reward and map counts.
 */
using UnityEngine;

// Help:不需要实例化

public class GameConfig
{
    public GameConfig()
    {
    }

    //项目参考的屏幕宽高比
    public static readonly float standard_aspect = 1920f / 1080f;

    #region 代码段
    public static readonly bool isDebuged = true; // 是否是调试模式

    public static readonly bool isShowFps = false;
    public static readonly int targetFrameRate = 50;

    //系列Id
    private static readonly string s_iOSId = "YOUR_IOS_APP_ID";

    public static readonly string MoreGameAndroidUrl = "https://play.google.com/store/apps/dev?id=YOUR_DEVELOPER_ID";
    /// <summary>
    /// Static initializers run in textual order, so s_iOSId must stay declared above the two URLs
    /// that append it; otherwise they would be built from null.
    /// </summary>
    public static readonly string MoreGameIOSUrl = @"itms-apps://itunes.apple.com/app/id" + s_iOSId;

    public static readonly string RateGameAndroidUrl = "https://play.google.com/store/apps/developer?id=Sample+Studio";
    public static readonly string RateGameIosUrl = @"itms-apps://itunes.apple.com/app/id" + s_iOSId;
    #endregion

    public static readonly int watchVideoRewardNum = 1000;
    public static readonly int totalMapNum = 7;
    /// <summary>
    /// GameConst.CheckIsLocked uses half of this per earlier map to get its unlock threshold.
    /// </summary>
    public static readonly int eachMapLevelCount = 40;
    public static readonly int interAdsToVideoAdsPer = 3;

    public static readonly bool isShowCornerMark = false;

    // 缩放之后屏幕的真实宽度
    public static float realScreenWidth = 1334f;
}
