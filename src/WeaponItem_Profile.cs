/*
 * One weapon tile in a profile list. InitInfo fills the icon, name and colors from a WeaponItem,
 * and the buy button starts a real-money purchase. When the success event arrives, the item is
 * marked owned, saved with upload, and the tile is redrawn. InitInfo must run before any click or
 * purchase event reaches the tile, because both read _currentItem.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponItem_Profile : MonoBehaviour {

    /// <summary>
    /// Tint used for the icon, name and outline while the weapon is not owned. Owned weapons use
    /// white.
    /// </summary>
    public Color _unOwnedColor = Color.gray;
    Image _weaponIconImg;
    Text _weaponNameTxt;
    Button _buyBtn;

    Image _buyTipsAndPriceImg;
    bool _isOwnedWeapon;
    WeaponItem _currentItem;

    void Awake()
    {
        _weaponIconImg = GameUtility.FindDeepChild<Image>(gameObject, "Image_Weapon");
        _buyBtn = GameUtility.FindDeepChild<Button>(gameObject, "Button_Buy");
        _weaponNameTxt = GameUtility.FindDeepChild<Text>(gameObject, "Text_WeaponName");
        _buyTipsAndPriceImg = GameUtility.FindDeepChild<Image>(gameObject, "Image_CostMoney");
        EventTriggerListener.OnClickAddListener(_buyBtn, OnClickMoneyCostBuy);
    }

    void OnEnable() {
        // Listens only while enabled. Every enabled tile receives each success event and filters
        // it by product id.
        EventDispatcher.GetInstance().GetEventManagerInstance.AddEventListener<string>("On_GooglePlay_PurchaseSuccess", OnCostMoneySuccess);
    }

    void OnDisable() {
        EventDispatcher.GetInstance().GetEventManagerInstance.RemoveEventListener<string>("On_GooglePlay_PurchaseSuccess", OnCostMoneySuccess);
    }

    void OnCostMoneySuccess(string productId) {
        if (productId == _currentItem.productId) {
            PlayFabManager.instance.TriggerCustomEvent(Analytics.buyPackageWeapon + "_Profile_" + _currentItem.type.DisplayName);
            _currentItem.owned = true;
            WeaponManager.Instance.Save2File(true);
            InitInfo(_currentItem);
        }
    }

    public void InitInfo(WeaponItem weaponInfo) {
        _currentItem = weaponInfo;
        _isOwnedWeapon = _currentItem.owned;
        _weaponIconImg.sprite = _currentItem.whiteGunSprite;
        _weaponNameTxt.text = _currentItem.type.DisplayName;
        _weaponIconImg.color = _isOwnedWeapon ? Color.white : _unOwnedColor;
        _weaponNameTxt.color = _isOwnedWeapon ? Color.white : _unOwnedColor;
        // The outline tint is set only when the name text has an Outline component.
        if (_weaponNameTxt.GetComponent<Outline> () != null) {
            _weaponNameTxt.GetComponent<Outline> ().effectColor = _isOwnedWeapon ? Color.white : _unOwnedColor;
        }
        // The dollar-price badge shows only for unowned guns.
        _buyTipsAndPriceImg.gameObject.SetActive(_currentItem.isGun && !_isOwnedWeapon);
        if (_buyTipsAndPriceImg.gameObject.activeSelf) 
            _buyTipsAndPriceImg.gameObject.GetComponentInChildren<Text>().text = "$" + _currentItem.uPrice;
    }

    void OnClickMoneyCostBuy() {
        // Uses the ownership captured by InitInfo, so the button does nothing for an owned weapon.
        if (!_isOwnedWeapon && _currentItem.productId != null && _currentItem.productId != string.Empty) {
            PurchaseManage.instance.BuyProduct(_currentItem.productId);
        }
    }

    void Update()
    {

    }
}
