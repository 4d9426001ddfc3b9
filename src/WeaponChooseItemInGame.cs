/*
 * One weapon entry in the in-game picker. InitInfo fills the icon, name, colours and price for a
 * WeaponItem. The single button equips an owned weapon, or opens the shop for an unowned one that
 * has a product id. While enabled, the entry listens for purchase success. A matching product id
 * marks the weapon owned, saves, refreshes this entry and equips the weapon with ammo topped up.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponChooseItemInGame : MonoBehaviour
{
    private Image _weaponIconImg;
    private Text _weaponNameTxt;

    private Button _equipBtn;  // 可能是装备，也可能是购买
    private Image _buyTipsAndPriceImg;

    private bool _isOwnedWeapon;
    public Color _unOwnedColor = Color.gray;

    private WeaponItem _currentItem;

    void Awake()
    {
        _weaponIconImg = GameUtility.FindDeepChild<Image>(this.gameObject, "Image_Weapon");
        _equipBtn = GameUtility.FindDeepChild<Button>(this.gameObject, "Button_Buy");
        _weaponNameTxt = GameUtility.FindDeepChild<Text>(this.gameObject, "Text_WeaponName");
        _buyTipsAndPriceImg = GameUtility.FindDeepChild<Image>(this.gameObject, "Image_CostMoney");
        // The button passes false, so a plain click equips without the ammo top-up that only a
        // completed purchase requests.
        EventTriggerListener.OnClickAddListener<bool>(_equipBtn, OnClickEquipBuy, false);
    }

    void OnEnable()
    {
        // The entry listens only while enabled, so a purchase that finishes while it is inactive
        // does not update it.
        EventDispatcher.GetInstance().GetEventManagerInstance.AddEventListener<string>("On_GooglePlay_PurchaseSuccess", OnCostMoneySuccess);
    }

    void OnDisable()
    {
        EventDispatcher.GetInstance().GetEventManagerInstance.RemoveEventListener<string>(
                                        "On_GooglePlay_PurchaseSuccess", OnCostMoneySuccess);
    }

    public void InitInfo(WeaponItem weaponInfo)
    {
        _currentItem = weaponInfo;
        // Grenades count as owned by saved stock above zero and other weapons by their owned flag;
        // the weapon whose name matches TryWeaponName is also shown as owned.
        _isOwnedWeapon = _currentItem.isGrenade ?
            (ArchiveData.GetInstance().GetGrenadeNum() > 0) : _currentItem.owned;

        if(weaponInfo.type.DisplayName == WeaponManager.Instance.TryWeaponName()){
            _isOwnedWeapon = true;
        }

        _weaponIconImg.sprite = _currentItem.whiteGunSprite;

        _weaponNameTxt.text = _currentItem.type.DisplayName;

        _weaponIconImg.color = _isOwnedWeapon ? Color.white : _unOwnedColor;
        _weaponNameTxt.color = _isOwnedWeapon ? Color.white : _unOwnedColor;

        if (_weaponNameTxt.GetComponent<Outline>() != null)
        {
            _weaponNameTxt.GetComponent<Outline>().effectColor = _isOwnedWeapon ? Color.white : _unOwnedColor;
        }

        // The price tag shows only for guns that are not owned.
        _buyTipsAndPriceImg.gameObject.SetActive(_currentItem.isGun && !_isOwnedWeapon);

        if (_buyTipsAndPriceImg.gameObject.activeSelf)
        {
            // App-priced items show a PlayFabAB string looked up with a key built from the price
            // and Units.Coins; other items show the raw price.
            _buyTipsAndPriceImg.gameObject.GetComponentInChildren<Text>().text = _currentItem.isPriceAppType ? PlayFabAB.GetStringValue(_currentItem.price + Units.Coins) : _currentItem.price.ToString();
        }
    }

    /// <summary>
    /// 点击装备或者购买
    /// </summary>
    void OnClickEquipBuy(bool isBought = false)
    {
        if (_isOwnedWeapon)
        {
            // 拥有这把枪，装备这把枪
            GameManager.Instance._vp_player.FPPlayer.SetWeaponByName.Try(_currentItem.type.DisplayName);
            if (isBought)
            {
                // 枪可以给2个弹夹子弹
                int num = _currentItem.bulletNum;
                int clipNum = GameManager.Instance._vp_player.FPPlayer.CurrentWeaponClipCount.Get();
                int ammoNum = GameManager.Instance._vp_player.FPPlayer.CurrentWeaponAmmoCount.Get();
                // Ammo is topped up to bulletNum counting both player counts, e.g. bulletNum 60
                // with counts 20 and 10 adds 30; nothing is added when the counts already reach
                // bulletNum.
                if (num - ammoNum - clipNum > 0)
                {
                    GameManager.Instance.AddWeaponUnits(_currentItem, num - ammoNum - clipNum);
                }
            }

            WeaponChooseInGame.instance.HideChoosePlane();
        }
        else
        {
            // 没有这把枪，直接请求购买

            if (!_isOwnedWeapon && _currentItem.productId != null && _currentItem.productId != string.Empty && GameManager.Instance != null)
            {
                GameManager.Instance.OnClickBuyBtn();
            }
        }
    }

    /// <summary>
    /// 枪购买成功
    /// </summary>
    /// <param name="productId"></param>
    void OnCostMoneySuccess(string productId)
    {
        if (productId == _currentItem.productId)
        {
            PlayFabManager.instance.TriggerCustomEvent(Analytics.buyPackageWeapon + "_Game_" + _currentItem.type.DisplayName);
            if (_currentItem.isGrenade)
            {
                // The grenade count is set to the sold amount, not added to it.
                ArchiveData.GetInstance().SetGrenadeNum(_currentItem.grenadeBeSoldNum_Money);
                GameManager.Instance._weaponHandle.DealGrenadeState();
            }

            vp_WeaponHandler weaponHandle = GameObject.Find("Player").GetComponent<vp_WeaponHandler>();
            weaponHandle.UpdateWeaponItemState(_currentItem);

            _currentItem.owned = true;

            WeaponManager.Instance.Save2File(false);

            // InitInfo runs after ownership is updated, so _isOwnedWeapon is true and the
            // following OnClickEquipBuy(true) takes the equip branch and tops up the ammo.
            InitInfo(_currentItem);
            OnClickEquipBuy(true);
        }
    }

    void Update()
    {

    }
}
