/*
 * Signs the device into PlayFab under its unique device id and then drives the game's PlayFab
 * traffic: leaderboard reads and writes, player profile and display name, publisher data, title
 * data, analytics events and Google Play receipt checks. Login success starts the chain.
 * PlayFabLoginResult stores the LoginResult, sets IsLoginedPlayFab and fires the rank, profile,
 * saved-data and title-data requests, and many later methods read _loginResult.PlayFabId, so they
 * need login to have finished. Replies arrive through callbacks, are cached in fields such as the
 * two leaderboard dictionaries and the self rank infos, and are announced as named events through
 * EventDispatcher. Local copies are kept in ArchiveData, and image downloads run as coroutines on
 * this MonoBehaviour.
 */
using UnityEngine;
using System.Collections;
using PlayFab.ClientModels;
using PlayFab;
using System.Collections.Generic;
using System;
using UnityEngine.SceneManagement;


public class PlayFabManager : MonoBehaviour
{
    private delegate int DelLambda(int i1,int i2);

    /// <summary>
    /// Set in Awake, so other components reach the component as PlayFabManager.instance; a later
    /// Awake on a second copy would replace the reference.
    /// </summary>
    public static PlayFabManager instance;

    /// <summary>
    /// Row count asked for in one GetLeaderboard call; GetPlayerLeaderBoardResult also drops any
    /// rank above 100, so the cache holds at most this many rows per board.
    /// </summary>
    int maxDownloadNum = 100;

    /// <summary>
    /// Stays null until login succeeds, so code that reads PlayFabId from it must run after
    /// PlayFabLoginResult.
    /// </summary>
    LoginResult _loginResult;
    /// <summary>
    /// Guards the write paths: UpdatePlayerStatistics, UpdateUserPublisherData_Client and
    /// TriggerPlayfabCustomEvent return early while it is false.
    /// </summary>
    bool _isLoginedPlayFab = false;
    public bool IsLoginedPlayFab
    {
        get
        {
            return _isLoginedPlayFab;
        }
        private set
        {
            _isLoginedPlayFab = value;
        }
    }

    /// <summary>
    /// Set to ArchiveData's local saved version each time a publisher-data write succeeds.
    /// </summary>
    [HideInInspector]
    public int playfabDataSavedVersion;

    [HideInInspector]
    public string csPlayerData= "CSPlayerData";

    /// <summary>
    /// Set true once the player's own publisher data has been fetched, just before it is handed to
    /// GamePlayData.
    /// </summary>
    [HideInInspector]
    public bool isFirstDownDownData = false;

    /// <summary>
    /// Country codes from the "UnityAdsFirstCountryCode" title data; entries are appended each time
    /// title data arrives, and this class never clears the list.
    /// </summary>
    public List<string> unityAdsFirstList = new List<string>();

    /// <summary>
    /// The need flags start true and become false when a board's rows arrive; the downloading flags
    /// are set by the Download methods and cleared on the same reply. A failed request only logs,
    /// so both stay as they were.
    /// </summary>
    public bool isNeedDownLoadGlobaHeadShotLeaderboard = true;
    public bool isNeedDownLoadGlobaKillLeaderboard = true;
    public bool isDownLoadingGlobalHeadShotLeaderBoard = false;
    public bool isDownLoadingGlobalKillLeaderBoard = false;

    /// <summary>
    /// The two "_MaxNum" boards are the live ones: this class writes totals to them and reads ranks
    /// from them.
    /// </summary>
    private string _globardHeadShotLeaderBoardName = "GlobalHeadShotLeaderboard_MaxNum";
    private string _globardKillLeaderBoardName = "GlobalKillLeaderboard_MaxNum";

    /// <summary>
    /// Older boards, read only while ArchiveData says the one-time merge has not run; their values
    /// are summed into the live boards by UpdateOldPlayerLeaderboardNum.
    /// </summary>
    private string _fristGlobardHeadShotLeaderBoardName = "GlobalHeadShotLeaderboard";
    private string _fristGlobardKillLeaderBoardName = "GlobalKillLeaderboard";
    private string _secondGlobardHeadShotLeaderBoardName = "GlobalHeadShotLeaderboard2";
    private string _secondGlobardKillLeaderBoardName = "GlobalKillLeaderboard2";

    /// <summary>
    /// Keyed by PlayFab id, so each player holds one row; rows are only added in
    /// GetPlayerLeaderBoardResult and removed only by ClearLeaderBoardInfo.
    /// </summary>
    private Dictionary<string ,PlayFabPlayerInfo> _globalHeadShotLeaderBoardInfos = new Dictionary<string, PlayFabPlayerInfo>();
    private Dictionary<string, PlayFabPlayerInfo> _globalKillLeaderBoardInfos = new Dictionary<string, PlayFabPlayerInfo>();

    /// <summary>
    /// Filled either by the single-row around-player request or by the player's own row in a full
    /// board download; null until one of them succeeds.
    /// </summary>
    private PlayFabPlayerInfo _selfHeadShotRankInfo;
    private PlayFabPlayerInfo _selfKillRankInfo;

    /// <summary>
    /// Empty until a name is set; GetSelfDisPlayName then falls back to the name stored in
    /// ArchiveData.
    /// </summary>
    private string selfDisPlayName = string.Empty;

    private int _headIconIndex = -1;

    /// <summary>
    /// Awake runs before any Start, so the static instance is ready when other scripts start.
    /// </summary>
    private void Awake()
    {
        Debug.Log("PlayFabManager");
        instance = this;
    }


    // Use this for initialization
    void Start()
    {
        LoginPlayFab_Local();
    }

