/*
 * The main lobby window. Awake wires its buttons and hides the map level panel, the blurred
 * background, the back button and the video button. Update sizes the bottom grid once a screen
 * width is known. The level panel, a MapLevelPlane, is opened by the map and play buttons or by
 * OnChooseMap events from map buttons. Those events store _currentMapIndex, which a later play
 * press checks for a lock before the scene loads. Event listeners are added in OnEnable and
 * removed in OnDisable.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MapChoosePlane :  UIBaseWindow , EventListener
{
    /// <summary>
    /// Assigned in Awake, so it refers to the instance that woke most recently.
    /// </summary>
    public static MapChoosePlane Instance;

    MapLevelPlane _mapLevelScr;
    public Button _backBtn;
    public Button _mapBtn;
    public Button _playBtn;
    public Button _shopBtn;
    public Button _rankBtn;
    public Button _settingBtn;
    public Button _videoRewardBtn;
    Button _rateBtn;
    public Button _lobbyBtn;
    Image _blurryImg;
    public GridLayoutGroup bottomGrid;
    /// <summary>
    /// Holds the map index from the latest OnChooseMap event, starting at 1. OnClickPlayGameBtn
    /// refuses to load while this map is locked.
    /// </summary>
    int _currentMapIndex = 1;
    public MapLevelPlane MapLevelScr
    {
        get
        {
            return _mapLevelScr;
        }
    }
    public Transform _topPlane;
    public Transform _bottomPlane;

    public Image _selfHeadImg;
    public Text _selfNameTxt;
    public Button _selfInfoBtn;
    public Image _countryBg;
    void Awake()
    {
        Instance = this;
        _rateBtn = GameUtility.FindDeepChild<Button>(this.gameObject, "ButtonRate");
        _blurryImg = GameUtility.FindDeepChild<Image>(this.gameObject, "Image_LevelBG");
        // These start hidden. AdsCheck shows the video button, and ShowMapChoosePlane or
        // OnChooseMapEvent show the level panel and blur.
        _videoRewardBtn.gameObject.SetActive(false);
        _blurryImg.gameObject.SetActive(false);
        _mapLevelScr = GameUtility.FindDeepChild<MapLevelPlane>(this.gameObject, "MapLevelChoose");
        _mapLevelScr.gameObject.SetActive(false);
        _backBtn.gameObject.SetActive(false);
        EventTriggerListener.OnClickAddListener(_backBtn, OnClickBcakBtn,true);
        EventTriggerListener.OnClickAddListener(_playBtn, OnClickPlayGameBtn,true);
        EventTriggerListener.OnClickAddListener(_mapBtn, OnClickMapBtn,true);
        EventTriggerListener.OnClickAddListener(_shopBtn, OnClickShopBtn,true);
        EventTriggerListener.OnClickAddListener(_rankBtn, OnClickRankBtn,true);
        EventTriggerListener.OnClickAddListener(_lobbyBtn, OnClickLobbyBtn,true);
        EventTriggerListener.OnClickAddListener(_settingBtn, OnClickSettingBtn,true);
        EventTriggerListener.OnClickAddListener(_videoRewardBtn, OnClickWatchVideoBtn,true);
        EventTriggerListener.OnClickAddListener(_rateBtn, onClickRateBtn,true);
        EventTriggerListener.OnClickAddListener(_selfInfoBtn, OnClickSelfInfoBtn,true);


        // A Button_MoreGame found anywhere below the window is deactivated. Failing that, a direct
        // child of that name is moved far off screen and destroyed.
        if (GameUtility.FindDeepChild<Button>(this.gameObject, "Button_MoreGame") != null)
        {
            Debug.Log("FENSAZA === this is Button_MoreGameIcon 0" + this.gameObject.name);
            GameUtility.FindDeepChild<Button>(this.gameObject, "Button_MoreGame").gameObject.SetActive(false);
        }
        else if ( base.transform.FindChild("Button_MoreGame")!=null)
        {
            Debug.Log("FENSAZA === this is Button_MoreGameIcon 1" + this.gameObject.name);
            base.transform.FindChild("Button_MoreGame").transform.localPosition = new Vector3(3000f, 3000f,3000f);
            GameObject.Destroy(base.transform.FindChild("Button_MoreGame").gameObject);
        }
    }
    /// <summary>
    /// Set once the grid has been sized, so the sizing in Update runs a single time.
    /// </summary>
    bool isInitWidth = false; 
    void Update()
    {
        // Polls every frame until LoadingOnces reports a non-zero width, then splits it into five
        // equal cells. A width of 1080 gives cells 216 wide with the height unchanged. The width
        // is also stored in GameConfig.realScreenWidth for the level panel.
        if (LoadingOnces.Instance.screenWidth != 0 && (!isInitWidth))
        {
            isInitWidth = true;
            bottomGrid.cellSize = new Vector2(LoadingOnces.Instance.screenWidth / 5, bottomGrid.cellSize.y);
            GameConfig.realScreenWidth = LoadingOnces.Instance.screenWidth;
        }

        // Escape turns Unity logging back on and opens the settings window.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Debug.unityLogger.logEnabled = true;

            Debug.Log("test22==");
            OnClickSettingBtn();
        }

        GameObject planeObject = this.gameObject;
        // Every frame, gmTerminator is handed a callback that reports the current scene and this
        // window's object.
        gmTerminator.gm.gmst_keydown(delegate ()
        {
            gmTerminator.gm.gmst_showNowSencen();
            gmTerminator.gm.gmst_getGameObjectScript(planeObject);
        });

    }
    void Start()
    {
        // AdsCheck starts its own two-second repeat here.
        AdsCheck();
        InitSelfInfo();

        // GameObject.Find returns null if UIRoot is absent, so a missing root or path throws
        // inside this try and is only logged.
        try
        {
            GameObject.Find("UIRoot").transform.Find("UIRootHelp/AdHighlyRecommented/RecommentedSonTrans").gameObject.SetActive(false);
        }
        catch (System.Exception ex)
        {
            Debug.Log("FENSAZA === error =" + ex);
        }
    }
    /// <summary>
    /// Runs callBack once after time seconds of scaled time. Unity stops the coroutine if this
    /// object is deactivated first.
    /// </summary>
    IEnumerator DelayTimeCallback(float time, System.Action callBack)
    {
        yield return new WaitForSeconds(time);
        callBack();
    }
    void OnEnable()
    {
        // Brings back the bottom plane that OnClickPlayGameBtn hides before a scene load.
        StartCoroutine(DelayTimeCallback(0.01f, ()=> { _bottomPlane.gameObject.SetActive(true); }));
        
        // Invoke looks up PlayMusic by name, so renaming that method silently stops the music.
        Invoke("PlayMusic", 0.5f);
        RegisterEvent();

        // When returning to play the next level or to retry, the level panel opens straight away.
        if (LoadingOnces.Instance.isToNextLevel || LoadingOnces.Instance.isRetryCurrentLevel )
        {
            ShowMapChoosePlane();
        }

        //如果刚进MainInterface 的时候弹出来下载需要时间，那么在下一帧时再用看有没有返回值
        StartCoroutine(DelayTimeCallback(0.1f, () => {
            Debug.LogError("OnEnable ShowHighRecommentedOnEnable  " + LoadingOnces.Instance.isShowAdsFromSettlement + " " + PlayFabManager.instance.isHighlyRecommentedDataAlreadyDownload);
            // Both flags must be true at the 0.1 s check. The settlement flag is cleared before
            // the interstitial shows, so it plays once. If the data is not downloaded yet, nothing
            // shows and the flag stays set for the next enable.
            if ( LoadingOnces.Instance.isShowAdsFromSettlement && PlayFabManager.instance.isHighlyRecommentedDataAlreadyDownload ) 
            {
                LoadingOnces.Instance.isShowAdsFromSettlement = false;

                AdIronSourcesManager.instance.ShowInterstitial(delegate ()
                {
                    // adHighlyRecommentedPlane is an inspector reference and may be unset.
                    if (adHighlyRecommentedPlane != null)
                    {
                        adHighlyRecommentedPlane.CheckIsShowAdHighlyRecommented(false);
                    }
                });
            }
        }));
    }
    void ShowHighRecommentedOnEnable()
    {
        
    }
    void OnDisable()
    {
        UnRegisterEvent();
    }
    public override void OnWindowEnter()
    {
        AudioManager.instance.PlayBackGroundMusic(MusicType.Music_MainInterface);
    }
    /// <summary>
    /// Also runs on OnSelfInfoChanged. The flag is hidden when the saved country code is not in
    /// ResourceManager's list.
    /// </summary>
    void InitSelfInfo()
    {
        _selfHeadImg.sprite = ResourceManager.GetInstance().GetHeadSprite(PlayFabManager.instance.GetHeadIconIndex());
        _selfNameTxt.text = PlayFabManager.instance.GetSelfDisPlayName();
        string countryCode = ArchiveData.GetInstance().GetSelfCountryCode();
        if (ResourceManager.GetInstance().GetCountryCodeList().Contains(countryCode))
        {
            _countryBg.enabled = true;
            _countryBg.sprite = ResourceManager.GetInstance().GetPlayerCountryImg(countryCode);
        }
        else
        {
            _countryBg.enabled = false;
        }
    }

    /// <summary>
    /// Acts only while the level panel is open, closing it together with the blur and the back
    /// button.
    /// </summary>
    void OnClickBcakBtn()
    {
        if (_mapLevelScr.gameObject.activeSelf)
        {
            _mapLevelScr.gameObject.SetActive(false);

            _blurryImg.gameObject.SetActive(false);
            _backBtn.gameObject.SetActive(false);
        }
    }
    public void OnClickShopBtn()
    {
        Debug.Log("test1==");
        // The blur stays on behind the shop, and the controller is cleared before the shop is
        // pushed onto it.
        ChangeBlurryImgState(true);
        HideMapChoosePlane();
        UIMainController.GetInstance().Clear();
       UIMainController.GetInstance().Push(UIType.ShopPlane);
    }
    void OnClickRankBtn()
    {
        try
        {
            gmTerminator.gm.gmst_sendMsgToAndroid("u3dToJava_msg", "20");
        }
        catch(System.Exception ex)
        {
            Debug.Log("gmst_sendMsgToAndroid=20=" + ex);
        }
    }
    /// <summary>
    /// Returns to the bare lobby: blur off, level panel hidden and the controller cleared.
    /// </summary>
    void OnClickLobbyBtn()
    {
        ChangeBlurryImgState(false);
        HideMapChoosePlane();
        UIMainController.GetInstance().Clear();
    }
    /// <summary>
    /// Play works in two steps. The first press opens the level panel. A press while the panel is
    /// open loads the chosen map's scene, unless _currentMapIndex is locked, in which case it does
    /// nothing.
    /// </summary>
    void OnClickPlayGameBtn()
    {
        if (_mapLevelScr.gameObject.activeSelf)
        {
            if (GameConst.GetInstance().CheckIsLocked(_currentMapIndex))
                return;
            _topPlane.gameObject.SetActive(false);
            _bottomPlane.gameObject.SetActive(false);
            UIMainController.GetInstance().Push(UIType.Loading);
           
            // The loading coroutine runs on this window's MonoBehaviour, after the top and bottom
            // planes are hidden and the Loading window is pushed.
            StartCoroutine(UIWindowManager.GetInstance().GetWindow(UIType.Loading).
                GetComponent<LoadingGame>().LoadScene(GameConst.GetInstance().GetSceneName()));
        }
        else
        {
            ShowMapChoosePlane();
        }
    }
    void OnClickMapBtn()
    {
        ShowMapChoosePlane();
    }
    /// <summary>
    /// The controller is cleared even when the panel is already open. The width is assigned before
    /// activation.
    /// </summary>
    void ShowMapChoosePlane()
    {
        if (UIMainController.GetInstance() != null)
        {
            UIMainController.GetInstance().Clear();
        }
        if (MapLevelScr.gameObject.activeSelf)
            return;
        MapLevelScr.screenWidth = GameConfig.realScreenWidth;
        MapLevelScr.gameObject.SetActive(true);
        ChangeBlurryImgState(true);
    }
    void HideMapChoosePlane()
    {
        MapLevelScr.gameObject.SetActive(false);
    }
    void ChangeBlurryImgState(bool isShow)
    {
        _blurryImg.gameObject.SetActive(isShow);
    }

    void OnClickSettingBtn()
    {
        UIMainController.GetInstance().Push(UIType.Setting);
    }
    void OnClickWatchVideoBtn()
    {
        PlayFabManager.instance.TriggerCustomEvent(Analytics.watchRewardVideoAds +"_MainInterface");
        if (AdIronSourcesManager.instance.IsRewardVideoLoaded())
        {
            // Runs only when a reward video is loaded. A completed view passes the negated reward
            // to UseMoney; a reward of 50 passes -50, and the tip announces 50 coins. An
            // unfinished view hides the button until AdsCheck re-evaluates it.
            AdIronSourcesManager.instance.ShowRewardVideo((bool isComplete) =>
            {
                if (isComplete)
                {

                    PlayFabManager.instance.TriggerCustomEvent(Analytics.watchVideoAdsSuccess + "_MainInterface");

                    ArchiveData.GetInstance().UseMoney(-GameConfig.watchVideoRewardNum);
                    GameUtility.GetInstance().CreateDoMoveTips("You Got " + GameConfig.watchVideoRewardNum + "Coins");
                }
                else
                {
                    _videoRewardBtn.gameObject.SetActive(false);
                }
            });
        }
    }
    void OnClickSelfInfoBtn()
    {
        try
        {
            gmTerminator.gm.gmst_sendMsgToAndroid("u3dToJava_msg", "22");
        }
        catch (System.Exception ex)
        {
            Debug.Log(gameObject.name + "=gmst_sendMsgToAndroid==needBack==theVideoBack==" + ex);
        }
    }

    void onClickRateBtn()
    {
        try
        {
            gmTerminator.gm.gmst_sendMsgToAndroid("u3dToJava_msg", "20");
        }
        catch (System.Exception ex)
        {
            Debug.Log(gameObject.name + "=gmst_sendMsgToAndroid==needBack==20==" + ex);
        }

    }

    /// <summary>
    /// Reschedules itself every two seconds from the first call in Start. The video button stays
    /// visible only while a reward video is loaded.
    /// </summary>
    void AdsCheck()
    {
        Invoke("AdsCheck", 2);
        _videoRewardBtn.gameObject.SetActive(AdIronSourcesManager.instance.IsRewardVideoLoaded());
    }
    /// <summary>
    /// Handles OnChooseMap from map buttons. It opens the level panel without touching the blur,
    /// passes the lock flag on, and records the index for the check at play time.
    /// </summary>
    void OnChooseMapEvent(string mapName,int mapIndex,bool isLocked)
    {
        MapLevelScr.screenWidth = GameConfig.realScreenWidth;
        MapLevelScr.gameObject.SetActive(true);
        MapLevelScr.OnChooseMap(mapName,mapIndex,isLocked);
        _currentMapIndex = mapIndex;
    }
    void PlayMusic()
    {
        AudioManager.instance.PlayBackGroundMusic(MusicType.Music_MainInterface);
    }
    /// <summary>
    /// Paired with UnRegisterEvent; removal must use the same method groups for the listeners to
    /// match.
    /// </summary>
    public void RegisterEvent()
    {
        EventDispatcher.GetInstance().GetEventManagerInstance.AddEventListener<string,int,bool>(EventStringEnum.OnChooseMap, OnChooseMapEvent);
        EventDispatcher.GetInstance().GetEventManagerInstance.AddEventListener(EventStringEnum.OnSelfInfoChanged, InitSelfInfo);
        EventDispatcher.GetInstance().GetEventManagerInstance.AddEventListener(EventStringEnum.OnHighlyRecommentedDataDownload, ShowHighRecommentedOnEnable);

    }
    public void UnRegisterEvent()
    {
        EventDispatcher.GetInstance().GetEventManagerInstance.RemoveEventListener<string, int, bool> (EventStringEnum.OnChooseMap, OnChooseMapEvent);
        EventDispatcher.GetInstance().GetEventManagerInstance.RemoveEventListener(EventStringEnum.OnSelfInfoChanged, InitSelfInfo);
        EventDispatcher.GetInstance().GetEventManagerInstance.RemoveEventListener(EventStringEnum.OnHighlyRecommentedDataDownload, ShowHighRecommentedOnEnable);

    }

    /// <summary>
    /// May be null; the interstitial callback in OnEnable checks it.
    /// </summary>
    public AdHighlyRecommented  adHighlyRecommentedPlane;

    /// <summary>
    /// Grants the same analytics event, coins and tip as a completed video in OnClickWatchVideoBtn.
    /// The str argument is not read.
    /// </summary>
    public void theVideoBack(string str)
    {
        PlayFabManager.instance.TriggerCustomEvent(Analytics.watchVideoAdsSuccess + "_MainInterface");

        ArchiveData.GetInstance().UseMoney(-GameConfig.watchVideoRewardNum);
        GameUtility.GetInstance().CreateDoMoveTips("You Got " + GameConfig.watchVideoRewardNum + "Coins");
    }
}
