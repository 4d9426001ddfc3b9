/*
 * Level-selection panel for one map. Awake builds one toggle per level, each in a shared
 * ToggleGroup. OnEnable subscribes to purchase success and, after a 0.02 s delay, widens the
 * layout for wide screens and picks a weapon for the try panel. If the saved map name changed,
 * that delayed step also broadcasts the selected map. OnChooseMap then marks unlocked levels,
 * selects one and shows unlock progress for locked maps. A locked map is unlocked by purchase or
 * reward video. Both paths store the map name in _buyMapName before calling UnlockMap. OnDisable
 * undoes the subscription and the polling started in OnEnable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MapLevelPlane : MonoBehaviour
{
    public static MapLevelPlane instance;

    /// <summary>
    /// Number of level toggles built; Awake overwrites this default from GameConfig.
    /// </summary>
    private int _eachMapLevel = 20;
    
    private Transform _lockTipsPlane;
    private Image _silderFillAmount;
    private Text _starTxtFillAmountNum;
    private Button _unLockMapBtn;
    private Button _watchBtn;
    private GameObject _levelTogglePrefab;
    private GridLayoutGroup _mapLevelGrid;
    private GridLayoutGroup _mapButtonGrid;
    private RectTransform _mapContent;
    private RectTransform _leftContent;

    public List<MapChooseBtn> _mapList = new List<MapChooseBtn>();
    private List<MapLevelToggle> _mapLevelList = new List<MapLevelToggle>();
    public bool isHasReward; //判断是否已经获得了奖励
    public TryWeaponPlane tryWeaponPlane; //试用武器面板
    private bool _isChangedWidth;
    public float middleLevelToRightPixelUnit = -35f;
    public float screenWidth = 1334f;
    private float _initScreenWidth = 1334f;
    private string _unlockProductId = "com.map.unlock";
    /// <summary>
    /// Name seen at the last OnEnable; the sentinel "null" differs from any saved name, so the
    /// first enable always broadcasts.
    /// </summary>
    private string _oldChooseMapName = "null";
    /// <summary>
    /// Map being bought; set by the two unlock click handlers and read by UnlockMap.
    /// </summary>
    private string _buyMapName = string.Empty;

    void Awake()
    {
        instance = this;
        _eachMapLevel = GameConfig.eachMapLevelCount;

        _mapLevelGrid = GameUtility.FindDeepChild<GridLayoutGroup>(gameObject, "MapLevelGrid");
        _levelTogglePrefab = ResourceManager.GetInstance().GetMapLevelToggle();
        _mapButtonGrid = GameUtility.FindDeepChild<GridLayoutGroup>(gameObject, "MapGrid");

        _lockTipsPlane = GameUtility.FindDeepChild(gameObject, "LevelLockedTips");
        _silderFillAmount = GameUtility.FindDeepChild<Image>(_lockTipsPlane.gameObject, "Image_SilderFillAmount");
        _starTxtFillAmountNum = GameUtility.FindDeepChild<Text>(_lockTipsPlane.gameObject, "Text_FillAmount");
        _unLockMapBtn = GameUtility.FindDeepChild<Button>(_lockTipsPlane.gameObject, "Button_UnlockMap");
        _watchBtn = GameUtility.FindDeepChild<Button>(_lockTipsPlane.gameObject, "Button_WatchAds");

        _mapContent = GameUtility.FindDeepChild<RectTransform>(gameObject, "MapLevelContent");
        _leftContent = GameUtility.FindDeepChild<RectTransform>(gameObject, "LeftContent");
       
        EventTriggerListener.OnClickAddListener(_unLockMapBtn,OnClickUnlockedMapBtn);
        EventTriggerListener.OnClickAddListener(_watchBtn, OnClickWatchBtn);

		InstantiateMapLevelToggle();
    }

    void OnEnable()
    {
        tryWeaponPlane.gameObject.SetActive(false);
        _unLockMapBtn.gameObject.SetActive(false);
        _unlockProductId = GameConst.GetInstance().mapProdutId;
        EventDispatcher.GetInstance().GetEventManagerInstance.AddEventListener<string>("On_GooglePlay_PurchaseSuccess", OnCostMoneySuccess);
        // Short delay before the layout and selection code runs.
        StartCoroutine(DelayTimeCallBack(() =>
        {
            DealMiddleContent();
            CheckIsHasCanTryWeapon();

            // Skips re-broadcasting when the saved map is unchanged since the last enable.
            if (_oldChooseMapName == ArchiveData.GetInstance().GetChooseMapName()) return;
            _oldChooseMapName = ArchiveData.GetInstance().GetChooseMapName();
            if (_oldChooseMapName == string.Empty)
            {
                EventDispatcher.GetInstance().GetEventManagerInstance.TriggerEvent<string>("On_OnSelectedMapChanged", _mapList[0].Mapname);//进来没有指定地图，赋值第一个地图
            }
            else
            {
                for (int i = 0; i < _mapList.Count; i++)
                {
                    if (_mapList[i].Mapname != _oldChooseMapName) continue;
                    EventDispatcher.GetInstance().GetEventManagerInstance.TriggerEvent<string>("On_OnSelectedMapChanged", _mapList[i].Mapname);
                    // Scrolls the map button list to the matching map's position.
                    SetMapGridPosition(i);
                }
            }
        }, 0.02f));

        // Polls every 0.2 s, starting after 0.1 s, until a reward is recorded or the panel is
        // disabled.
        InvokeRepeating("CheckRewardVideoState", 0.1f, 0.2f);
    }

    void CheckIsHasCanTryWeapon()
    { 
        List<WeaponItem> weapons = WeaponManager.Instance.weapons;
        WeaponItem tryWeaponData = null;
        string playerTryWeaponName = ArchiveData.GetInstance().GetPlayerTryWeaponName();
        
        Dictionary<int, WeaponItem> canBeTryWeaponData = new Dictionary<int, WeaponItem>();
        // Candidates are weapons after the first two that are not owned and are marked tryable,
        // keyed by weapon index.
        for(int i = 0; i < weapons.Count ;i++)
        {
            if (i != 0 && i != 1 && !weapons[i].owned)
            {
                if (weapons[i].isCanTryWeapon) canBeTryWeaponData.Add(i,weapons[i]);
            }
        }

        // With no candidate, weapon index 3 is added so the panel always has a weapon.
        if (canBeTryWeaponData.Count < 1)canBeTryWeaponData.Add(3,weapons[3]);//保底添加步枪

        WeaponItem canTryWeaponData = null;
        if (canBeTryWeaponData.Count > 0)
        {
            // Range with int bounds excludes the upper bound. With candidates at indices 4, 7 and
            // 9 it returns 0–2, and a roll of 1 selects weapon 7, the second entry enumerated.
            int randomWeapon = UnityEngine.Random.Range(0, canBeTryWeaponData.Count);
            int tempIndex = 0;
            foreach (var item in canBeTryWeaponData)
            {
                if (tempIndex == randomWeapon)
                {
                    canTryWeaponData = item.Value;
                }
                tempIndex++;

                // A candidate whose display name matches the saved try-weapon name is remembered
                // too.
                if (playerTryWeaponName == item.Value.type.DisplayName)
                {
                    tryWeaponData = item.Value;
                }
            }
        }

        // The saved weapon takes priority; otherwise the random pick is passed with false.
        if (tryWeaponData != null) tryWeaponPlane.SetTryWeaponIndex(tryWeaponData);
        else if (canTryWeaponData!=null)tryWeaponPlane.SetTryWeaponIndex(canTryWeaponData,false);
    }

    //想获得看视频的奖励
    void CheckRewardVideoState()
    {
        if (!isHasReward)
        {
            // While no reward has been received, the try-weapon panel is shown only when a reward
            // video is ready.
            tryWeaponPlane.gameObject.SetActive(AdIronSourcesManager.instance.IsRewardVideoLoaded());
        }
        else
        {
            CancelInvoke("CheckRewardVideoState");
        }
    }

    /// <summary>
    /// Runs once and only for widths over the 1334 design width. It splits the extra space so the
    /// left column grows and the map content shifts left. Example: width 1600, left 400, map 1000,
    /// offset -35. Delta = 200 and residual = (200 − 35) / 2 = 82.5. Left becomes 1600 − 1000 −
    /// 82.5 − 35 = 482.5 and the map x becomes −117.5.
    /// </summary>
    void DealMiddleContent()
    {
        if (screenWidth <= _initScreenWidth || _isChangedWidth) return;
        _isChangedWidth = true;
        float deltaWidth = screenWidth - _leftContent.GetComponent<RectTransform>().rect.width - _mapContent.GetComponent<RectTransform>().rect.width;
        float residuaelWidth = (deltaWidth - Math.Abs(middleLevelToRightPixelUnit)) / 2;

        float leftContentWidth = screenWidth - _mapContent.GetComponent<RectTransform>().rect.width - residuaelWidth - Math.Abs(middleLevelToRightPixelUnit);
        _leftContent.GetComponent<RectTransform>().sizeDelta = new Vector2(leftContentWidth, _leftContent.GetComponent<RectTransform>().sizeDelta.y);
        _mapContent.GetComponent<RectTransform>().anchoredPosition = new Vector2(middleLevelToRightPixelUnit - residuaelWidth, 0);
    }

    void OnDisable()
    {
        CancelInvoke("CheckRewardVideoState");
        // Removing the listener here matches the add in OnEnable, so re-enabling never registers
        // it twice.
        EventDispatcher.GetInstance().GetEventManagerInstance.RemoveEventListener<string>("On_GooglePlay_PurchaseSuccess", OnCostMoneySuccess);
    }

	void OnCostMoneySuccess(string productId)
	{
		// Only the map-unlock product triggers an unlock; other purchases are ignored here.
		if (productId == _unlockProductId) 
			UnlockMap();
	}

    void UnlockMap()
    {
        PlayFabManager.instance.TriggerCustomEvent(Analytics.unlockMapLevelPlane + "_" + _buyMapName);
        // Marks the map bought via _buyMapName, then broadcasts so listeners can refresh their
        // lock state.
        ArchiveData.GetInstance().SetIsUnLockedNum(_buyMapName, 1);
        EventDispatcher.GetInstance().GetEventManagerInstance.TriggerEvent("On_OnUnlockMapByCost");
    }

    void SetMapGridPosition(int mapIndex)
    {
        // Each map button step is 190 units with a -30 base: index 0 gives y = -30, index 2 gives
        // y = 350.
        _mapButtonGrid.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 190 * mapIndex - 30, 0);
    }

    void InstantiateMapLevelToggle()
    {
		// Toggles get 1-based level indices and share the grid's ToggleGroup, so at most one level
		// is selected.
		for (int i = 0; i < _eachMapLevel; i++) {
            GameObject levelToggleObj = Instantiate(_levelTogglePrefab);
            MapLevelToggle mapLevelToggle = levelToggleObj.GetComponent<MapLevelToggle>();
            ToggleGroup levelToggleGroup = _mapLevelGrid.transform.transform.GetComponent<ToggleGroup>();
            if (mapLevelToggle != null)
            {
                _mapLevelList.Add(mapLevelToggle);
                mapLevelToggle.MapLevelIndex = i + 1;
                mapLevelToggle._mapToggle.group = levelToggleGroup;
            }
            // Assigning parent keeps world placement, so z and scale are reset afterwards to fit
            // the grid.
            levelToggleObj.transform.parent = _mapLevelGrid.transform;
            levelToggleObj.transform.localPosition = new Vector3(levelToggleObj.transform.localPosition.x, levelToggleObj.transform.localPosition.y, 0);
            levelToggleObj.transform.localScale = Vector3.one;
		}
	}

    void OnClickUnlockedMapBtn()
    {
		_buyMapName=GameConst.GetInstance().currentMapName;
		PurchaseManage.instance.BuyProduct(_unlockProductId);
	}

    void OnClickWatchBtn()
    {
        _buyMapName = GameConst.GetInstance().currentMapName;

        AdIronSourcesManager.instance.ShowRewardVideo(isSuccess =>
        {
            if (isSuccess) UnlockMap();
        });
    }

    /// <summary>
    /// Persists the chosen map, refreshes every level toggle and selects one. If the map is locked,
    /// it also shows the unlock-progress panel.
    /// </summary>
    public void OnChooseMap(string mapName, int mapBgiLevel,bool isLocked)
    {

        Debug.Log("MAPDEBUG === " + mapName + "     mapName   ");
        _lockTipsPlane.gameObject.SetActive(false);

        ArchiveData.GetInstance().SetChooseMapName(mapName);

		GameConst.GetInstance ().currentMapName = mapName;

        int isCanPlaynum = ArchiveData.GetInstance().GetMapLevel(mapName);
        int playerChoose = -1;
        // One past the toggle count so the 1-based loop below covers every toggle.
        int maxLevelCount = _mapLevelList.Count + 1;


        if (LoadingOnces.Instance.isToNextLevel)
        {
            // "Next level" selects the following level, capped at maxLevelCount.
            playerChoose = LoadingOnces.Instance.currentLevel + 1;
            playerChoose = playerChoose <= maxLevelCount ? playerChoose : maxLevelCount;
            LoadingOnces.Instance.isToNextLevel = false;

        }

        // Checked after the next-level case, so a retry wins when both flags are set. Both flags
        // are cleared once consumed.
        if (LoadingOnces.Instance.isRetryCurrentLevel)
        {
            playerChoose = LoadingOnces.Instance.currentLevel;
            LoadingOnces.Instance.isRetryCurrentLevel = false;
        }

        if (isCanPlaynum > maxLevelCount)
        {
            isCanPlaynum = maxLevelCount;
        }

        // Levels past 20 sit on the lower half of the grid, so it is scrolled up 494 units.
        // Example: 40 toggles, 25 unlocked, no flag: the grid scrolls, toggle 25 turns on and
        // toggles 1–25 become interactable.
        if (playerChoose > 20 || (playerChoose == -1 && isCanPlaynum > 20))
        {
            _mapLevelGrid.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 494);
        }
        else
        {
            _mapLevelGrid.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        }

        for (int i = 1; i < maxLevelCount; i++)
        {

            // Selects the explicit choice when one exists, otherwise the highest unlocked level.
            if (i == isCanPlaynum && playerChoose == -1 || playerChoose != -1 && i == playerChoose)
            {
                _mapLevelList[i - 1].isOn = true;
            }

            _mapLevelList[i - 1].SetMapNowLevel(isCanPlaynum, mapBgiLevel,1);
        }

        if (isLocked)
        {
            _lockTipsPlane.gameObject.SetActive(true);
            _watchBtn.gameObject.SetActive(AdIronSourcesManager.instance.IsRewardVideoLoaded());
            int unLockNum = GameConst.GetInstance().DownMapIndexUnlockLevelNum(mapBgiLevel);
            // Progress = earned / half of (previous maps × levels per map). With map 3, 20 levels
            // and 12 earned: fill 12 / 20 = 0.6 and the text reads "12/20".
            _silderFillAmount.fillAmount = unLockNum / (((mapBgiLevel - 1) * _eachMapLevel) / 2f);
            _starTxtFillAmountNum.text = unLockNum + "/" + (mapBgiLevel - 1) * _eachMapLevel / 2;
        }

    }

    /// <summary>
    /// Waits in scaled time, so a zero timeScale holds the callback back.
    /// </summary>
    IEnumerator DelayTimeCallBack(Action callBack, float time)
    {
        yield return new WaitForSeconds(time);
        callBack();
    }

    void Update()
    {
    }
}
