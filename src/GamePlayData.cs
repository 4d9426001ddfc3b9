/*
 * Syncs the local save with a PlayFab user-data entry stored as JSON under csPlayerData.
 * SaveCloudData gathers values from ArchiveData and PlayerPrefs, writes them as JSON text and
 * uploads it. DealPlayFabSavedData compares the downloaded SavedDataVersion with the local one,
 * and the newer side wins. A newer cloud copy overwrites local values and fires refresh events,
 * while a newer local copy is uploaded again. Versions rise and uploads happen only once
 * PlayFabManager's isFirstDownDownData is set.
 */
using UnityEngine;
using PlayFab.ClientModels;
using PlayFab.Json;
using System;
using System.Security.Cryptography;

public class GamePlayData
{
    /// <summary>
    /// These JSON field names must match the keys written by the format string in SaveCloudData.
    /// </summary>
    private static string savedDataVersion = "SavedDataVersion";
    private static string weapon = "Weapon";
    private static string money = "PlayerMoney";
    private static string mapLevel = "PlayerMapLevel";
    private static string mapIsLocked = "MapIsUnlocked";
    private static string headshotNum = "HeadshotNum";
    private static string killNum = "KillNum";
    private static string headIndex = "HeadIndex";
    private static string isNoAds = "IsNoAds";
    private static string  isNeedDownLoadLeaderboard = "IsNeedDownLoadLeaderboard";
    private static string grenadeNum = "Grenade";

    public static void SaveCloudData()
    {

        int localSavedV = ArchiveData.GetInstance().GetLocalSavedVersion();
        // A save counts as a new version only after the first download has happened. A save made
        // before that neither raises the version nor uploads.
        if(PlayFabManager.instance != null && PlayFabManager.instance.isFirstDownDownData)
        {
            localSavedV = localSavedV + 1;
            ArchiveData.GetInstance().SetLocalSavedVersion(localSavedV);
        }

        string weaponName = PlayerPrefs.GetString("weapon");
        int playerMoney = ArchiveData.GetInstance().GetPlayerMoney();
        string maplevels = string.Empty;
        string maplocks = string.Empty;
        int headshot = ArchiveData.GetInstance().GetHeadshotNum();
        int kill = ArchiveData.GetInstance().GetKillNum();
        int headIndex = ArchiveData.GetInstance().GetSelfHeadSpriteIndex();
        int isNoAds = ArchiveData.GetInstance().GetIsCostMoney();
        int isNeedDownLeaderBorad = ArchiveData.GetInstance().GetIsNeedDownLoadLeaderboard();
        int grenadeNum = ArchiveData.GetInstance().GetGrenadeNum();
       

        int totalMapNum = GameConfig.totalMapNum;
        // Maps are numbered from 1 and stored under ChooseMapBtn plus the number, with values
        // joined by commas. Maps 1 to 4 are always written as unlocked (1). For example, with 6
        // maps where map 5 reads 0 and map 6 reads 1, the locks become 1,1,1,1,0,1.
        for (int i = 1; i <= totalMapNum; i++)
        {
            maplevels += ((i == 1) ? string.Empty : ",") + ArchiveData.GetInstance().GetMapLevel("ChooseMapBtn" + i);
            maplocks += ((i == 1) ? string.Empty : ",") + ((i < 5) ? "1" : ArchiveData.GetInstance().GetIsUnLockedNum("ChooseMapBtn" + i).ToString());
        }

        // A version of 0 or below is sent as 1.
        int savedV = localSavedV <= 0 ? 1 : localSavedV;

        string saveData = string.Format("\"SavedDataVersion\":{0}, \"Weapon\":\"{1}\",\"PlayerMoney\":{2}, \"PlayerMapLevel\":\"{3}\", " +
            "\"MapIsUnlocked\":\"{4}\",\"HeadshotNum\":{5},\"KillNum\":{6},\"HeadIndex\":{7},\"IsNoAds\":{8},\"IsNeedDownLoadLeaderboard\":{9},\"Grenade\":{10}",
            savedV, weaponName, playerMoney, maplevels, maplocks, headshot, kill,headIndex,isNoAds,isNeedDownLeaderBorad,grenadeNum);
        string saveDataStr = "{" + saveData + "}";

        if (PlayFabManager.instance != null && PlayFabManager.instance.isFirstDownDownData)
        {
            PlayFabManager.instance.UpdateUserPublisherData_Client(PlayFabManager.instance.csPlayerData, saveDataStr);            
        }
        else
        {
            Debug.Log("Cannot Upload Data");
        }
       


    }