    /// <summary>
    /// Only logs; no request is retried, so callers waiting on a flag or callback see no further
    /// change.
    /// </summary>
    private void PlayFabFailedCalllBack(PlayFabError error)
    {
        Debug.LogError("PlayFab Error CallBack " + error.Error + " request Error Des: " + error.GenerateErrorReport());
    }

  
    /// <summary>
    /// get or create playfab data
    /// </summary>
    void LoginPlayFab_Local()
    {
        // CreateAccount makes the first login create the account, and later runs on the same
        // device reach the same account through the same id.
        var request = new LoginWithCustomIDRequest() { CustomId = SystemInfo.deviceUniqueIdentifier, CreateAccount = true };
        PlayFabClientAPI.LoginWithCustomID(request, PlayFabLoginResult, (PlayFabError error) =>
        {
            PlayFabFailedCalllBack(error);
        }
        );
    }

    /// <summary>
    /// Clears the SDK's cached credentials only; IsLoginedPlayFab and _loginResult keep their
    /// values.
    /// </summary>
    public void ClearPlayFabData()
    {
        PlayFabClientAPI.ForgetAllCredentials();
    }

    //LoginResult
    void PlayFabLoginResult(LoginResult result)
    {
        // Stored first because every request below reads _loginResult.PlayFabId.
        _loginResult = result;

        Debug.Log("LoginResult  Success   " + (string.IsNullOrEmpty(result.SessionTicket) ? "no session ticket" : "session ticket received"));
        Debug.Log("LoginResult  Success   " + result.PlayFabId);
        // Set before any request below so the write paths they lead to are not dropped by the
        // login guard.
        IsLoginedPlayFab = true;


        EventDispatcher.GetInstance().GetEventManagerInstance.TriggerEvent("On_OnPlayFabLoginSuccess");

        // Single-row rank lookups for the live boards, which fill the self rank infos.
        GetLeaderboardForUserCharacters(_globardHeadShotLeaderBoardName);
        GetLeaderboardForUserCharacters(_globardKillLeaderBoardName);

        // While ArchiveData returns 0 the four older boards are read; each reply fills one
        // counter, and when all four are in, UpdateOldPlayerLeaderboardNum stores the sums and
        // sets the value to 1, so later logins skip this block.
        if (ArchiveData.GetInstance().GetIsNeedDownLoadLeaderboard() == 0)
        {
            GetLeaderboardForUserCharacters(_fristGlobardHeadShotLeaderBoardName);
            GetLeaderboardForUserCharacters(_fristGlobardKillLeaderBoardName);

            GetLeaderboardForUserCharacters(_secondGlobardHeadShotLeaderBoardName);
            GetLeaderboardForUserCharacters(_secondGlobardKillLeaderBoardName);
        }

     

        // The profile reply may rename the player and assign a head icon if no usable name exists.
        GetPlayerProfileInfo(_loginResult.PlayFabId);

        GetSelfPlubishData();

        LoadTitleData();

    }



    void LoadTitleData()
    {
        // The loop in GetTitleDataResult handles each key it finds, so a key absent from
        // result.Data leaves its branch unrun.
        GetTitleDataRequest request = new GetTitleDataRequest() { Keys = new List<string> { "UnityAdsPercentage_Interstitial", "UnityAdsPercentage_RewardVideo", "UnityAdsFirstCountryCode", "AdHighlyRecommentedMessage" } };
        PlayFabClientAPI.GetTitleData(request, GetTitleDataResult,
error => {
    Debug.LogError("Got error getting Regular Title Data:");
    PlayFabFailedCalllBack(error);
});
    }


    void GetTitleDataResult(GetTitleDataResult result)
    {
        foreach (var entry in result.Data)
        {
            Debug.Log(entry.Key + "  " + entry.Value);

            if (entry.Key == "UnityAdsPercentage_Interstitial")
            {
                // Both percentages are parsed but not stored. float.Parse throws on bad text; the
                // title data writes them with a dot whatever the device culture.
                float unityAdsInterstitialpercentage = float.Parse(entry.Value, System.Globalization.CultureInfo.InvariantCulture);
            }

            if (entry.Key == "UnityAdsPercentage_RewardVideo")
            {
                float unityAdsRewardVideopercentage = float.Parse(entry.Value, System.Globalization.CultureInfo.InvariantCulture);
            }

            if (entry.Key == "UnityAdsFirstCountryCode")
            {
                // The value holds codes joined by dots; for example "US.CA.GB" adds three entries:
                // "US", "CA" and "GB".
                string[] unityAdsFirstArr = entry.Value.Split('.');

                foreach (var item in unityAdsFirstArr)
                {
                    Debug.Log("UnityAdsFirst countryCode" + item);
                    unityAdsFirstList.Add(item);
                }
            }

            if (entry.Key == "AdHighlyRecommentedMessage")
            {
                // The value is JSON; InitAdHighlyRecommented parses it and starts the image
                // download.
                InitAdHighlyRecommented(entry.Value);
            }
        }
    }

    /// <summary>
    /// The optional callback gets true and the result, or false and null on error.
    /// </summary>
    public void GetPlayerProfileInfo(string playFabId, System.Action<bool, GetPlayerProfileResult> callBack = null)
    {
        var request = new GetPlayerProfileRequest() { PlayFabId = playFabId, ProfileConstraints = new PlayerProfileViewConstraints() { ShowDisplayName = true, ShowLocations = true } };
        // The caller's callback runs before GetPlayerProfileResult, so it sees the reply before
        // any self-name or country handling.
        PlayFabClientAPI.GetPlayerProfile(request, result => {
            if (callBack != null)
            {
                callBack(true, result);
            }
            GetPlayerProfileResult(result);
        },
            error =>
            {
                if (callBack != null)
                {
                    callBack(false, null);
                }
                PlayFabFailedCalllBack(error);
            }
            );
    }

   

