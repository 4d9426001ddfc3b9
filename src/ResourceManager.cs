/*
 * Lazily created singleton that loads prefabs, sprites, materials, audio clips and JSON text from
 * Unity Resources folders by fixed relative paths. Most getters load on every call and return
 * whatever Resources.Load gives. The hit-ground particles, skyboxes and country codes are cached
 * in fields after their first load. Sprite getters load a prefab or SpriteRenderer and take its
 * sprite, so the asset at each path must carry that component. LoadWeaponMessageThings pushes
 * parsed weapon descriptions into GameConst instead of returning them.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class ResourceManager
{

    // 6 -- HitGround特效
    GameObject hitGroundParticle;
    GameObject hitGroundParticleShotGun;



    private static ResourceManager instance = null;

    /// <summary>
    /// Names of the country flag assets, built by GetCountryCodeList.
    /// </summary>
    List<string> _countryCodeList;
    public string localUIPath = "UIInterface/";

    public static ResourceManager GetInstance()
    {
        if (instance == null)
        {
            instance = new ResourceManager();
        }
        return instance;
    }
    public List<AudioClip> GetAllAudioClip()
    {
        // Loads every AudioClip under Resources/Music; AudioManager keys them by name.
        return new List<AudioClip>(Resources.LoadAll<AudioClip>("Music/"));
    }
    public Sprite GetMapAndShopBtnSprite(bool isSelected)
    {
        string path = localUIPath + "MenuPlaneThings/" + (isSelected ? "ShopSelected" : "ShopNormal");
        // The shop button sprite comes from a prefab's SpriteRenderer at a path chosen by the
        // selection state.
        return Resources.Load<GameObject>(path).GetComponent<SpriteRenderer>().sprite;
    }
    List<Material> skyBoxList;
    public List<Material> SkyBoxList
    {
        get
        {
            // Loaded once on first access; later reads return the same list.
            if (skyBoxList == null)
            {
                skyBoxList = new List<Material>(Resources.LoadAll<Material>("Game/Sky"));
            }
            return skyBoxList;
        }
    }
    public GameObject[] GetEnemyObjects()
    {
        string path = "Game/Enemy/";
        return Resources.LoadAll<GameObject>(path);
    }
    public GameObject GetParticleBlood()
    {
        return Resources.Load<GameObject>("Game/Particle/BloodFX");
    }
    public GameObject HitGroundParticle
    {
        get
        {
            // Unity's object bool check also treats a destroyed object as missing, so in that case
            // it is loaded again.
            if (!hitGroundParticle)
            {
                hitGroundParticle = Resources.Load<GameObject>("Game/Particle/BulletHitGround");
            }
            return hitGroundParticle;
        }
    }
    public GameObject HitGroundParticle_ShotGun
    {
        get
        {
            if (!hitGroundParticleShotGun)
            {
                hitGroundParticleShotGun = Resources.Load<GameObject>("Game/Particle/BulletHitGround_ShotGun");
            }
            return hitGroundParticleShotGun;
        }
    }
    public GameObject GetWindowPrefab(UIType type)
    {
        string path = UIResourceDefines.GetUIPrefabPath(type);
        return Resources.Load<GameObject>(path);
    }

    public GameObject GetUIWindowPanelPrefab()
    {
        return Resources.Load<GameObject>("UIInterface/Common/UIWindowPanel");
    }

    public GameObject GetMapLevelToggle()
    {

        return Resources.Load<GameObject>("UIInterface/Toggle_Map");
    }
    public GameObject GetPickUpWeaponItem(string itemName)
    {
        return Resources.Load<GameObject>("Game/PickUpWeapons/" + itemName);
    }

    public GameObject GetTips()
    {
        return Resources.Load<GameObject>("UIInterface/Common/Tips");
    }


    /**
	 * 加载武器的描述
	 */
    public void LoadWeaponMessageThings()
    {
        TextAsset jsonText = Resources.Load("WeaponDescription/WeaponDescription") as TextAsset;

        // Expects a top-level "weapons" array whose entries each hold the six string fields read
        // below; a missing file makes reading its text throw.
        JsonData jsonObject = JsonMapper.ToObject<JsonData>(jsonText.text); 
        JsonData jsonDataM = jsonObject["weapons"];

        foreach (JsonData item in jsonDataM)
        {
            WeaponMessage weapMessage = new WeaponMessage();

            weapMessage.weaponName = item["weaponName"].ToString();

            weapMessage.chinese_Des = item["chinese_Des"].ToString();
            weapMessage.english_Des = item["english_Des"].ToString();
            weapMessage.chinese_Des_Tra = item["chinese_Des_Tra"].ToString();
            weapMessage.japanese_Des = item["japanese_Des"].ToString();
            weapMessage.portuguese_Des = item["portuguese_Des"].ToString();

            Debug.Log(weapMessage.weaponName);

            GameConst.GetInstance().AddWeaponMessageDeci(weapMessage);
        }
    }
    public List<SpriteRenderer> GetBlingBlingSprites()
    {
        List<SpriteRenderer> sprites = new List<SpriteRenderer>(Resources.LoadAll<SpriteRenderer>("UIInterface/BlingBling/"));
        // Sorted by name so callers get a fixed order rather than the order LoadAll returns.
        sprites.Sort((v1, v2) =>
        {
            return v1.name.CompareTo(v2.name);
        });
        return sprites;
    }

    public Sprite GetLeaderBoardRankIMg(int rank)
    {
        // Clamps to 1..3: rank 0 becomes 1, rank 7 becomes 3, and rank 2 stays 2.
        rank = (rank >= 1) ? ((rank <= 3) ? rank : 3) : 1;
        string resPath = "LeaderBoard/Rank/Rank" + rank;

        return Resources.Load<SpriteRenderer>(resPath).sprite;
    }

    public Sprite GetLeaderBoardTitleImg(bool isHeadShot)
    {
        return Resources.Load<SpriteRenderer>("LeaderBoard/LeaderBoardTitleImg/" + (isHeadShot ? "HeadShot" : "Kill")).sprite;
    }

    public Sprite GetHeadSprite(int headindex)
    {
        // An index of zero or below maps to the unknown head; index 4 loads
        // HeadSprite/HeadSprites/HeadSprite4.
        return Resources.Load<SpriteRenderer>("HeadSprite/" + ((headindex <= 0) ? "UnKnown/Unknown" : "HeadSprites/HeadSprite" + headindex)).sprite;
    }
    public List<string> GetCountryCodeList()
    {

        // Rebuilt when null or empty, with each asset name kept only once.
        if (_countryCodeList == null || _countryCodeList.Count < 1)
        {
            _countryCodeList = new List<string>();
            List<SpriteRenderer> countryCodeList = new List<SpriteRenderer>(Resources.LoadAll<SpriteRenderer>("CountryCodeIcon/"));
            foreach (SpriteRenderer sr in countryCodeList)
            {
                if (!_countryCodeList.Contains(sr.name))
                    _countryCodeList.Add(sr.name);
            }
        }
        return _countryCodeList;
    }

    public Sprite GetPlayerCountryImg(string countryCode)
    {
        return Resources.Load<SpriteRenderer>("CountryCodeIcon/" + countryCode).sprite;
    }

    public List<Sprite> GetHeadSprites()
    {
        List<SpriteRenderer> headSprites = new List<SpriteRenderer>(Resources.LoadAll<SpriteRenderer>("HeadSprite/HeadSprites/"));
        // Names are sorted as strings, so HeadSprite10 comes before HeadSprite2; GetHeadSprite
        // builds its path from the index, not from a position in this list.
        headSprites.Sort((v1, v2) =>
        {
            return v1.name.CompareTo(v2.name);
        });
        List<Sprite> sprites = new List<Sprite>();
        foreach (SpriteRenderer ren in headSprites)
        {
            sprites.Add(ren.sprite);
        }
        return sprites;
    }
}
