/*
 * Persistent singleton holding the weapon list. Ownership is saved in PlayerPrefs under "weapon"
 * as one character per weapon. InitWeapon runs from Start and, while isClearWeapon is set, first
 * overwrites the saved string so only the first two weapons are owned. Save2File writes the string
 * back and can also upload through GamePlayData. OnDisable saves without upload.
 */
using System.Collections.Generic;
using UnityEngine;


public class WeaponManager : MonoBehaviour {
    //单一对象模式
    public static WeaponManager Instance;

    public List<WeaponItem> weapons;

    public string tryWeaponName = string.Empty;

	public bool isClearWeapon = true;

    public WeaponManager()
    {

    }
    public void Awake() {
        // A later instance neither replaces Instance nor is destroyed.
        if (Instance == null) {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    /// <summary>
    /// 返回试用的武器名字
    /// </summary>
    /// <returns></returns>
    public string TryWeaponName() {
        return tryWeaponName;
    }

    /// <summary>
    /// 设置试用的名字
    /// </summary>
    /// <param name="name"></param>
    public void SetTryWeaponName(string name) {
        tryWeaponName = name;
    }

    public void Start()
    {
        InitWeapon();
    }

    public void OnDisable()
    {
        Save2File();
    }

    public string WeaponString()
    {
        string s = string.Empty;
        for(int i =0;i<weapons.Count;i++)
        {
            // Gives one character per weapon, so owned, owned, not owned gives "110".
            s += weapons[i].owned ? "1" : "0";
        }
        return s;

    }

    private void InitWeaponSavedString()
    {
        for (int i = 2; i < weapons.Count; i++)
        {
            weapons[i].owned = false;
        }
    }

    public void Save2File(bool isUpload = false) {
        string s = WeaponString();
        PlayerPrefs.SetString("weapon", s);
        if (isUpload) GamePlayData.SaveCloudData();
    }

    private void ClearWeapon()
    {
        string s = string.Empty;
        s += "11";
        // Writes "11" and then Count - 1 zeros, such as "11000" for four weapons. InitWeapon reads
        // only the first Count characters.
        for (int i = 1; i < weapons.Count; i++)
        {
            s += "0";
        }
        PlayerPrefs.SetString("weapon", s);
        Debug.LogError("clear\t" + PlayerPrefs.GetString("weapon"));
    }

    /// <summary>
    /// 初始化武器从playerPrfes里面
    /// </summary>
    public void InitWeapon()
    {
        if (isClearWeapon)
            ClearWeapon();

        string s = PlayerPrefs.GetString("weapon", string.Empty);
        Debug.Log("InitWeapon\t" + PlayerPrefs.GetString("weapon"));
        // 如果一个都没有
        if (s == string.Empty)
        {
            InitWeaponSavedString();
            Save2File();
        }
        else
        {
            for (int i = 0; i < weapons.Count; i++)
            {
				if (i < s.Length) {
					// Any character other than '0' counts as owned, and weapons past the end of
					// the string are unowned.
					weapons [i].owned = s [i] == '0' ? false : true;
				} else {
					weapons [i].owned = false;
				}
            }

			// After a saved string is loaded, the first two weapons are owned whatever it says.
			// The list needs at least two entries.
			weapons [0].owned = true;
			weapons [1].owned = true;
        }
    }

    void Update()
    {
        if(GameConfig.isDebuged&&Input.GetKeyDown(KeyCode.Tab))
        {
            vp_WeaponHandler wh = GameObject.Find("Player").GetComponent<vp_WeaponHandler>();
            vp_PlayerInventory pi = wh.gameObject.GetComponent<vp_PlayerInventory>();
            Debug.Log("tab\tUnitNum \t" + wh.m_PlayerHandle.CurrentWeaponClipCount.Get());
            // Debug path: Tab gives the object named Player one unit of the item type at index 5,
            // through both the weapon handler and the inventory.
            wh.m_PlayerHandle.AddItem.Try(weapons[5].type, 1);
            pi.TryGiveItem(weapons[5].type,1);
        }
    }

}