    /// <summary>
    /// ShowLocations in the request is what lets the country code be read here.
    /// </summary>
    void GetPlayerProfileResult(GetPlayerProfileResult result)
    {
        Debug.Log("The player's profile Created date is: " + result.PlayerProfile.Created+" "); // How it is for all Player Accounts

        Debug.Log("The player's profile Locations Count is: " + result.PlayerProfile.Locations.Count+" "); // How it is for all Player Accounts

        if(result.PlayerProfile.Locations.Count>0)
        {
            Debug.Log("The player's profile CountryCode is: " + result.PlayerProfile.Locations[0].CountryCode + " "); // How it is for all Player Accounts
        }

        // Only the player's own profile changes state; profiles for other ids are just logged.
        if (result.PlayerProfile.PlayerId == _loginResult.PlayFabId)
        {
            string selfCountryCode = "UnKnown";

            if (result.PlayerProfile.Locations.Count > 0)
            {
                // The country code is stored and the change event raised only when the first
                // location has a code.
                if (result.PlayerProfile.Locations[0].CountryCode != null)
                {
                    selfCountryCode = result.PlayerProfile.Locations[0].CountryCode.ToString();
                    ArchiveData.GetInstance().SetSelfCountryCode(selfCountryCode);
                    EventDispatcher.GetInstance().GetEventManagerInstance.TriggerEvent("On_OnSelfInfoChanged");

                }
            }

            // Names of fewer than 3 characters, or names equal to the player id, count as unset. In
            // that case a random "PlayerNNNN" name is pushed, with NNNN from 1000 to 9999 because
            // the upper bound of Range is exclusive for ints, and a head icon is assigned.
            if (result.PlayerProfile.DisplayName != null && result.PlayerProfile.DisplayName.Length>=3 && result.PlayerProfile.DisplayName!= result.PlayerProfile.PlayerId)
            {
                // A usable server name is kept in memory and in ArchiveData, and
                // On_OnSelfInfoChanged is raised.
                selfDisPlayName = result.PlayerProfile.DisplayName;
                SetSelfName(selfDisPlayName);       
            }
            else
            {
                string randomPlayerName =  "Player" +string.Format("{0}", UnityEngine.Random.Range(1000, 10000).ToString());
           
                // isMust forces the server update even when the name matches selfDisPlayName.
                UpdateDisplayName(randomPlayerName,true);

                // Passing true uploads the head icon index even when one is already stored
                // locally.
                GetHeadIconIndex(true);
            }
        }
    }

    /// <summary>
    /// 玩家操作 查看 自己 保存下来的数据
    /// </summary>
    /// <param name="playFabId">Play fab identifier.</param>
    /// <param name="callBack">Call back.</param>
    public void ClientGetUserPublisherData(string playFabId, System.Action<bool, GetUserDataResult> callBack)
    {
        // The callback is invoked on both paths without a null check, so callers must pass one; on
        // error it receives false and null.
        GetUserDataRequest request = new GetUserDataRequest();
        request.PlayFabId = playFabId;
        PlayFabClientAPI.GetUserPublisherData(request, ret => {
            callBack(true, ret);
        },
            error =>
            {
                Debug.Log("Got error getting Regular Publisher Data:");
                callBack(false, null);
                PlayFabFailedCalllBack(error);
            });
    }

    /// <summary>
    /// 仅玩家可以修改自己的存储数据
    /// </summary>
    /// <param name="key"></param>
    /// <param name="value"></param>
    public void UpdateUserPublisherData_Client(string key, string value)
    {
        // Before login the write is dropped without a log, and nothing is queued for later.
        if (!IsLoginedPlayFab)
        {
            return;
        }
        // Public permission lets other clients read this key with their own GetUserPublisherData
        // call, which is how GetLeaderBoardItemHeadIndex reads other players' head icons.
        PlayFabClientAPI.UpdateUserPublisherData(new UpdateUserDataRequest()
        {
            // RegularData
            Data = new Dictionary<string, string>() {
                { key, value }
            },
            Permission = UserDataPermission.Public // This is only necessary when setting UserData
        },
        UpdateUserPublisherDataResult,
        error =>
        {
            Debug.Log("Error setting Regular User Publisher Data");
            PlayFabFailedCalllBack(error);
        });
    }

    void UpdateUserPublisherDataResult(UpdateUserDataResult result)
    {
        // Any successful publisher-data write, head icon updates included, marks the local saved
        // version as synced.
        PlayFabManager.instance.playfabDataSavedVersion = ArchiveData.GetInstance().GetLocalSavedVersion();
        Debug.Log("Complete setting Regular User Publisher Data");
    }


    public List<PlayFabPlayerInfo> GetHeadShotLeadboardInfoList()
    {
        // Returns a new list so callers can sort or change it without touching the cache; order
        // follows dictionary enumeration, not rank.
        List<PlayFabPlayerInfo> headShotLeaderBoardInfoList = new List<PlayFabPlayerInfo>(_globalHeadShotLeaderBoardInfos.Values);
        return headShotLeaderBoardInfoList;
    }

    public List<PlayFabPlayerInfo> GetSelfCountryLeaderBoardInfoList()
    {
        // Copies the kill leaderboard cache.
        List<PlayFabPlayerInfo> selfCountryLeaderBoardInfoList = new List<PlayFabPlayerInfo>(_globalKillLeaderBoardInfos.Values);
        return selfCountryLeaderBoardInfoList;
    }


    public PlayFabPlayerInfo GetSelfHeadShotRankInfo()
    {
        // Null until a rank request for the live head-shot board returns a row.
        return _selfHeadShotRankInfo;
    }

    public PlayFabPlayerInfo GetSelfKillRankInfo()
    {
        return _selfKillRankInfo;
    }

