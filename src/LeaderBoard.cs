/*
 * Leaderboard window with two tabs, headshots and kills, drawn from data held by PlayFabManager. A
 * tab click marks that tab as current and hides the old rows. It then either asks for a download
 * and shows a spinning loading tip, or draws the cached list at once. When a download finishes,
 * On_OnPlayFabLeaderBoardChanged redraws whichever tab is current. Drawing fills the player's own
 * rank row, then a pool of LeaderBoardItem rows that grows to fit the list and is hidden between
 * redraws.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;
using LitJson;
using UnityEngine.EventSystems;

public class LeaderBoard : UIBaseWindow
{
    public static LeaderBoard Instance;

    private Image _titleImg;
    private Text _titleTxt;
    private Button _headShotBtn;
    private Button _killBtn;
    private Button _selfUpdateBtn;

    private Text _rankNumTxt;
    private Text _playerNameTxt;
    private Text _rankItemCountTxt;
    private Image _selfCountryImg;

    private Transform _downLoadLeaderBoardTips;
    private Transform _selfRankItem;
    private Transform _nullLeaderboardTips;

    private Transform _leaderBoardItemParent;
    /// <summary>
    /// Row template that CreateLeaderBoardItem clones for each new pooled row.
    /// </summary>
    [SerializeField]
    private LeaderBoardItem _leaderBoardItem;

    /// <summary>
    /// Pool of created rows in display order; it only grows, and rows beyond the current list stay
    /// hidden.
    /// </summary>
    private List<LeaderBoardItem> _allLeaderBoardItemList = new List<LeaderBoardItem>();
    /// <summary>
    /// Entries last drawn; reassigned only when PlayFabManager returns a non-empty list, so an
    /// empty result leaves the previous entries here but undrawn.
    /// </summary>
    private List<PlayFabPlayerInfo> _leaderBoardInfoList = new List<PlayFabPlayerInfo>();

    private Tweener _loadingTweener;

    private LeaderBoardType _currentLeaderBoardType;

    /// <summary>
    /// Per-tab guards set by the refresh button, so a second press does nothing until new data
    /// arrives or the window is re-enabled.
    /// </summary>
    private bool isUpdatingHeadshot;
    private bool isUpdatingKill;

    /// <summary>
    /// Resolves every child reference by name, so these names must match the children in the
    /// window's hierarchy; both tip panels start hidden.
    /// </summary>
    void Awake()
    {
        Instance = this;

        _titleImg = GameUtility.FindDeepChild<Image>(gameObject, "Image_TitleImage");
        _titleTxt = GameUtility.FindDeepChild<Text>(gameObject, "Text_Title");

        _headShotBtn = GameUtility.FindDeepChild<Button>(gameObject, "GloabalHeadShotBtn");
        _killBtn = GameUtility.FindDeepChild<Button>(gameObject, "GloabalKillShotBtn");
        _selfUpdateBtn = GameUtility.FindDeepChild<Button>(gameObject, "UpdateBtn");

        _rankNumTxt = GameUtility.FindDeepChild<Text>(gameObject, "Text_SelfRank");
        _playerNameTxt = GameUtility.FindDeepChild<Text>(gameObject, "Text_SelfName");
        _rankItemCountTxt = GameUtility.FindDeepChild<Text>(gameObject, "Text_SelfKillNum");

        _selfRankItem = GameUtility.FindDeepChild(gameObject, "SelfRankItem");
        _nullLeaderboardTips = GameUtility.FindDeepChild(gameObject, "NullLeaderboardTips");
        _downLoadLeaderBoardTips = GameUtility.FindDeepChild(gameObject, "DownLoadLeaderBoardTips");

        _leaderBoardItemParent = GameUtility.FindDeepChild(gameObject, "LeaderBoardItemContent");

        _selfCountryImg = GameUtility.FindDeepChild<Image>(gameObject, "Image_SelfCountry");

        _nullLeaderboardTips.gameObject.SetActive(false);
        _downLoadLeaderBoardTips.gameObject.SetActive(false);

        EventTriggerListener.OnClickAddListener(_headShotBtn, OnClickHeadShotBtn, true);
        EventTriggerListener.OnClickAddListener(_killBtn, OnClickKillBtn, true);
        EventTriggerListener.OnClickAddListener(_selfUpdateBtn, OnClickSelfUpdateBtn, true);

    }

    /// <summary>
    /// Resets both refresh guards and hides the self row until a tab draws it, then subscribes to
    /// three events that OnDisable removes by the same names and handlers.
    /// </summary>
    public void OnEnable()
    {
        isUpdatingHeadshot = false;
        isUpdatingKill = false;

        _selfRankItem.gameObject.SetActive(false);

        UpdateSelfInfo();

        EventDispatcher.GetInstance().GetEventManagerInstance.AddEventListener("On_OnPlayFabLeaderBoardChanged", OnLeaderBoardInfosChanged);
        EventDispatcher.GetInstance().GetEventManagerInstance.AddEventListener("On_OnPlayFabLoginSuccess", OnPlayFabLoginSuccess);

        EventDispatcher.GetInstance().GetEventManagerInstance.AddEventListener("On_OnSelfInfoChanged", UpdateSelfInfo);

    }


    public void OnDisable()
    {
        EventDispatcher.GetInstance().GetEventManagerInstance.RemoveEventListener("On_OnPlayFabLeaderBoardChanged", OnLeaderBoardInfosChanged);
        EventDispatcher.GetInstance().GetEventManagerInstance.RemoveEventListener("On_OnPlayFabLoginSuccess", OnPlayFabLoginSuccess);
        EventDispatcher.GetInstance().GetEventManagerInstance.RemoveEventListener("On_OnSelfInfoChanged", UpdateSelfInfo);
    }


    /// <summary>
    /// Reruns the current tab's handler after login, replacing the logged-out spinner with a
    /// download or the cached list; for any other type nothing happens.
    /// </summary>
    void OnPlayFabLoginSuccess()
    {
        if (PlayFabManager.instance.IsLoginedPlayFab)
        {
            if (_currentLeaderBoardType == LeaderBoardType.Kill)
                OnClickKillBtn();
            else if (_currentLeaderBoardType == LeaderBoardType.HeadShot)
                OnClickHeadShotBtn();
        }
    }


    /// <summary>
    /// Forces a fresh download for the current tab: raising that tab's download flag and clearing
    /// its cached info makes the tab handler take the download branch. Only
    /// OnLeaderBoardInfosChanged or OnEnable clears the guard again.
    /// </summary>
    void OnClickSelfUpdateBtn()
    {
        if (_currentLeaderBoardType == LeaderBoardType.HeadShot)
        {
            if (!isUpdatingHeadshot)
            {
                PlayFabManager.instance.isNeedDownLoadGlobaHeadShotLeaderboard = true;
                PlayFabManager.instance.ClearLeaderBoardInfo(_currentLeaderBoardType);
                OnClickHeadShotBtn();
            }
            isUpdatingHeadshot = true;
        }
        else if (_currentLeaderBoardType == LeaderBoardType.Kill)
        {
            if (!isUpdatingKill)
            {
                PlayFabManager.instance.isNeedDownLoadGlobaKillLeaderboard = true;
                PlayFabManager.instance.ClearLeaderBoardInfo(_currentLeaderBoardType);
                OnClickKillBtn();
            }
            isUpdatingKill = true;
        }
    }

    public void OnEnableChooseHeadShot()
    {
        OnClickHeadShotBtn();
    }

    /// <summary>
    /// Each time the window opens, it starts on the headshot tab.
    /// </summary>
    public override void OnWindowEnable()
    {
        OnEnableChooseHeadShot();
    }

    /// <summary>
    /// Only the selected tab is redrawn. Both guards are cleared, as the data that arrives may be
    /// the other tab's.
    /// </summary>
    void OnLeaderBoardInfosChanged()
    {
        isUpdatingHeadshot = false;
        isUpdatingKill = false;
        if (_currentLeaderBoardType == LeaderBoardType.HeadShot)
        {
            UpdateGlobalLeaderBoard();
        }
        else if (_currentLeaderBoardType == LeaderBoardType.Kill)
        {
            UpdateSelfCountryLeaderBoard();
        }
    }

    /// <summary>
    /// Hides the self row and old rows before choosing between a download and a cached draw, so
    /// rows from the other tab never show while loading.
    /// </summary>
    void OnClickHeadShotBtn()
    {
        _selfRankItem.gameObject.SetActive(false);

        _currentLeaderBoardType = LeaderBoardType.HeadShot;
        UpdateLeaderTypeBtnState();

        ClearItemInfo();

        // While logged out the spinner stays up; OnPlayFabLoginSuccess calls this handler again
        // once login completes.
        if (!PlayFabManager.instance.IsLoginedPlayFab)
        {
            _downLoadLeaderBoardTips.gameObject.SetActive(true);
            ShowLoadingAnimation();
            return;
        }

        // With the flag set, it requests the global list and waits for
        // On_OnPlayFabLeaderBoardChanged, which reaches UpdateGlobalLeaderBoard through
        // OnLeaderBoardInfosChanged.
        if (PlayFabManager.instance != null && PlayFabManager.instance.isNeedDownLoadGlobaHeadShotLeaderboard)
        {
            PlayFabManager.instance.DownloadGlobalLeaderBoard();

            _downLoadLeaderBoardTips.gameObject.SetActive(true);
            ShowLoadingAnimation();
        }
        else
        {
            UpdateGlobalLeaderBoard();
        }
    }

    /// <summary>
    /// Follows the same flow as the headshot tab, but the download and the draw use the
    /// self-country leaderboard.
    /// </summary>
    void OnClickKillBtn()
    {
        _selfRankItem.gameObject.SetActive(false);

        _currentLeaderBoardType = LeaderBoardType.Kill;
        UpdateLeaderTypeBtnState();

        ClearItemInfo();

        if (!PlayFabManager.instance.IsLoginedPlayFab)
        {
            _downLoadLeaderBoardTips.gameObject.SetActive(true);
            ShowLoadingAnimation();
            return;
        }

        if (PlayFabManager.instance != null && PlayFabManager.instance.isNeedDownLoadGlobaKillLeaderboard)
        {
            PlayFabManager.instance.DownloadSelfCountryLeaderBoard();

            _downLoadLeaderBoardTips.gameObject.SetActive(true);
            ShowLoadingAnimation();
        }
        else
        {
            UpdateSelfCountryLeaderBoard();
        }

    }

    /// <summary>
    /// Sets the title sprite and text for the tab, shows the first child's Image on the unselected
    /// tab button and hides it on the selected one.
    /// </summary>
    void UpdateLeaderTypeBtnState()
    {
        _titleImg.sprite = ResourceManager.GetInstance().GetLeaderBoardTitleImg(_currentLeaderBoardType == LeaderBoardType.HeadShot);
        _titleTxt.text = (_currentLeaderBoardType == LeaderBoardType.HeadShot) ? "Headshots" : "Kills";

        _killBtn.transform.GetChild(0).GetComponent<Image>().enabled = _currentLeaderBoardType != LeaderBoardType.Kill;
        _headShotBtn.transform.GetChild(0).GetComponent<Image>().enabled = _currentLeaderBoardType != LeaderBoardType.HeadShot;
    }

    /// <summary>
    /// Spins the loading tip's first child around Z, 360 degrees every 2 seconds, linearly and
    /// endlessly (-1 loops). Any running tween is killed and the rotation reset first, so repeated
    /// calls restart from zero instead of stacking; UpdateLeaderBoardType kills it when data is
    /// drawn.
    /// </summary>
    void ShowLoadingAnimation()
    {
        Transform loading = _downLoadLeaderBoardTips.GetChild(0);
        if (_loadingTweener != null)
        {
            _loadingTweener.Kill();
            loading.transform.localEulerAngles = Vector3.zero;
        }
        _loadingTweener = loading.GetComponent<RectTransform>().DORotate(new Vector3(0, 0, 360), 2f, RotateMode.LocalAxisAdd);
        _loadingTweener.SetEase(Ease.Linear);
        _loadingTweener.SetLoops(-1, LoopType.Restart);
    }

    /// <summary>
    /// Draws the headshot tab from PlayFabManager's cached list; fewer than one entry, or no
    /// manager, counts as empty.
    /// </summary>
    void UpdateGlobalLeaderBoard()
    {
        ShowSelfRank(LeaderBoardType.HeadShot);

        bool isNull = PlayFabManager.instance == null || PlayFabManager.instance.GetHeadShotLeadboardInfoList().Count < 1;

        if (!isNull)
        {
            _leaderBoardInfoList = PlayFabManager.instance.GetHeadShotLeadboardInfoList();
        }

        UpdateLeaderBoardType(isNull);
    }

    void UpdateSelfCountryLeaderBoard()
    {

        ShowSelfRank(LeaderBoardType.Kill);

        bool isNull = PlayFabManager.instance == null || PlayFabManager.instance.GetSelfCountryLeaderBoardInfoList().Count < 1;

        if (!isNull)
        {
            _leaderBoardInfoList = PlayFabManager.instance.GetSelfCountryLeaderBoardInfoList();
        }


        UpdateLeaderBoardType(isNull);
    }

    /// <summary>
    /// Ends the loading state, then either draws the rows or shows the empty tip with every row
    /// hidden.
    /// </summary>
    void UpdateLeaderBoardType(bool isNull)
    {
        if (_loadingTweener != null)
        {
            _loadingTweener.Kill();
        }

        _downLoadLeaderBoardTips.gameObject.SetActive(false);

        if (!isNull)
        {
            _nullLeaderboardTips.gameObject.SetActive(false);

            UpdateLeaderItemInfo();
        }
        else
        {
            _nullLeaderboardTips.gameObject.SetActive(true);
            ClearItemInfo();
        }
    }

    /// <summary>
    /// Grows the pool only by the shortfall, hides every row, then shows one row per entry with
    /// ranks counted from 1. Example: 12 entries and 8 pooled rows create 4 and show all 12; 5
    /// entries with 12 pooled create none and leave rows 6 to 12 hidden.
    /// </summary>
    void UpdateLeaderItemInfo()
    {
        int num = _leaderBoardInfoList.Count - _allLeaderBoardItemList.Count;
        if (num > 0)
        {
            CreateLeaderBoardItem(num);
        }
        ClearItemInfo();
        int index = 0;
        foreach (var info in _leaderBoardInfoList)
        {
            LeaderBoardItem item = _allLeaderBoardItemList[index];
            item.gameObject.SetActive(true);
            item.Init(info, index + 1);
            index++;
        }
    }

    /// <summary>
    /// Clones the template num times under the content parent; local position, scale and rotation
    /// are reset after SetParent so each clone sits in its parent's space.
    /// </summary>
    void CreateLeaderBoardItem(int num)
    {

        for (int i = 0; i < num; i++)
        {
            LeaderBoardItem item = Instantiate(_leaderBoardItem);
            item.gameObject.SetActive(true);
            item.transform.SetParent(_leaderBoardItemParent);
            item.gameObject.transform.localPosition = Vector3.zero;
            item.gameObject.transform.localScale = Vector3.one;
            item.gameObject.transform.localEulerAngles = Vector3.zero;

            _allLeaderBoardItemList.Add(item);
        }
    }

    /// <summary>
    /// Clears and hides every pooled row; rows are reused, not destroyed.
    /// </summary>
    void ClearItemInfo()
    {
        foreach (var item in _allLeaderBoardItemList)
        {
            item.Clear();
            item.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the self row and fills rank, name, count and flag from the matching self rank info. If
    /// that info is null, or the type is Null, the row stays visible with whatever text it held
    /// before.
    /// </summary>
    void ShowSelfRank(LeaderBoardType type)
    {
        _selfRankItem.gameObject.SetActive(true);

        switch (type)
        {
            case LeaderBoardType.Null:
                break;

            case LeaderBoardType.HeadShot:

                if (PlayFabManager.instance.GetSelfHeadShotRankInfo() != null)
                {
                    _rankNumTxt.text = PlayFabManager.instance.GetSelfHeadShotRankInfo()._rank + "";
                    _playerNameTxt.text = PlayFabManager.instance.GetSelfDisPlayName();
                    _rankItemCountTxt.text = PlayFabManager.instance.GetSelfHeadShotRankInfo()._maxRankItemCount + "";
                    string countryCode = ArchiveData.GetInstance().GetSelfCountryCode();

                    // The flag appears only for a country code that ResourceManager lists;
                    // otherwise the image is disabled so no earlier flag lingers.
                    if (ResourceManager.GetInstance().GetCountryCodeList().Contains(countryCode))
                    {
                        _selfCountryImg.enabled = true;
                        _selfCountryImg.sprite = ResourceManager.GetInstance().GetPlayerCountryImg(countryCode);
                    }
                    else
                    {
                        _selfCountryImg.enabled = false;
                    }
                }

                break;
            case LeaderBoardType.Kill:

                if (PlayFabManager.instance.GetSelfKillRankInfo() != null)
                {
                    _rankNumTxt.text = PlayFabManager.instance.GetSelfKillRankInfo()._rank + "";
                    _playerNameTxt.text = PlayFabManager.instance.GetSelfDisPlayName();
                    _rankItemCountTxt.text = PlayFabManager.instance.GetSelfKillRankInfo()._maxRankItemCount + "";
                    string countryCode = ArchiveData.GetInstance().GetSelfCountryCode();

                    if (ResourceManager.GetInstance().GetCountryCodeList().Contains(countryCode))
                    {
                        _selfCountryImg.enabled = true;
                        _selfCountryImg.sprite = ResourceManager.GetInstance().GetPlayerCountryImg(countryCode);
                    }
                    else
                    {
                        _selfCountryImg.enabled = false;
                    }
                }

                break;
        }

    }

    /// <summary>
    /// Refreshes only the name, both on enable and on On_OnSelfInfoChanged; rank and count wait for
    /// a tab redraw.
    /// </summary>
    void UpdateSelfInfo()
    {
        _playerNameTxt.text = PlayFabManager.instance.GetSelfDisPlayName();
    }

    void Update()
    {

    }
}
