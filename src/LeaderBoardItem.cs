/*
 * A single leaderboard row. Awake looks up its text and image parts among the children by object
 * name. Init then stores a player record and a rank and fills the row. While the row is enabled,
 * it listens for player-info changes and head-download events. It applies them only when their
 * PlayFab id matches the stored player, so events that arrive before Init are ignored.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderBoardItem : MonoBehaviour
{
    Text _rankNumTxt;
    Text _playerNameTxt;
    Text _rankItemCountTxt;
    Image _rankImg;
    Image _headImg;
    Image _countryImg;

    /// <summary>
    /// Stays null until Init runs; both event handlers test it, so a row that has not been
    /// initialised ignores broadcasts.
    /// </summary>
    PlayFabPlayerInfo _playFabPlayerInfo;
    /// <summary>
    /// This is the rank shown as text. Ranks 1 to 3 also get a badge sprite in UpdatePlayFabInfo.
    /// </summary>
    int _itemRank = 1;

    void Awake()
    {
        _rankNumTxt = GameUtility.FindDeepChild<Text>(this.gameObject, "Text_Rank");
        _playerNameTxt = GameUtility.FindDeepChild<Text>(this.gameObject, "Text_Name");
        _rankItemCountTxt = GameUtility.FindDeepChild<Text>(this.gameObject, "Text_KillNum");
        _rankImg = GameUtility.FindDeepChild<Image>(this.gameObject, "Image_Rank");
        _headImg = GameUtility.FindDeepChild<Image>(this.gameObject, "Image_Head");
        _countryImg = GameUtility.FindDeepChild<Image>(this.gameObject, "Image_Country");
    }
    /// <summary>
    /// Only the three text fields are blanked. The images, the stored player and the rank keep
    /// their values.
    /// </summary>
    public void Clear()
    {
        _rankNumTxt.text = string.Empty;
        _playerNameTxt.text = string.Empty;
        _rankItemCountTxt.text = string.Empty;
    }
    void OnEnable()
    {
        // These listeners are added here and removed in OnDisable with the same handlers, so a
        // hidden row receives no updates.
        EventDispatcher.GetInstance().GetEventManagerInstance.AddEventListener<PlayFabPlayerInfo>(EventStringEnum.OnLeaderboardPlayerInfoChanged, OnPlayerInfoChanged);
        EventDispatcher.GetInstance().GetEventManagerInstance.AddEventListener<string, int>(EventStringEnum.OnPlayFabHeadDownloadSuccess, OnPlayerHeadLoadSuccess);
    }
    void OnDisable()
    {
        EventDispatcher.GetInstance().GetEventManagerInstance.RemoveEventListener<PlayFabPlayerInfo>(EventStringEnum.OnLeaderboardPlayerInfoChanged, OnPlayerInfoChanged);
        EventDispatcher.GetInstance().GetEventManagerInstance.RemoveEventListener<string, int>(EventStringEnum.OnPlayFabHeadDownloadSuccess, OnPlayerHeadLoadSuccess);
    }
    public void Init(PlayFabPlayerInfo pfpi, int _rank)
    {
        _itemRank = _rank;
        _playFabPlayerInfo = pfpi;
        UpdatePlayFabInfo();
    }
    void OnPlayerHeadLoadSuccess(string playfabId, int index)
    {
        // Head downloads are broadcast for every player. The id match keeps only this row's
        // player, and index selects the head sprite.
        if (_playFabPlayerInfo != null && _playFabPlayerInfo.playFabId == playfabId)
        {
            _headImg.sprite = ResourceManager.GetInstance().GetHeadSprite(index);
        }
    }
    void OnPlayerInfoChanged(PlayFabPlayerInfo pfpi)
    {
        if (_playFabPlayerInfo != null && pfpi.playFabId == _playFabPlayerInfo.playFabId)
        {
            _playFabPlayerInfo = pfpi;
            UpdatePlayFabInfo();
        }
    }
    /// <summary>
    /// Rebuilds the whole row from _playFabPlayerInfo and _itemRank. It reads the player without a
    /// null check, so Init must have run first.
    /// </summary>
    void UpdatePlayFabInfo()
    {
        // The badge is hidden first and then re-enabled only below rank 4. For example, rank 2
        // shows GetLeaderBoardRankIMg(2), while rank 7 shows just the number.
        _rankImg.enabled = false;
        if (_itemRank < 4)
        {
            _rankImg.enabled = true;
            _rankImg.sprite = ResourceManager.GetInstance().GetLeaderBoardRankIMg(_itemRank);
        }
        // Adding string.Empty turns the int into text, so 3 becomes "3".
        _rankNumTxt.text = _itemRank + string.Empty;
        _playerNameTxt.text = _playFabPlayerInfo.displayName;
        _rankItemCountTxt.text = string.Empty + _playFabPlayerInfo._maxRankItemCount;
        _headImg.sprite = ResourceManager.GetInstance().GetHeadSprite(_playFabPlayerInfo.displayHeadIndex);

        string countryCode = _playFabPlayerInfo.countryCode;
        // When the country code is not in ResourceManager's list, the flag is disabled rather than
        // left showing the previous player's flag.
        if (ResourceManager.GetInstance().GetCountryCodeList().Contains(countryCode))
        {
            _countryImg.enabled = true;
            _countryImg.sprite = ResourceManager.GetInstance().GetPlayerCountryImg(countryCode);
        }
        else
        {
            _countryImg.enabled = false;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