    public string GetSelfPlayFabId()
    {

        // Before login this returns the text "null", not a null reference.
        if (_loginResult != null && _loginResult.PlayFabId != null && _loginResult.PlayFabId != string.Empty)
        {
            return _loginResult.PlayFabId;
        }
        return "null";
    }

    /// <summary>
    /// Clearing matters before a re-download, because GetPlayerLeaderBoardResult skips ids already
    /// in the cache and would keep the old rows.
    /// </summary>
    public void ClearLeaderBoardInfo(LeaderBoardType lbt)
    {
        switch (lbt)
        {
            case LeaderBoardType.HeadShot:
                _globalHeadShotLeaderBoardInfos.Clear();
                break;
            case LeaderBoardType.Kill:
                _globalKillLeaderBoardInfos.Clear();
                break;
            default:
                break;
        }
    }

    public void DownloadGlobalLeaderBoard()
    {
        // Cleared in GetPlayerLeaderBoardResult; if the request fails it stays true.
        isDownLoadingGlobalHeadShotLeaderBoard = true;
        GetLeaderboard(_globardHeadShotLeaderBoardName);
    }

    /// <summary>
    /// Downloads the live kill board into the kill cache.
    /// </summary>
    public void DownloadSelfCountryLeaderBoard()
    {
        isDownLoadingGlobalKillLeaderBoard = true;
        GetLeaderboard(_globardKillLeaderBoardName);
    }

    void UpdateHeadShotLeaderBoard()
    {
        isNeedDownLoadGlobaHeadShotLeaderboard = true;
    }

    void UpdatKillLeaderBoard()
    {
        isNeedDownLoadGlobaKillLeaderboard = true;
    }



    /// <summary>
    /// Adds num to the stored total, saves it and sends the new total; for example, 40 stored kills
    /// plus num 3 stores 43 and sends 43 to the live kill board. The default num of 0 sends the
    /// current total again.
    /// </summary>
    public void UpdateCurrentGameLeaderboard(int num=0, bool isHeadShoot=false)
    {


        if (isHeadShoot)
        {
           
            num = ArchiveData.GetInstance().GetHeadshotNum()+num;
            ArchiveData.GetInstance().SetHeadshotNum(num);
            UpdatePlayerStatistics(num, _globardHeadShotLeaderBoardName);
           
        }
        else
        {
            num = ArchiveData.GetInstance().GetKillNum()+num;
            ArchiveData.GetInstance().SetKillNum(num);
            UpdatePlayerStatistics(num, _globardKillLeaderBoardName);
           
        }
    }

    void GetSelfPlubishData()
    {
        // Needs _loginResult, so it is only called from the login handler.
        ClientGetUserPublisherData(_loginResult.PlayFabId, (isSuccess, dataResult) =>
        {
            if (isSuccess)
            {
                Debug.Log("ClientGetUserPublisherData   success");
                // GamePlayData receives the whole result on success; on failure nothing is
                // applied.
                isFirstDownDownData = true;
                GamePlayData.DealPlayFabSavedData(dataResult);
            }
        });
    }



    void GetLeaderBoardItemHeadIndex(string playFabId,PlayFabPlayerInfo pfi)
    {
        // Reads the publisher data of another player, which works because head icon indexes are
        // written with public permission.
        ClientGetUserPublisherData(playFabId, (isSuccess, dataResult) =>
        {
            if (isSuccess)
            {
                if (dataResult.Data.ContainsKey("HeadSpriteIndex"))
                {
                    int headIndex = -1;
                    // A value that does not parse as an int is ignored without a log.
                    if (int.TryParse(dataResult.Data["HeadSpriteIndex"].Value, out headIndex))
                    {
                        // pfi is the object built for this row and is changed in place, so the
                        // cache sees the index only if that row was added to it; the event carries
                        // the id and index either way.
                        pfi.displayHeadIndex = headIndex;
                        EventDispatcher.GetInstance().GetEventManagerInstance.TriggerEvent<string, int>("On_OnPlayFabHeadDownloadSuccess", playFabId, headIndex);
                    }
                }
                else
                {
                    Debug.Log("Null");
                }
            }
        });
    }


    public string GetSelfDisPlayName()
    {
        // The first call caches the archived name; if that is also empty the field stays empty and
        // the next call reads ArchiveData again.
        selfDisPlayName = selfDisPlayName == string.Empty ? ArchiveData.GetInstance().GetSelfName() : selfDisPlayName;
        return selfDisPlayName;
    }

    /// <summary>
    /// Keeps memory, ArchiveData and listeners in step; UpdateDisplayName calls it before and after
    /// the server reply.
    /// </summary>
    void SetSelfName(string name)
    {
        selfDisPlayName = name;
        ArchiveData.GetInstance().SetSelfName(name);
        EventDispatcher.GetInstance().GetEventManagerInstance.TriggerEvent("On_OnSelfInfoChanged");
    }

    public int GetHeadIconIndex(bool isUpdateNum =false)
    {

        _headIconIndex=ArchiveData.GetInstance().GetSelfHeadSpriteIndex();

        // Any stored index below 1 counts as unset; a random index is picked and the upload
        // forced.
        if (_headIconIndex<1)
        {
            // The int upper bound is exclusive, so with 8 head sprites the pick is 1 to 8; with
            // none, Range(1, 1) returns 1.
            _headIconIndex = UnityEngine.Random.Range(1, ResourceManager.GetInstance().GetHeadSprites().Count+1);
            isUpdateNum = true;
        }
        if (isUpdateNum)
        {
            ChangeHeadIconIndex(_headIconIndex);
        }


        return _headIconIndex;
    }


