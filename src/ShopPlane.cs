/*
 * Weapon shop window that shows one item at a time from WeaponManager's list, chosen by
 * currentIndex. Each item can be bought with in-game money or as a real-money product through
 * PurchaseManage. Coin purchases complete at once in OnClickBuyGunBtn. Real-money purchases finish
 * in OnCostMoneySuccess when the dispatcher raises On_GooglePlay_PurchaseSuccess, and that
 * listener is held only while the window is enabled. Both paths mark the item owned, add grenades
 * for grenade items, save through WeaponManager with cloud upload, and redraw through
 * UpdateItemDisplay.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 武器商店
/// </summary>
public class ShopPlane : UIBaseWindow {
    /// <summary>
    /// Index into _weaponItemsList of the item on display. The prev and next handlers never leave
    /// it at 1.
    /// </summary>
    int currentIndex = 0;

    /// <summary>
    /// Star images for the power rating. UpdateItemDisplay reads the first three, so the list needs
    /// at least three entries.
    /// </summary>
    public List<Image> _gunStarList = new List<Image>();

    Button _backBtn;
    Button _buyBtn;
    Button _costMoneyBuyBtn;
    Button _nextBtn;
    Button _upBtn;
    Button _videoBtn;
    Button _videoBtn2;
    Image _gunIcon;
    Text _gunName;
    Text _gunPrice;
    Text _gunCostMoneyPrice;
    Image _grenadeNumImg;
    Toggle _weaponToggle;
    Toggle _coinToggle;
    GameObject _weaponShopContent;
    GameObject _coinShopContent;
    Text _weaponDes;
    WeaponItem _currentItem;
    Text _costMoneyAddNumTxt;
    Text _costCoinAddNumTxt;
    protected LTDescr tipsHandle;
    /// <summary>
    /// Start replaces this with the list WeaponManager holds, so ownership set here lands on the
    /// same WeaponItem objects the manager saves.
    /// </summary>
    List<WeaponItem> _weaponItemsList = new List<WeaponItem>();

    void Awake()
    {
        _backBtn = GameUtility.FindDeepChild<Button>(gameObject, "Button_Back");
        _buyBtn = GameUtility.FindDeepChild<Button>(gameObject, "Button_Buy");
        _nextBtn = GameUtility.FindDeepChild<Button>(gameObject, "Button_Next");
        _upBtn = GameUtility.FindDeepChild<Button>(gameObject, "Button_Up");
        _videoBtn = GameUtility.FindDeepChild<Button>(gameObject, "Button_Video");
        _videoBtn2 = GameUtility.FindDeepChild<Button>(gameObject, "Button_Video2");
        _gunIcon = GameUtility.FindDeepChild<Image>(gameObject,"Image_WeaponIcon");
        _weaponShopContent = GameUtility.FindDeepChild(gameObject, "WeaponShopContent").gameObject;
        _coinShopContent = GameUtility.FindDeepChild(gameObject, "CoinShopContent").gameObject;
        _gunName = GameUtility.FindDeepChild<Text>(gameObject, "Text_GunName");
        _gunPrice =GameUtility.FindDeepChild<Text>(gameObject,"Text_Price");
        _weaponToggle = GameUtility.FindDeepChild<Toggle>(gameObject, "ShopToggle1");
        _coinToggle = GameUtility.FindDeepChild<Toggle>(gameObject, "ShopToggle2");
        _weaponDes = GameUtility.FindDeepChild<Text>(gameObject, "Text_WeaponDes");
        _costCoinAddNumTxt = GameUtility.FindDeepChild<Text>(gameObject, "Text_CostCoinAddNum");
        _costMoneyAddNumTxt = GameUtility.FindDeepChild<Text>(gameObject, "Text_CostMoneyAddNum");
        _grenadeNumImg = GameUtility.FindDeepChild<Image>(gameObject, "Image_Grenade");
        _costMoneyBuyBtn = GameUtility.FindDeepChild<Button>(gameObject, "Button_Buy_Cost");
        _gunCostMoneyPrice = GameUtility.FindDeepChild<Text>(gameObject, "Text_Price_Cost");
        EventTriggerListener.OnClickAddListener(_backBtn, OnClickBackBtn);
        EventTriggerListener.OnClickAddListener(_buyBtn, OnClickBuyGunBtn);
        EventTriggerListener.OnClickAddListener(_costMoneyBuyBtn, OnClickMoneyCostBuy);
        EventTriggerListener.OnClickAddListener(_nextBtn, OnNextClicked);
        EventTriggerListener.OnClickAddListener(_upBtn, OnPrevClicked);
        EventTriggerListener.OnClickAddListener(_videoBtn, OnClickVideoRewardBtn);
        EventTriggerListener.OnClickAddListener(_videoBtn2, OnClickVideoRewardBtn2);
        EventTriggerListener.OnToggleValueChangedListener(_weaponToggle, ShopToggleOn);
        EventTriggerListener.OnToggleValueChangedListener(_coinToggle, ShopToggleOn);
    }

    void Start()
    {
        // Start runs after the first OnEnable, so the list is empty until this line.
        // WeaponManager.Instance must already be set by its own Awake.
        _weaponItemsList = WeaponManager.Instance.weapons;
        UpdateItemDisplay();
    }

    void OnEnable() {
        // Syncs the weapon content panel with the toggle state each time the window opens.
        ShopToggleOn(true);
        EventDispatcher.GetInstance().GetEventManagerInstance.AddEventListener<string>("On_GooglePlay_PurchaseSuccess", OnCostMoneySuccess);
    }

    void OnDisable() {
        EventDispatcher.GetInstance().GetEventManagerInstance.RemoveEventListener<string>("On_GooglePlay_PurchaseSuccess", OnCostMoneySuccess);
    }

    void OnCostMoneySuccess(string productId) {
        // WeaponItem_Profile listens to the same event, so each listener acts only when the id
        // matches its own current item.
        if (productId == _currentItem.productId) {
            // The analytics name records where the purchase happened: main interface if a
            // UIMainController exists, settlement if the game has ended, otherwise in game.
            if (UIMainController.GetInstance() != null) {
                PlayFabManager.instance.TriggerCustomEvent(Analytics.shopBuyCostMoney + "_MainInterface_" + _currentItem.type.DisplayName);
            } else if (GameConst.GetInstance().isGameEnd) {
                PlayFabManager.instance.TriggerCustomEvent(Analytics.shopBuyCostMoney + "_Settlement_" + _currentItem.type.DisplayName);
            } else {
                PlayFabManager.instance.TriggerCustomEvent(Analytics.shopBuyCostMoney + "_InGame_" + _currentItem.type.DisplayName);
            }
            // A grenade purchase adds grenadeBeSoldNum_Money to the saved count, so 3 held plus 10
            // gives 13.
            if (_currentItem.isGrenade) {
                int num = ArchiveData.GetInstance().GetGrenadeNum() + _currentItem.grenadeBeSoldNum_Money;
                ArchiveData.GetInstance().SetGrenadeNum(num);
            }
            _currentItem.owned = true;
            WeaponManager.Instance.Save2File(true);
            UpdateItemDisplay();
        }
    }

    void ShopToggleOn(bool isOn) {
        // Both toggles route here and the argument is ignored. The weapon panel follows
        // _weaponToggle.isOn whichever toggle changed.
        _weaponShopContent.gameObject.SetActive(_weaponToggle.isOn);
    }

    void OnClickVideoRewardBtn() {
    }

    void OnClickVideoRewardBtn2() {
    }
    
    void UpdateItemDisplay()
    {
        // Requires a non-empty list with currentIndex in range. The null check below only covers a
        // null entry.
        _currentItem = _weaponItemsList[currentIndex];
        if (_currentItem != null) {
            UpdateWeponDes();
            _gunName.text = _currentItem.type.DisplayName;
            // Builds a new sprite from the full icon texture of the item type on every redraw,
            // with the pivot at the bottom-left corner.
            _gunIcon.sprite = Sprite.Create(_currentItem.type.Icon, new Rect(0, 0, _currentItem.type.Icon.width, _currentItem.type.Icon.height), Vector2.zero);

            // Items that are not guns update only the name, icon and description. The price and
            // buy controls keep what the previous item set.
            if (_currentItem.isGun) {
                bool isGrenade = _currentItem.isGrenade;
                // Grenades can always be bought again. Other guns show the coin buy button only
                // while they are not owned.
                bool isShowBuyBtn = isGrenade ? true : !_currentItem.owned;
                // Lights one star per power point, so power 2 enables stars 0 and 1 and disables
                // star 2.
                for (int i = 1; i < 4; i++) {
                    _gunStarList[i - 1].enabled = _currentItem.power >= i;
                }
                _buyBtn.gameObject.SetActive(isShowBuyBtn);
                // The real-money buy button is always hidden here, though the dollar price text is
                // still filled in.
                _costMoneyBuyBtn.gameObject.SetActive(false);
                _gunPrice.text = string.Empty + _currentItem.price;
                _gunCostMoneyPrice.text = "$ " + _currentItem.uPrice;
                _costCoinAddNumTxt.gameObject.SetActive(isGrenade);
                _costMoneyAddNumTxt.gameObject.SetActive(isGrenade);
                _grenadeNumImg.gameObject.SetActive(isGrenade);
                _grenadeNumImg.GetComponentInChildren<Text>().text = "X" + ArchiveData.GetInstance().GetGrenadeNum();
                _costCoinAddNumTxt.text = "+ " + _currentItem.grenadeBeSoldNum_Money;
                _costMoneyAddNumTxt.text = "+ " + _currentItem.grenadeBeSoldNum_Money;
            }
        }
    }

    void UpdateWeponDes() {
        _weaponDes.text = string.Empty;
        // A weapon with no entry under its display name keeps an empty description.
        if (GameConst.GetInstance().WeaponMessageDeci.ContainsKey(_currentItem.type.DisplayName)) {
            // Languages not listed fall back to the English text.
            switch (LoadingOnces.Instance.currentGameLanguage) {
                case GameLanguage.English:
                    _weaponDes.text = GameConst.GetInstance().WeaponMessageDeci[_currentItem.type.DisplayName].english_Des;
                    break;
                case GameLanguage.ChineseSimplified:
                    _weaponDes.text = GameConst.GetInstance().WeaponMessageDeci[_currentItem.type.DisplayName].chinese_Des;
                    break;
                case GameLanguage.ChineseTraditional:
                    _weaponDes.text = GameConst.GetInstance().WeaponMessageDeci[_currentItem.type.DisplayName].chinese_Des_Tra;
                    break;
                case GameLanguage.Japanese:
                    _weaponDes.text = GameConst.GetInstance().WeaponMessageDeci[_currentItem.type.DisplayName].japanese_Des;
                    break;
                case GameLanguage.Portuguese:
                    _weaponDes.text = GameConst.GetInstance().WeaponMessageDeci[_currentItem.type.DisplayName].portuguese_Des;
                    break;
                default:
                    _weaponDes.text = GameConst.GetInstance().WeaponMessageDeci[_currentItem.type.DisplayName].english_Des;
                    break;
            }
            
        }
    }

    void OnClickMoneyCostBuy() {
        // Items with no product id cannot be bought for real money. A purchase started here
        // completes later in OnCostMoneySuccess.
        if (_currentItem.productId != null && _currentItem.productId != string.Empty) {
            PurchaseManage.instance.BuyProduct(_currentItem.productId);
        }
    }

    void OnClickBuyGunBtn() {
        if (_currentItem == null) return;
        // Owned items that are not grenades are not sold twice, while grenades stay purchasable.
        if (_currentItem.owned && !_currentItem.isGrenade) return;
        // Equal money is enough, so 500 coins buys an item priced at 500.
        if (ArchiveData.GetInstance().GetPlayerMoney() >= _currentItem.price) {
            if (_currentItem.isGrenade) {
                int num = ArchiveData.GetInstance().GetGrenadeNum() + _currentItem.grenadeBeSoldNum_Money;
                ArchiveData.GetInstance().SetGrenadeNum(num);
            }

            ArchiveData.GetInstance().UseMoney(_currentItem.price);
            _currentItem.owned = true;
            WeaponManager.Instance.Save2File(true);
            UpdateItemDisplay();
        } else {
            // Too little money shows a localized tip, falling back to English for languages not
            // listed.
            switch (LoadingOnces.Instance.currentGameLanguage) {
                case GameLanguage.English:
                    ShowTips("Not enough money!!");
                    break;
                case GameLanguage.ChineseSimplified:
                    ShowTips("金币不足");
                    break;
                case GameLanguage.ChineseTraditional:
                    ShowTips("金幣不足");
                    break;
                case GameLanguage.Japanese:
                    ShowTips("金貨がない");
                    break;
                case GameLanguage.Portuguese:
                    ShowTips("Dinheiro insuficiente!!");
                    break;
                default:
                    ShowTips("Not enough money!!");
                    break;
            }
        }
    }

    public void ShowTips(string str) {
        GameUtility.GetInstance().CreateDoMoveTips(str);
    }
    
    void OnClickBackBtn()
    {
        // Inside the main interface the window is popped from the UI controller. Elsewhere the
        // time scale is reset to 1 before the window hides.
        if(UIMainController.GetInstance()!=null)
        {
            UIMainController.GetInstance().Pop();
        }
        else
        {
            Time.timeScale = 1;
            gameObject.SetActive(false);
        }
    }
    
    public void OnPrevClicked()
    {
        // Stepping back wraps from 0 to the last index and jumps from 1 to 0. With five items, 2
        // goes to 0 and 0 goes to 4.
        currentIndex--;
        if (currentIndex < 0) {
            currentIndex = _weaponItemsList.Count - 1;
        }
        currentIndex = currentIndex == 1 ? 0 : currentIndex;
        UpdateItemDisplay();
    }
    
    public void OnNextClicked()
    {
        // Stepping forward wraps past the end to 0 and jumps from 1 to 2. With five items, 0 goes
        // to 2 and 4 goes to 0.
        currentIndex++;
        if (currentIndex >= _weaponItemsList.Count) {
            currentIndex = 0;
        }
        currentIndex = currentIndex == 1 ? 2 : currentIndex;
        UpdateItemDisplay();
    }
}
