/*
 * Menu panel that switches between a level map and a shop, starts the selected level and grants
 * reward-video coins. Awake finds the child controls by name, parks the shop two screen widths to
 * the right and wires every button. The map/shop buttons flip _currentShowMap and call
 * ChangeSelect, which slides the two panels with LeanTween. The play button fills in a default map
 * and level before pushing the loading window. A completed reward video credits the configured
 * amount and reports it through ShowTips, which auto-hides after three seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG;
using System;

public class GameMenuPlane: UIBaseWindow {
	public static GameMenuPlane Instance;

    public static bool lanuchAds;

    Button _backBtn;
	Button _playGameBtn;
	Button _mapBtn;
	Button _shopBtn;
    Button _rewardButton;
    RectTransform tips;

    ShopManager _shopManager;
    Levels _mapLevels;
    RectTransform LoadingT;
    private RectTransform oldShowTransform;
    private RectTransform currentShowTransform;
    /// <summary>
    /// True while the map is the visible panel; it starts true because Awake moves only the shop
    /// off screen.
    /// </summary>
    bool _currentShowMap=true;

    protected LTDescr tipsHandle;


	void Awake()
	{
		Instance=this;
        _backBtn = GameUtility.FindDeepChild<Button>(gameObject, "Button_Back");
        _playGameBtn = GameUtility.FindDeepChild<Button>(gameObject, "Button_Play");
		_mapBtn = GameUtility.FindDeepChild<Button>(gameObject, "BtnMap");
		_shopBtn = GameUtility.FindDeepChild<Button>(gameObject, "BtnShop");
        _rewardButton = GameUtility.FindDeepChild<Button>(gameObject, "RewardButton");

        _shopManager = GameUtility.FindDeepChild<ShopManager>(gameObject, "Shop");
        _mapLevels = GameUtility.FindDeepChild<Levels>(gameObject, "Map");

        tips = GameUtility.FindDeepChild(gameObject, "Tips").GetComponent<RectTransform>();

        if (_shopManager)
        {
            var oldShopTransform = _shopManager.gameObject.GetComponent<RectTransform>();

            // Shifts the shop two screen widths right so the map is the panel seen first;
            // ChangeSelect later slides it back to x = 0.
            oldShopTransform.anchoredPosition += new Vector2(Screen.width * 2, 0);
        }
        
		EventTriggerListener.OnClickAddListener (_backBtn,OnClickBackBtn);
		EventTriggerListener.OnClickAddListener (_playGameBtn,OnClickPlayBtn);
		EventTriggerListener.OnClickAddListener (_mapBtn,OnClickShowMapBtn);
		EventTriggerListener.OnClickAddListener (_shopBtn,OnClickShowShopBtn);
        EventTriggerListener.OnClickAddListener(_rewardButton, OnRewardClicked);
    }
		
	void OnClickBackBtn()
	{
		// Pops the top window, then pushes the start screen only if it is not already somewhere in
		// the window stack, so it is never stacked twice.
		UIMainController.GetInstance().Pop();
		if(!UIMainController.GetInstance().windowStack.Contains(UIType.StartGame))
			UIMainController.GetInstance().Push(UIType.StartGame);
	}

	void OnClickPlayBtn()
	{
        gmTerminator.gm.gmst_sendMsgToAndroid("u3dToJava_msg", 100.ToString());
	    // -1 means no map chosen yet; map 1 is the fallback.
	    if (GameValue.mapId == -1)
	    {
            GameValue.mapId = 1;
	    }
	    if (GameValue.level == -1)
	    {
            // With no level chosen, the player's current level on the chosen map is used.
            GameValue.level = Player.CurrentUser.GetSceneCurrentLevel(GameValue.mapId);
	    }
		UIMainController.GetInstance ().Push (UIType.Loading);
		// The loading window must be pushed first so GetWindow can return it; its LoadScene
		// coroutine runs on this component.
		StartCoroutine(UIWindowManager.GetInstance ().GetWindow (UIType.Loading).GetComponent<LoadingGame> ()
			.LoadScene (GameValue.s_CurrentSceneName));
	}

    void OnRewardClicked()
    {
        AdIronSourcesManager.instance.ShowRewardVideo(OnVideoCompleted);
    }

    void OnClickShowMapBtn()
	{
		if (!_currentShowMap) {
			_currentShowMap = true;
			ChangeSelect ();
		}
	}

	void OnClickShowShopBtn()
	{
        gmTerminator.gm.gmst_sendMsgToAndroid("u3dToJava_msg", 100.ToString());
		if (_currentShowMap) {
			_currentShowMap = false;
			ChangeSelect ();
		}
	}

    /// <summary>
    /// Swaps the two button sprites, then tweens the outgoing panel two screen widths left of its
    /// current x and the incoming one to x = 0 over 0.5 s. With a 1080 px screen, the first shop
    /// click moves the map 0 → -2160 and the shop 2160 → 0; returning to the map moves the shop 0 →
    /// -2160 and the map -2160 → 0.
    /// </summary>
    void ChangeSelect()
    {
        gmTerminator.gm.gmst_sendMsgToAndroid("u3dToJava_msg", 100.ToString());
        _mapBtn.GetComponent<Image>().sprite = ResourceManager.GetInstance().GetMapAndShopBtnSprite(_currentShowMap);
        _shopBtn.GetComponent<Image>().sprite = ResourceManager.GetInstance().GetMapAndShopBtnSprite(!_currentShowMap);

        if (_currentShowMap)
        {
            currentShowTransform = _mapLevels.gameObject.GetComponent<RectTransform>();
            oldShowTransform = _shopManager.gameObject.GetComponent<RectTransform>();
        }
        else
        {
            currentShowTransform = _shopManager.gameObject.GetComponent<RectTransform>();
            oldShowTransform = _mapLevels.gameObject.GetComponent<RectTransform>();
        }

        LeanTween.moveX(oldShowTransform, oldShowTransform.anchoredPosition.x - Screen.width * 2, 0.5f);
        LeanTween.moveX(currentShowTransform, 0, 0.5f);
    }

    void DisplayAds()
    {
        if (!lanuchAds)
        {
        }
    }

    private void OnVideoCompleted(bool completed)
    {
        if (completed)
        {
            // Passes the reward count negated to UseMoney, then reports the unnegated amount to
            // the player.
            ArchiveData.GetInstance().UseMoney(-GameConfig.watchVideoRewardNum);
            ShowTips("You got " + GameConfig.watchVideoRewardNum.ToString() + " !!!");
        }
    }

    public void ShowTips(string str)
    {
        // Does nothing when no "Tips" child was found.
        if (tips)
        {
            CommonUtils.SetChildText(tips, "Text", str);
            vp_Utility.Activate(tips.gameObject, true);

            // Cancelling the pending hide gives every new tip a full three seconds instead of
            // vanishing on the previous tip's timer.
            if (tipsHandle != null)
            {
                LeanTween.cancel(tipsHandle.id);
            }
            
            tipsHandle = LeanTween.delayedCall(3, ()=>
            {
                vp_Utility.Activate(tips.gameObject, false);
                // Clearing the handle stops a later ShowTips from cancelling a tween id that has
                // already finished.
                tipsHandle = null;
            });
        }
    }

    public void OnEnable()
    {
    }

    public void Update()
    {
        // Checked every frame, so the reward button appears as soon as a video is loaded and hides
        // when none is.
        _rewardButton.gameObject.SetActive(AdIronSourcesManager.instance.IsRewardVideoLoaded());
    }

    public void OnDisable()
    {
        Instance = null;
    }
}