    public void ChangeHeadIconIndex(int index)
    {
        // The cloud write is skipped before login, but the local store and event below still
        // happen.
        UpdateUserPublisherData_Client("HeadSpriteIndex", index.ToString());
        ArchiveData.GetInstance().SetSelfHeadSpriteIndex(index);
        EventDispatcher.GetInstance().GetEventManagerInstance.TriggerEvent("On_OnSelfInfoChanged");
    }



    public void GetLeaderboardForUserCharacters(string statisticName)
    {

        // With a count of one this asks for a single row around this player, which the code treats
        // as the player's own row.
        var request = new GetLeaderboardAroundPlayerRequest() { MaxResultsCount = 1,PlayFabId=_loginResult.PlayFabId, StatisticName= statisticName };
        PlayFabClientAPI.GetLeaderboardAroundPlayer(request, result =>
        {

            if (result.Leaderboard.Count > 0)
            {


                PlayFabPlayerInfo selfPlayerInfo = new PlayFabPlayerInfo();

                // Names shorter than three characters fall back to the PlayFab id.
                selfPlayerInfo.displayName = GetSelfDisPlayName().Length >= 3 ? GetSelfDisPlayName() : _loginResult.PlayFabId;

                // Position is zero-based, so position 0 becomes rank 1.
                selfPlayerInfo._rank = result.Leaderboard[0].Position + 1;
                selfPlayerInfo.playFabId = _loginResult.PlayFabId;
                selfPlayerInfo._maxRankItemCount = result.Leaderboard[0].StatValue; ;

                if (statisticName == _globardHeadShotLeaderBoardName)
                {
                    _selfHeadShotRankInfo = selfPlayerInfo;
                }
                else if (statisticName == _globardKillLeaderBoardName)
                {
                    _selfKillRankInfo = selfPlayerInfo;
                }


                // Each older board name sets its own counter and then tries the merge; the merge
                // runs only once all four are set.
                if (statisticName == _fristGlobardHeadShotLeaderBoardName)
                {
                    firstLeaderboardHeadshotNum = result.Leaderboard[0].StatValue;
                    UpdateOldPlayerLeaderboardNum();
                }

                if (statisticName == _fristGlobardKillLeaderBoardName)
                {
                    firstLeaderboardKillNum = result.Leaderboard[0].StatValue;
                    UpdateOldPlayerLeaderboardNum();
                }

                if (statisticName == _secondGlobardHeadShotLeaderBoardName)
                {
                    secondLeaderboardHeadshotNum = result.Leaderboard[0].StatValue;
                    UpdateOldPlayerLeaderboardNum();
                }

                if (statisticName == _secondGlobardKillLeaderBoardName)
                {
                    secondLeaderboardKillNum = result.Leaderboard[0].StatValue;
                    UpdateOldPlayerLeaderboardNum();
                }

                // Raised only when a row came back; the empty case below just records zeros.
                EventDispatcher.GetInstance().GetEventManagerInstance.TriggerEvent("On_OnSelfInfoChanged");
            }
            else
            {
                // An empty reply means the player has no value on that board; recording 0 instead
                // of leaving -1 lets the merge finish.
                if (statisticName == _fristGlobardHeadShotLeaderBoardName)
                {
                    firstLeaderboardHeadshotNum = 0;
                    UpdateOldPlayerLeaderboardNum();
                }

                if (statisticName == _fristGlobardKillLeaderBoardName)
                {
                    firstLeaderboardKillNum = 0;
                    UpdateOldPlayerLeaderboardNum();
                }

                if (statisticName == _secondGlobardHeadShotLeaderBoardName)
                {
                    secondLeaderboardHeadshotNum = 0;
                    UpdateOldPlayerLeaderboardNum();
                }

                if (statisticName == _secondGlobardKillLeaderBoardName)
                {
                    secondLeaderboardKillNum = 0;
                    UpdateOldPlayerLeaderboardNum();
                }
            }

        },
       error =>
       {
           // On error the counter stays -1, so the merge waits and the flag stays 0 until a later
           // login retries.
           Debug.LogError(error.GenerateErrorReport());
           PlayFabFailedCalllBack(error);
       });
    }

    /// <summary>
    /// -1 means "no reply yet", which keeps 0 free as a real count.
    /// </summary>
    int firstLeaderboardHeadshotNum=-1, firstLeaderboardKillNum=-1, secondLeaderboardHeadshotNum=-1, secondLeaderboardKillNum=-1;
    void UpdateOldPlayerLeaderboardNum()
    {
        // Needs all four replies, in any order; for example, head shots of 12 and 5 on the two
        // older boards give 17 for the live board and ArchiveData.
        if(firstLeaderboardKillNum!=-1 && firstLeaderboardHeadshotNum !=-1 && secondLeaderboardKillNum !=-1 && secondLeaderboardHeadshotNum != -1)
        {
            // The sums are sent as full totals to the live boards.
            UpdatePlayerStatistics(firstLeaderboardHeadshotNum + secondLeaderboardHeadshotNum, _globardHeadShotLeaderBoardName);
            UpdatePlayerStatistics(firstLeaderboardKillNum + secondLeaderboardKillNum, _globardKillLeaderBoardName);

            // Set before the cloud save so later logins skip reading the older boards.
            ArchiveData.GetInstance().SetIsNeedDownLoadLeaderboard(1);

            ArchiveData.GetInstance().SetHeadshotNum(firstLeaderboardHeadshotNum + secondLeaderboardHeadshotNum);
            ArchiveData.GetInstance().SetKillNum(firstLeaderboardKillNum + secondLeaderboardKillNum);
            EventDispatcher.GetInstance().GetEventManagerInstance.TriggerEvent("On_OnSelfInfoChanged");

            // Runs after the merged totals are in ArchiveData, so the cloud copy includes them.
            GamePlayData.SaveCloudData();
        }
    }



