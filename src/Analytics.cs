/// <summary>
/// 相关事件统计的事件Key
/// </summary>
public class Analytics
{
    #region 变量Keys
    //观看激励视频广告     eg: Event_WatchRewardVideoAds=1123
    public static string watchRewardVideoAds = "Event_WatchRewardVideoAds";
    //观看激励视频广告成功   eg: Event_WatchVideoAdsSuccess=1123
    public static string watchVideoAdsSuccess = "Event_WatchVideoAdsSuccess";
    //游玩关卡    eg: Event_PlayMapLevel=1123
    public static string playMapLevel = "Event_PlayMapLevel";
    //游戏完成情况    eg: Event_PlayMapLevelSuccess=1123
    public static string playMapLevelSuccess = "Event_PlayMapLevelSuccess";
    //解锁武器情况    eg: Event_Buy_Shop=608808
    public static string shopBuyCostMoney = "Event_Buy_Shop";
    //解锁武器包    eg: Event_Buy_PackageWeapon=608808
    public static string buyPackageWeapon = "Event_Buy_PackageWeapon";
    //解锁关卡平面    eg: Event_Unlock_MapLevelPlane=1123
    public static string unlockMapLevelPlane = "Event_Unlock_MapLevelPlane";
    //开始游玩的关卡    eg: Event_Start_Play_Map_+x=1 x:mapLevel
    public static string startPlayMapEvent = "Event_Start_Play_Map_";
    //结束游玩的关卡    eg: Event_GameEnd_Play_Map_+x=1   x:mapLevel
    public static string endPlayMapEvent = "Event_GameEnd_Play_Map_";

    #endregion
}
