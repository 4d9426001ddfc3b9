/*
 * Keeps the player's settings and progress in Unity PlayerPrefs behind a lazily created singleton.
 * Each getter/setter pair owns one fixed key, or a key built from a map name, and supplies the
 * default returned when that key was never written. Private overloads pick SetInt, SetFloat or
 * SetString from the argument type, and flags are stored as ints where 1 means on. UseMoney chains
 * the steps: read, deduct, clamped write, change event, then a cloud save call. None of these
 * methods call PlayerPrefs.Save.
 */
using UnityEngine;
using System.Text;
using System.Security.Cryptography;

public class ArchiveData
{
    private static ArchiveData instance;
    public ArchiveData()
    {

    }

    public static ArchiveData GetInstance()
    {
        if (instance == null)
        {
            instance = new ArchiveData();
        }
        return instance;
    }

    #region Local 			
    public string GetPlayerTryWeaponName()
    {
        // The default is the text "null", not a null reference, so a caller checking for no weapon
        // must compare against that string.
        return GetLocalArchiveData("TryWeaponString", "null");
    }

    public void SetPlayerTryWeaponName(string weaponName = "null")
    {
        SetLocalArchiveData("TryWeaponString", weaponName);
    }

    public void SetChooseMapName(string mapName)
    {
        SetLocalArchiveData("ChooseMapName", mapName);
    }

    public string GetChooseMapName()
    {
        return GetLocalArchiveData("ChooseMapName", string.Empty);
    }


    /// <summary>
    /// The map's button name itself is the PlayerPrefs key; MapLevel stores the reached level,
    /// which defaults to 1.
    /// </summary>
    public void SetMapLevel(string MapName, int MapLevel)
    {
        // The map name is used as the key with no prefix, so it shares one key space with every
        // fixed key in this class.
        SetLocalArchiveData(MapName, MapLevel);
    }

    /// <summary>
    /// Returns 1 for a map never saved, so GameConst.DownMapIndexUnlockLevelNum counts each
    /// untouched earlier map as one level.
    /// </summary>
    public int GetMapLevel(string MapName)
    {
        return GetLocalArchiveData(MapName, 1);
    }

    /// <summary>
    /// Returns 0 when never set; GameConst.CheckIsLocked treats only a stored 1 as unlocked, so any
    /// other number leaves its level-based rule in force.
    /// </summary>
    public int GetIsUnLockedNum(string mapName)
    {
        return GetLocalArchiveData("IsCostMapss_" + mapName, 0);
    }

    public void SetIsUnLockedNum(string mapName, int num = 1)
    {
        SetLocalArchiveData("IsCostMapss_" + mapName, num);
    }

    public void SetPlayerMoney(int num)
    {
        // Negative amounts are stored as 0; for example, SetPlayerMoney(-30) saves 0.
        SetLocalArchiveData("PlayerMoney", num >= 0 ? num : 0);
    }

    public int GetPlayerMoney()
    {
        return GetLocalArchiveData("PlayerMoney", 0);
    }

    /// <summary>
    /// Subtracts moneyUse from the saved balance, so a negative moneyUse adds money. Example:
    /// balance 50 and UseMoney(80) give -30, which SetPlayerMoney stores as 0. Listeners of
    /// OnMoneyNumChanged receive the old balance (50 here) and must call GetPlayerMoney for the new
    /// one. They must be registered as Action&lt;int&gt;, because TriggerEvent&lt;int&gt; rejects
    /// any other delegate type.
    /// </summary>
    public void UseMoney(int moneyUse)
    {
        Debug.Log("MoneyChanged");
        int playerMoney = GetPlayerMoney();
        int oldMoney = playerMoney;
        playerMoney -= moneyUse;
        SetPlayerMoney(playerMoney);
        EventDispatcher.GetInstance().GetEventManagerInstance.TriggerEvent<int>(EventStringEnum.OnMoneyNumChanged, oldMoney);

        // Called only after the new balance has been written locally and the event has fired.
        GamePlayData.SaveCloudData();
    }


    public int GetHeadshotNum()
    {
        return GetLocalArchiveData("HeadshotNum", 0);
    }

    public void SetHeadshotNum(int num)
    {
        SetLocalArchiveData("HeadshotNum", num);
    }

    public int GetKillNum()
    {
        return GetLocalArchiveData("KillNum", 0);
    }

    public void SetKillNum(int num)
    {
        SetLocalArchiveData("KillNum", num);
    }

    public void SetSelfCountryCode(string countryCode)
    {
        SetLocalArchiveData("SelfCountryCode", countryCode);
    }

    public string GetSelfCountryCode()
    {
        return GetLocalArchiveData("SelfCountryCode", string.Empty);
    }