    void GetLeaderboard(string statisticName)
    {
        // Profile fields are requested so each row carries locations, avatar url and display name
        // for the loop in GetPlayerLeaderBoardResult.
        var request = new GetLeaderboardRequest { MaxResultsCount = maxDownloadNum, ProfileConstraints = new PlayerProfileViewConstraints { ShowLocations = true, ShowAvatarUrl = true, ShowDisplayName = true }, StatisticName= statisticName };
        Debug.Log(statisticName);
        // The lambda captures statisticName so the handler knows which board replied.
        PlayFabClientAPI.GetLeaderboard(request, result =>
        {
            Debug.Log(statisticName);
            GetPlayerLeaderBoardResult(result,statisticName);

        },
       PlayFabFailedCalllBack
       );
    }

    void GetPlayerLeaderBoardResult(GetLeaderboardResult result,string statistciName)
    {

        // The flags are cleared before the rows are read, so they change even for an empty board.
        if (statistciName == _globardHeadShotLeaderBoardName)
        {
            isDownLoadingGlobalHeadShotLeaderBoard = false;
            isNeedDownLoadGlobaHeadShotLeaderboard = false;
        }
        else if (statistciName == _globardKillLeaderBoardName)
        {
            isDownLoadingGlobalKillLeaderBoard = false;
            isNeedDownLoadGlobaKillLeaderboard = false;
        }

        Debug.Log(" statistciName   " + statistciName + " Leaderboard Count "+result.Leaderboard.Count);
        // Each row's Profile and Locations are dereferenced directly, which relies on the profile
        // fields requested above.
        foreach (var item in result.Leaderboard)
        {
            Debug.Log("  AvatarUrl " + item.Profile.AvatarUrl + "  DisplayName  " + item.DisplayName + "  PlayFabId    " + item.PlayFabId + "  Position     " + item.Position + "  StatValue    " + item.StatValue + "  Locations    " + item.Profile.Locations.Count);


            PlayFabPlayerInfo playerInfo = new PlayFabPlayerInfo();

            playerInfo.playFabId = item.PlayFabId;
            // A missing display name falls back to the PlayFab id.
            playerInfo.displayName =item.DisplayName==null || item.DisplayName == string.Empty ? item.PlayFabId : item.DisplayName;
            // Players with no location get "UnKnown".
            playerInfo.countryCode = item.Profile.Locations.Count <= 0 ? "UnKnown" : item.Profile.Locations[0].CountryCode.ToString();
            playerInfo._rank = item.Position + 1;
            playerInfo._maxRankItemCount = item.StatValue;

            if (statistciName==_globardHeadShotLeaderBoardName)
            {
                // The first row for an id wins and ranks above 100 are dropped; rows already
                // cached stay unless ClearLeaderBoardInfo ran first.
                if (!_globalHeadShotLeaderBoardInfos.ContainsKey(playerInfo.playFabId)&& playerInfo._rank < 101)
                {
                    _globalHeadShotLeaderBoardInfos.Add(playerInfo.playFabId, playerInfo);
                }
                // The player's own row replaces the self rank info even when the cache kept an
                // older row for that id.
                if (playerInfo.playFabId == _loginResult.PlayFabId)
                {
                    _selfHeadShotRankInfo = playerInfo;
                }
            }
            else if (statistciName == _globardKillLeaderBoardName)
            {
                if (!_globalKillLeaderBoardInfos.ContainsKey(playerInfo.playFabId) && playerInfo._rank < 101)
                {
                    _globalKillLeaderBoardInfos.Add(playerInfo.playFabId, playerInfo);
                }
                if (playerInfo.playFabId == _loginResult.PlayFabId)
                {
                    _selfKillRankInfo = playerInfo;
                }
            }


            // A url longer than five characters counts as usable, and each such row starts its own
            // download.
            if (item.Profile.AvatarUrl != null && item.Profile.AvatarUrl.Length > 5)
            {
                StartCoroutine(LoadImgFromInternet(item.PlayFabId, item.Profile.AvatarUrl));
            }

            // One publisher-data request per row, so a full board issues up to 100 of them.
            GetLeaderBoardItemHeadIndex(item.PlayFabId,playerInfo);

        }

        // Raised after the loop, before any avatar or head index download finishes; those raise
        // their own events later.
        EventDispatcher.GetInstance().GetEventManagerInstance.TriggerEvent("On_OnPlayFabLeaderBoardChanged");
    }


    /// <summary>
    /// The yield suspends until the request ends; on error nothing changes and no event is raised.
    /// </summary>
    IEnumerator LoadImgFromInternet(string playFabId,string avatUrl)
    {
        WWW www = new WWW(avatUrl);
        yield return www;
        if ((www.error == null || www.error == string.Empty))
        {
            PlayFabPlayerInfo playerinfo = null;
            Sprite headSprite = GameUtility.TextureToSprite(www.texture);

            // A player on both boards gets the sprite on both entries.
            if (_globalHeadShotLeaderBoardInfos.ContainsKey(playFabId))
            {
                playerinfo = _globalHeadShotLeaderBoardInfos[playFabId];
                playerinfo.playerHeadSprite = headSprite;
            }
            if (_globalKillLeaderBoardInfos.ContainsKey(playFabId))
            {
                playerinfo = _globalKillLeaderBoardInfos[playFabId];
                playerinfo.playerHeadSprite = headSprite;
            }

            // Raised once per download with the entry found last, which is the kill entry when the
            // player is on both boards.
            if(playerinfo != null)
                EventDispatcher.GetInstance().GetEventManagerInstance.TriggerEvent("On_OnLeaderboardPlayerInfoChanged", playerinfo);
        }
        // Disposed whether the download worked or not.
        www.Dispose();
    }


