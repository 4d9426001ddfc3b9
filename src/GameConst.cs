/*
 * Runtime session state held by a lazily created singleton: the selected map and level, enemy
 * counts, an end-of-game flag and weapon data keyed by weapon name. It maps the selected map
 * button name to a scene name and decides map locks from progress stored through ArchiveData.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameConst
{
    private static GameConst instance;
    public bool isGameEnd;
    public string mapProdutId = "com.map.unlock";
    public int enemyStartCount = 2;
    public int enemyMaxCount = 12;
    public string currentMapName = string.Empty;
    public int currentMapLevel = 1;
    private Dictionary<string, WeaponMessage> weaponMessageDeci = new Dictionary<string, WeaponMessage>();

    public GameConst()
    {

    }

    public static GameConst GetInstance()
    {
        if (instance == null)
        {
            instance = new GameConst();
        }
        return instance;
    }

    public string GetSceneName()
    {
        string sceneName = "cs2";
        // Unknown or empty names, including the initial empty currentMapName, fall to the default
        // and load cs4, the same scene as ChooseMapBtn1.
        switch (currentMapName)
        {
            case "ChooseMapBtn1":
                sceneName = "cs4";
                break;

            case "ChooseMapBtn2":
                sceneName = "cs2";
                break;

            case "ChooseMapBtn3":
                sceneName = "cs3";
                break;

            case "ChooseMapBtn4":
                sceneName = "cs1";
                break;

            case "ChooseMapBtn5":
                sceneName = "cs5";
                break;

            case "ChooseMapBtn6":
                sceneName = "cs6";
                break;

            case "ChooseMapBtn7":
                sceneName = "cs7";
                break;

            default:
                sceneName = "cs4";
                break;
        }

        return sceneName;
    }

    public Dictionary<string, WeaponMessage> WeaponMessageDeci
    {

        get
        {
            return weaponMessageDeci;
        }
    }

    /// <summary>
    /// A stored unlock value of 1 wins outright. Otherwise maps 1 to 4 are never locked, and higher
    /// maps stay locked until the levels of all earlier maps sum to (mapIndex - 1) * 40 / 2.
    /// Example: map 5 needs 80, while four unplayed earlier maps count 1 each, giving 4, so it
    /// stays locked. For indices above 4, MapLevelPlane.instance must exist.
    /// </summary>
    public bool CheckIsLocked(int mapIndex)
    {

        int isUnLock = ArchiveData.GetInstance().GetIsUnLockedNum("ChooseMapBtn" + mapIndex);

        if (isUnLock == 1)
        {
            return false;
        }

        bool isLocked = false;

        if (mapIndex > 4)
        {
            int mapCount = MapLevelPlane.instance._mapList.Count;
            int levelCount = DownMapIndexUnlockLevelNum(mapIndex);
            isLocked = levelCount < (mapIndex - 1) * GameConfig.eachMapLevelCount / 2;
        }

        return isLocked;
    }

    public int DownMapIndexUnlockLevelNum(int mapIndex)
    {
        int num = 0;
        for (int i = 1; i < mapIndex; i++)
        {
            num += ArchiveData.GetInstance().GetMapLevel("ChooseMapBtn" + i);
        }
        return num;
    }

    public  void AddWeaponMessageDeci(WeaponMessage wm)
    {
        // The first WeaponMessage registered under a name is kept; later ones with the same
        // weaponName are ignored.
        if (!weaponMessageDeci.ContainsKey(wm.weaponName))
        {
            weaponMessageDeci.Add(wm.weaponName, wm);
        }
    }
}