    public int GetLastShowFacebookAdsTime()
    {
        return GetLocalArchiveData("LastShowFacebookAdsTime", 0);
    }

    public void SetLastShowFacebookAdsTime(int setTime)
    {
        SetLocalArchiveData("LastShowFacebookAdsTime", setTime);
    }



    public void SetSensivityValue(float value)
    {
        SetLocalArchiveData("Sensivity", value);
    }

    /// <summary>
    /// Returns 0.2 until a value is saved; this key is always written and read as a float.
    /// </summary>
    public float GetSensivityValue()
    {
        return GetLocalArchiveData("Sensivity", 0.2f);
    }

    public void SetMusicIsOn(bool isOn)
    {
        SetLocalArchiveData("IsMusicOn", isOn ? 1 : 0);
    }

    /// <summary>
    /// A missing key reads as 1, so music is on by default; any stored value other than 1 reads as
    /// off.
    /// </summary>
    public bool GetMusicIsOn()
    {
        int value = GetLocalArchiveData("IsMusicOn", 1);
        return value == 1;
    }

    public void SetSoundIsOn(bool isOn)
    {
        SetLocalArchiveData("IsSoundOn", isOn ? 1 : 0);
    }

    /// <summary>
    /// Uses the same rule as GetMusicIsOn: on unless a value other than 1 was saved.
    /// </summary>
    public bool GetSoundIsOn()
    {
        int value = GetLocalArchiveData("IsSoundOn", 1);
        return value == 1;
    }

    public void SetIsRateUsFiveStars(int isRated)
    {
        SetLocalArchiveData("isRated", isRated);
    }

    public int GetIsRateUsFiveStars()
    {
        return GetLocalArchiveData("isRated", 0);
    }

    public void SetIsCostMoney(int isCostmoney = 1)
    {
        SetLocalArchiveData("IsCostMoney", isCostmoney);
    }

    public int GetIsCostMoney()
    {
        return GetLocalArchiveData("IsCostMoney", 0);
    }

    public int GetIsNeedDownLoadLeaderboard()
    {
        return GetLocalArchiveData("IsNeedDownLoadLeaderboard", 0);
    }

    public void SetIsNeedDownLoadLeaderboard(int num)
    {
        SetLocalArchiveData("IsNeedDownLoadLeaderboard", num);
    }

    public int GetLocalSavedVersion()
    {
        return GetLocalArchiveData("SavedDataVersion", 0);
    }

    public void SetLocalSavedVersion(int num)
    {
        SetLocalArchiveData("SavedDataVersion", num);
    }


    /// <summary>
    /// Returns -1 when no index was ever saved, which no non-negative index can equal.
    /// </summary>
    public int GetSelfHeadSpriteIndex()
    {
        return GetLocalArchiveData("SelfHeadIndex", -1);
    }

    public void SetSelfHeadSpriteIndex(int headIndex)
    {
        SetLocalArchiveData("SelfHeadIndex", headIndex);
    }

    public string GetSelfName()
    {
        return GetLocalArchiveData("SelfName", string.Empty);
    }

    public void SetSelfName(string name)
    {
        SetLocalArchiveData("SelfName", name);
    }


    public int GetGrenadeNum()
    {
        return GetLocalArchiveData("CsShootGrenadeNum", 1);
    }

    /// <summary>
    /// Negative counts are stored as 0, but GetGrenadeNum returns 1, not 0, for a key that was
    /// never written.
    /// </summary>
    public void SetGrenadeNum(int num)
    {
        num = num >= 0 ? num : 0;
        SetLocalArchiveData("CsShootGrenadeNum", num);
    }


    /// <summary>
    /// The compiler picks the setter overload from the argument type, and that choice fixes the
    /// PlayerPrefs type each key is stored as. Bools are turned into 0/1 ints before they reach
    /// these overloads.
    /// </summary>
    private void SetLocalArchiveData(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    private void SetLocalArchiveData(string key, float value)
    {
        PlayerPrefs.SetFloat(key, value);
    }


    private void SetLocalArchiveData(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }

    /// <summary>
    /// The type of the default argument picks the read overload, so each key is read with the type
    /// it is written with: int keys with an int default, Sensivity with a float.
    /// </summary>
    private int GetLocalArchiveData(string key, int defaultValue)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    private float GetLocalArchiveData(string key, float defaultValue)
    {
        return PlayerPrefs.GetFloat(key, defaultValue);
    }

    private string GetLocalArchiveData(string key, string defaultValue)
    {
        return PlayerPrefs.GetString(key, defaultValue);
    }

    private void DeletePrefsValue(string key)
    {
        PlayerPrefs.DeleteKey(key);
    }



    #endregion
}