    /// <summary>
    /// updateValue is a full total, as every caller in this class passes an accumulated count.
    /// </summary>
    void UpdatePlayerStatistics(int updateValue,string targetLeaderboardName)
    {
        // Before login the value is logged and dropped; nothing retries it.
        if (!IsLoginedPlayFab)
        {
            Debug.LogError(" Not LoginedPlayFab ");
            return;
        }

        List<StatisticUpdate> toBeUpdateinfoList = new List<StatisticUpdate>();

        // One statistic per request, so each total is sent separately.
        StatisticUpdate statisticUpdate = new StatisticUpdate() { StatisticName = targetLeaderboardName, Value = updateValue };
        toBeUpdateinfoList.Add(statisticUpdate);
        Debug.Log("UpdatePlayerStatistics    " + targetLeaderboardName);
        if ((toBeUpdateinfoList != null) && (toBeUpdateinfoList.Count > 0))
        {
            var request = new UpdatePlayerStatisticsRequest() { Statistics = toBeUpdateinfoList };
            PlayFabClientAPI.UpdatePlayerStatistics(request, result =>
            {
                Debug.Log("Complete");
            },
        error =>
        {
            Debug.LogError(error.GenerateErrorReport());
            PlayFabFailedCalllBack(error);
        });
        }
    }

    public void TriggerCustomEvent(string analystics)
    {
        TriggerPlayfabCustomEvent(analystics);
    }

    void TriggerPlayfabCustomEvent(string analytics)
    {
        // Events are not sent from the Windows editor or before login.
        if (Application.platform == RuntimePlatform.WindowsEditor || !IsLoginedPlayFab)
        {
            return;
        }

        Debug.Log("WritePlayerEvent " + analytics);

        var request = new WriteTitleEventRequest();
        request.EventName = analytics;

        PlayFabClientAPI.WriteTitleEvent(request, resut => {
            Debug.Log(resut.EventId);
        },
        error => {
            Debug.LogError("Got error Write Player Event  Title Data:");
            PlayFabFailedCalllBack(error);
        });
    }

    /// <summary>
    /// Without isMust an unchanged name makes no request.
    /// </summary>
    public void UpdateDisplayName(string name,bool isMust=false)
    {
        if (selfDisPlayName!=name || isMust)
        {
            // For example, "" becomes "Guest", "Al" becomes "Al" plus three spaces so it reaches
            // the three-character minimum, and a 30-character name keeps its first 24 characters.
            string displayNmae = name.Length < 1 ? "Guest" : (name.Length < 3 ? name + "   " : (name.Length > 24 ? name.Substring(0, 24) : name));

            // Applied locally before the reply, so listeners see the new name at once; if the
            // request fails the local name stays.
            SetSelfName(displayNmae);
            Debug.LogError(displayNmae);
            var request = new UpdateUserTitleDisplayNameRequest() { DisplayName = displayNmae };
            PlayFabClientAPI.UpdateUserTitleDisplayName(request, result => {
                Debug.Log("Update DisPlayName Success   " + result.DisplayName);
                // The server's returned name replaces the local one.
                selfDisPlayName = result.DisplayName;
                SetSelfName(selfDisPlayName);
            }, PlayFabFailedCalllBack);
        }
    }



    /// <summary>
    /// Set from the receipt before validation completes, so it holds the last parsed order id
    /// whether validation succeeds or not.
    /// </summary>
    public string purchaseOrderId = "orderId";
    public void ValidateGooglePlayPurchase(UnityEngine.Purchasing.PurchaseEventArgs purchase,System.Action<bool> _validateCallBack)
    {
        if (purchase.purchasedProduct.hasReceipt)
        {
            Debug.Log("ValidateGooglePlayPurchase " + purchase.purchasedProduct.definition.id);
            var request = new ValidateGooglePlayPurchaseRequest();

            // The receipt is nested JSON: the outer object's Payload is itself JSON holding
            // signature and json, and json holds orderId.
            var receiptSplit = PlayFab.Json.PlayFabSimpleJson.DeserializeObject<PlayFab.Json.JsonObject>(purchase.purchasedProduct.receipt);

            var payloadSplit= receiptSplit["Payload"].ToString();

            var payloadSplitJson = PlayFab.Json.PlayFabSimpleJson.DeserializeObject<PlayFab.Json.JsonObject>(payloadSplit);

            request.Signature = payloadSplitJson["signature"].ToString();
            request.ReceiptJson = payloadSplitJson["json"].ToString();

            var orderJson= PlayFab.Json.PlayFabSimpleJson.DeserializeObject<PlayFab.Json.JsonObject>(request.ReceiptJson);

            var currectOrderId= orderJson["orderId"].ToString();

            purchaseOrderId = currectOrderId;

            PlayFabClientAPI.ValidateGooglePlayPurchase(request, (reslut =>
            {
                Debug.Log("Purchase Success");

                if (_validateCallBack!=null)
                {
                    _validateCallBack(true);
                }
            }), (error =>
            {
                if (_validateCallBack != null)
                {
                    _validateCallBack(false);
                }
                Debug.Log("Purchase Error");
                PlayFabFailedCalllBack(error);
            }));


        }
        else
        {
            // Without a receipt the callback gets false at once and no request is sent.
            if (_validateCallBack != null)
            {
                _validateCallBack(false);
            }
            Debug.LogError("No Purchase Receipt");
        }
    }


    IEnumerator DelayTimeCallBack(float time,System.Action callBack)
    {
        yield return new WaitForSeconds(time);
        callBack();
    }