    public static void DealPlayFabSavedData(GetUserDataResult resultData)
    {

        string csData = PlayFabManager.instance.csPlayerData;
        int localSavedV = ArchiveData.GetInstance().GetLocalSavedVersion();
        // No entry under this key means there is nothing in the cloud yet, so the local data is
        // uploaded.
        if (resultData.Data == null || !resultData.Data.ContainsKey(csData))
        {
            Debug.Log("SavedData                                        1");
            SaveCloudData();
        }
        else
        {
            Debug.Log("DealPlayFabSavedData    DealPlayFabSavedData     " + csData);
            foreach (var item in resultData.Data)
            {
                if (item.Key == csData)
                {
                    // Only the entry under csPlayerData is read, and its value is the JSON text
                    // that SaveCloudData writes.
                    JsonObject jsonResult = PlayFabSimpleJson.DeserializeObject<JsonObject>(item.Value.Value, null);

                    int savedDataVersionCs = int.Parse(jsonResult[savedDataVersion].ToString());//数据版本号
                    Debug.Log("DealPlayFabSavedData localVersion " + localSavedV + "   savedVersion  " + savedDataVersionCs);
                    // Equal versions change nothing; only a strictly newer cloud copy is applied.
                    if (localSavedV < savedDataVersionCs)
                    {
                        string weaponName = jsonResult[weapon].ToString();
                        // Uses the same PlayerPrefs key, weapon, that SaveCloudData reads from.
                        PlayerPrefs.SetString("weapon", weaponName);                 
                        WeaponManager.Instance.InitWeapon();

                        int moneyNum = int.Parse(jsonResult[money].ToString());
                        ArchiveData.GetInstance().SetPlayerMoney(moneyNum);

                        string mapLevels = jsonResult[mapLevel].ToString();
                        Debug.Log(mapLevels + "  mapLevels");
                        string[] levels = mapLevels.Split(',');
                        int levelMapIndex = 1;
                        foreach (string item_ in levels)
                        {
                            int levelNum = 0;

                            // The map index only advances on a value that parses, so an unparsable
                            // entry is skipped and later values move up a slot. For example, 3,,5
                            // sets map 1 to 3 and map 2 to 5.
                            if (int.TryParse(item_, out levelNum))
                            {
                                ArchiveData.GetInstance().SetMapLevel("ChooseMapBtn" + levelMapIndex, levelNum);
                                levelMapIndex = levelMapIndex + 1;
                            }

                        }

                        string mapLocked = jsonResult[mapIsLocked].ToString();
                        Debug.Log(mapLocked + "  maplocks");
                        string[] locks = mapLocked.Split(',');
                        int lockMapIndex = 1;
                        foreach (string item_ in locks)
                        {
                            int lockedNum = 0;

                            if (int.TryParse(item_, out lockedNum))
                            {
                                ArchiveData.GetInstance().SetIsUnLockedNum("ChooseMapBtn" + lockMapIndex, lockedNum);
                                lockMapIndex = lockMapIndex + 1;
                            }

                        }

                        int headShotnumLocal = int.Parse(jsonResult[headshotNum].ToString());
                        ArchiveData.GetInstance().SetHeadshotNum(headShotnumLocal);

                        int killnumLocal = int.Parse(jsonResult[killNum].ToString());
                        ArchiveData.GetInstance().SetKillNum(killnumLocal);
                        int headIndexLocal = int.Parse(jsonResult[headIndex].ToString());
                        ArchiveData.GetInstance().SetSelfHeadSpriteIndex(headIndexLocal);

                        int isNoAdsLocal = int.Parse(jsonResult[isNoAds].ToString());
                        ArchiveData.GetInstance().SetIsCostMoney(isNoAdsLocal);

                        int isNedDownLoad = int.Parse(jsonResult[isNeedDownLoadLeaderboard].ToString());
                        ArchiveData.GetInstance().SetIsNeedDownLoadLeaderboard(isNedDownLoad);

                        int grenadeNumLocal = int.Parse(jsonResult[grenadeNum].ToString());
                        ArchiveData.GetInstance().SetGrenadeNum(grenadeNumLocal);
                        // Adopting the cloud version makes the next comparison equal, so the same
                        // data is not applied twice.
                        ArchiveData.GetInstance().SetLocalSavedVersion(savedDataVersionCs);

                        EventDispatcher.GetInstance().GetEventManagerInstance.TriggerEvent("On_OnSelfInfoChanged");
                        EventDispatcher.GetInstance().GetEventManagerInstance.TriggerEvent("On_OnUnlockMapByCost");
                        // Passing 0 as the old amount makes AssetCoin count up from zero to the
                        // restored money.
                        EventDispatcher.GetInstance().GetEventManagerInstance.TriggerEvent<int>("ON_MONEYNUM_CHANGED",0);
                    }
                    else if (localSavedV > savedDataVersionCs)
                    {
                        // Uploads the local copy; since the first download is done, this also
                        // raises the local version once more.
                        SaveCloudData();
                    }

                    // Recorded whichever side was newer.
                    PlayFabManager.instance.playfabDataSavedVersion = savedDataVersionCs;

                }
            }
        }
    }

}
