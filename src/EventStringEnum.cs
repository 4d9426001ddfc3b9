/*
 * Holds the string codes used as EventManager keys, and publishers and subscribers must pass the
 * same constant. Listener lists are keyed by the string value, so two constants with equal values
 * would share one list and one delegate type.
 */
using UnityEngine;

public class EventStringEnum
{
    public const string OnSensitivityValueChanged = "ON_SENSITIVITY_VALUE_CHANGED_EVENT";
    public const string OnChooseMap = "ON_CHOOSE_MAP_EVENT";
    public const string OnVolumeChanged = "ON_VOLUME_CHANGED";
    /// <summary>
    /// ArchiveData.UseMoney triggers this with the previous balance, so its listeners must be
    /// Action&lt;int&gt;.
    /// </summary>
    public const string OnMoneyNumChanged = "ON_MONEYNUM_CHANGED";
    public const string OnPickUpWeaponItem = "ON_PICK_UP_WEAPON_ITEM";
    public const string OnPromotionAdsOn = "ON_Promotion_Ads_On";
    public const string OnGooglePlayPurchaseFailed = "On_GooglePlay_PurchaseFailed";
    public const string OnGooglePlayPurchaseSuccess = "On_GooglePlay_PurchaseSuccess";
    public const string OnPlayFabLeaderBoardChanged = "On_OnPlayFabLeaderBoardChanged";
    public const string OnLeaderboardPlayerInfoChanged = "On_OnLeaderboardPlayerInfoChanged";
    public const string OnPlayFabLoginSuccess = "On_OnPlayFabLoginSuccess";
    public const string OnPlayFabHeadDownloadSuccess = "On_OnPlayFabHeadDownloadSuccess";
    public const string OnSelfInfoChanged = "On_OnSelfInfoChanged";
    public const string OnUnlockMapByMoney = "On_OnUnlockMapByCost";
    public const string OnSelectedMapChanged = "On_OnSelectedMapChanged";
    public const string OnHighlyRecommentedDataDownload = "On_HighlyRecommentedData_DownLoad";
    public EventStringEnum()
    {

    }
}