    /// <summary>
    /// The list is appended on each InitAdHighlyRecommented call; the image flag turns true only
    /// after the first entry's image loads.
    /// </summary>
    public bool isAdHighlyRecommentedImgDownLoadSuccess = false;
    public bool isHighlyRecommentedDataAlreadyDownload = false;
    public List<AdHighlyRecommentedMessage> adHighRecommentedMessageList = new List<AdHighlyRecommentedMessage>();
    public int showInterval = 1;
    void InitAdHighlyRecommented(string message)
    {
        var jsonData= PlayFab.Json.PlayFabSimpleJson.DeserializeObject<PlayFab.Json.JsonObject>(message);

        // int.Parse throws if ShowInterval or IsStartRecommented is not an integer, which stops
        // the rest of this method.
        showInterval = int.Parse(jsonData["ShowInterval"].ToString());

        int isFirstShowHighRecommented= int.Parse(jsonData["IsStartRecommented"].ToString());
        Debug.LogError("Load Data   " + isFirstShowHighRecommented);
        // Any value above 0 turns the start recommendation on.
        LoadingOnces.Instance.isFirstAppShowHighRecommented = (isFirstShowHighRecommented>0? true:false);
        isHighlyRecommentedDataAlreadyDownload = true;
        PlayFab.Json.JsonArray adContent =(PlayFab.Json.JsonArray) jsonData["AdContent"];

 
        // Each element is turned back into text and parsed again as a JSON object.
        foreach (object recommentedStr in adContent)
        {
            var recommentedObj = PlayFab.Json.PlayFabSimpleJson.DeserializeObject<PlayFab.Json.JsonObject>(recommentedStr.ToString());
            string recommentedPackageName = recommentedObj["RecommentedPackageName"].ToString();
            string targetImageUrl = recommentedObj["ImageUrl"].ToString();

            AdHighlyRecommentedMessage ad = new AdHighlyRecommentedMessage();
            ad.imageUrl = targetImageUrl;
            ad.recommentedPackageName = recommentedPackageName;
            // The old version is read before the loop overwrites it below, so
            // LoadImageImageFromInternet can compare old against new; a stored 2 and a server 3
            // make it download again.
            ad.oldItemVersion = PlayerPrefs.GetInt(recommentedPackageName + ".Version",0);


            // Entries whose url lacks "http" are not listed, but their version is still saved.
            if (ad.imageUrl.Contains("http"))
            {
                adHighRecommentedMessageList.Add(ad);
            }

           int itemVersion= int.Parse(recommentedObj["AdItemVerison"].ToString());

            PlayerPrefs.SetInt(recommentedPackageName + ".Version", itemVersion);
        }


        // Only the first listed entry's image is loaded.
        if (adHighRecommentedMessageList.Count>0)
        {
            StartCoroutine(LoadImageImageFromInternet(adHighRecommentedMessageList[0]));
        }

        // Raised before the image finishes; isAdHighlyRecommentedImgDownLoadSuccess tells when it
        // has.
        EventDispatcher.GetInstance().GetEventManagerInstance.TriggerEvent("On_HighlyRecommentedData_DownLoad");
    }


    /// <summary>
    /// Reads the cached image when the version is unchanged, and otherwise downloads it and writes
    /// the cache.
    /// </summary>
    IEnumerator LoadImageImageFromInternet(AdHighlyRecommentedMessage adh)
    {
        bool isLocalHasImage = false;
        bool isItemVersionUpdate = false;

        string recommentedPackageName = adh.recommentedPackageName;

        int oldItemVersion = adh.oldItemVersion;
        string imageUrl = adh.imageUrl;

        int adItemVersion = PlayerPrefs.GetInt(recommentedPackageName + ".Version",0);

        isItemVersionUpdate = oldItemVersion < adItemVersion;

        // The extension is the text after the last dot; ".../banner.png" gives "png", and the
        // cache file becomes Cache/HighlyRecommend/png/<package>.png under persistentDataPath.
        string imgType = imageUrl.Split('.')[imageUrl.Split('.').Length-1];

        string imageName = "{0}." + imgType;

        string imageFolder = Application.persistentDataPath + "/Cache/HighlyRecommend";

        // The cache is used only when the stored version did not rise and the file exists.
        if ( !isItemVersionUpdate && System.IO.File.Exists(System.IO.Path.Combine(System.IO.Path.Combine(imageFolder, imgType), string.Format(imageName,recommentedPackageName))))
        {
            Debug.Log("Local Has Imgae, Not Load From Server");
            string targetPic = "file:///" + System.IO.Path.Combine(System.IO.Path.Combine(imageFolder, imgType), string.Format(imageName, recommentedPackageName));
            
            Debug.Log(targetPic);
            imageUrl = targetPic;
            isLocalHasImage = true;
        }

        WWW www = new WWW(imageUrl);
        yield return www;
        if ((www.error == null || www.error == string.Empty))
        {
            isAdHighlyRecommentedImgDownLoadSuccess = true;

            // Index 0 is the entry passed in, since only the first entry is ever loaded.
            if (adHighRecommentedMessageList.Count>0)
            {
                adHighRecommentedMessageList[0].imageSprite = GameUtility.TextureToSprite(www.texture);
            }

            // Only a network download is written to the cache, after its folder is created.
            if ( !isLocalHasImage)
            {
                isLocalHasImage = true;

                if (!System.IO.Directory.Exists(System.IO.Path.Combine(imageFolder, imgType)))
                {
                    System.IO.Directory.CreateDirectory(System.IO.Path.Combine(imageFolder, imgType));
                }

                System.IO.File.WriteAllBytes(System.IO.Path.Combine(System.IO.Path.Combine(imageFolder, imgType), string.Format(imageName, recommentedPackageName)), www.bytes);
            }

        }
        else
        {
            // On error the success flag stays false and no cache file is written.
            Debug.LogError(www.error);
        }
    }
}
