/*
 * Scene-wide hub reached through the static Instance. Awake finds the spawn pool, look pad, player
 * input, weapon handler, joystick and inventory by scene object name, then hooks the look pad's
 * pointer and move callbacks. It spawns bullets and pickup items from the shared pool and despawns
 * them. While enabled it listens for ON_PICK_UP_WEAPON_ITEM and gives the player the picked-up
 * weapon. It also opens the shop and the in-game weapon chooser.
 */
using DG.Tweening;
using TelneDor.Services.Promotion;
using PathologicalGames;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour, EventListener
{
    public static GameManager Instance;

    private SpawnPool _spawnPool;

    [HideInInspector]
    public ETCTouchPad _etcTouchPad;
    [HideInInspector]
    public vp_FPInputMobile _vp_player;
    [HideInInspector]
    public ETCJoystick _joystick;
    public vp_WeaponHandler _weaponHandle;
    private vp_PlayerInventory _vpPlayerInv;

    private bool _isPointDown;
    private bool _isCanFire;
    private float _weaponFireSleep;
    private float _realFireSleep;

    public bool isShowWeaponChoosePlane;

    public WeaponChooseInGame weaponChooseInGame;

    public ShopPlane _shopPlane;  //  内购显示板
    public GameObject m79FirePosition;

    public int killEnemyNum;
    public int headShotNum;

    public vp_ItemType type;

    void Awake()
    {
        // Instance is set in Awake, so other scripts can reach it from their own Start or later; a
        // second GameManager would overwrite it.
        Instance = this;
        // GameObject.Find matches by name, so the scene needs objects named SpawnPool, LookPad,
        // Player and WalkController carrying these components, or Awake throws.
        _spawnPool = GameObject.Find("SpawnPool").GetComponent<SpawnPool>();
        _etcTouchPad = GameObject.Find("LookPad").GetComponent<ETCTouchPad>();

        _vp_player = GameObject.Find("Player").GetComponent<vp_FPInputMobile>();
        _weaponHandle = _vp_player.gameObject.GetComponent<vp_WeaponHandler>();
        _joystick = GameObject.Find("WalkController").GetComponent<ETCJoystick>();

        _vpPlayerInv = _weaponHandle.gameObject.GetComponent<vp_PlayerInventory>();

        _etcTouchPad.OnPointerDownCallBack += OnTouchStart;  // registering events
        _etcTouchPad.OnPointerUpCallBack += OnTouchEnd;
        // Leaving the pad is handled like lifting the finger, so the flags also reset when the
        // touch slides off the pad.
        _etcTouchPad.OnPointerExitCallBack += OnTouchEnd;

        _etcTouchPad.onMoveStart.AddListener(OnMoveStart);
        _etcTouchPad.onMove.AddListener(OnMove);
        _etcTouchPad.onMoveEnd.AddListener(OnMoveEnd);
    }

    void Start()
    {
        Debug.LogWarning("ETCInput :  LookPad  exist");
        ETCInput.SetControlSwipeOut("LookPad", true);
        ETCInput.SetControlSwipeOut("Attack", true);
        AudioManager.instance.StopPlayGameingMusic();
    }

    void OnEnable()
    {
        weaponChooseInGame.gameObject.SetActive(false);

        AudioManager.instance.StopPlayGameingMusic();
        RegisterEvent();
    }

    void OnDisable()
    {
        // Disabling this manager leaves the shared GameConst isGameEnd flag false.
        GameConst.GetInstance().isGameEnd = false;
        UnRegisterEvent();
    }

    public void OnClickBuyBtn()
    {
        // Pauses scaled time while the shop panel is open; nothing in this class sets timeScale
        // back.
        Time.timeScale = 0;
        _shopPlane.gameObject.SetActive(true);
    }

    public void RegisterEvent()
    {
        // Uses the same event name and argument types that PickUpWeaponItem triggers with;
        // UnRegisterEvent removes the same key and delegate.
        EventDispatcher.GetInstance().GetEventManagerInstance.AddEventListener<GameObject, string, int>(
          "ON_PICK_UP_WEAPON_ITEM", PickUpWeapon);
    }

    public void UnRegisterEvent()
    {
        EventDispatcher.GetInstance().GetEventManagerInstance.RemoveEventListener<GameObject, string, int>(
          "ON_PICK_UP_WEAPON_ITEM", PickUpWeapon);
    }

    public void ShowWeaponChooseInGame(bool isShow)
    {
        this.isShowWeaponChoosePlane = isShow;
        weaponChooseInGame.gameObject.SetActive(isShow);
        // The list is refreshed even when hiding the panel.
        weaponChooseInGame.UpdateWeaponListInfos();

    }

    /// <summary>
    /// 创建发射子弹
    /// </summary>
    public GameObject CreateShootBullet(Transform bullet, Vector3 position, Quaternion rotation, float damage)
    {
        // Pooled objects keep state from earlier use, so position, rotation and bullet data are
        // set again on every spawn.
        GameObject go = SpawnPool_Spawn(bullet);
        go.transform.position = position;
        go.transform.rotation = rotation;
        //获取子弹的伤害
        AS_Bullet aS_Bullet = go.GetComponent<AS_Bullet>();
        if (aS_Bullet != null)
        {
            // Clear comes before AS_Awake and AS_Start, so a reused bullet is reset before it gets
            // this shot's damage, source and origin.
            aS_Bullet.Clear();
            aS_Bullet.AS_Awake(damage);
            aS_Bullet.SetSource(bullet);
            // Uses the m79FirePosition marker when one is assigned, otherwise the spawn position
            // passed in.
            aS_Bullet.firePosition = m79FirePosition == null ? position : m79FirePosition.transform.position;
            aS_Bullet.AS_Start();
        }

        vp_Grenade vp_Grenade = go.GetComponent<vp_Grenade>();
        if (vp_Grenade != null)
        {
            // Each spawned grenade takes one from the saved count, e.g. a stored 3 becomes 2.
            int GrenadeNum = ArchiveData.GetInstance().GetGrenadeNum();
            GrenadeNum = GrenadeNum - 1;
            ArchiveData.GetInstance().SetGrenadeNum(GrenadeNum);

            vp_Grenade.AddFoeceToGrenade();
            _vp_player.FPPlayer.Attack.Stop(2);
        }

        return go;
    }

    /// <summary>
    /// 增加武器的子弹个数
    /// </summary>
    /// <param name="wi"></param>
    /// <param name="num"></param>
    public void AddWeaponUnits(WeaponItem wi, int num)
    {
        // The weapon's bullet type is cast with as, so a type that is not a vp_UnitType reaches
        // TryGiveUnits as null.
        _vp_player.GetComponent<vp_PlayerInventory>().TryGiveUnits(wi._bulletType as vp_UnitType, num);
    }

    /// <summary>
    /// 从对象池里拿东西
    /// </summary>
    /// <param name="prefab"></param>
    /// <returns></returns>
    public GameObject SpawnPool_Spawn(Transform prefab)
    {
        return _spawnPool.Spawn(prefab).gameObject;
    }

    /// <summary>
    /// 对象池里注销
    /// </summary>
    /// <param name="tran"></param>
    public void SpawnPool_DesSPawn(Transform tran)
    {
        _spawnPool.Despawn(tran);
    }

    /// <summary>
    /// 创建拾起枪的时候的道具
    /// </summary>
    /// <param name="position"></param>
    /// <param name="weaponName"></param>
    public void CreatePickUpWeaponItem(Vector3 position, string weaponName)
    {
        // No pickup drops when GameController reports fewer than 1 living person; with no
        // GameController present, the check is skipped and the item spawns.
        if (GameController.instance && (GameController.instance.GetLivePeople() < 1))
        {
            return;
        }

        GameObject pickUpWeaponItem = SpawnPool_Spawn(ResourceManager.GetInstance().GetPickUpWeaponItem(weaponName).transform);
        pickUpWeaponItem.transform.localScale = Vector3.one;
        // Lifted 0.7 units above the given position.
        pickUpWeaponItem.transform.position = position + new Vector3(0, 0.7f, 0);
        pickUpWeaponItem.transform.rotation = Quaternion.identity;
    }

    /// <summary>
    /// 拾起枪支
    /// </summary>
    /// <param name="pickUpItem"></param>
    /// <param name="weaponName"></param>
    void PickUpWeapon(GameObject pickUpItem, string weaponName, int weaponIndex)
    {
        // If weaponIndex is outside the weapon list, giving and equipping are skipped, but the
        // pickup is still returned to the pool.
        if (WeaponManager.Instance && (WeaponManager.Instance.weapons.Count > weaponIndex))
        {
            // AddItem gets the weapon's item type and a count of 1, then SetWeaponByName switches
            // to it.
            _weaponHandle.m_PlayerHandle.AddItem.Try(new object[] { WeaponManager.Instance.weapons[weaponIndex].type, 1 });
            _weaponHandle.m_PlayerHandle.SetWeaponByName.Try(weaponName);
        }
        SpawnPool_DesSPawn(pickUpItem.transform);
    }

    public void OnDestroy()
    {

    }

    public void OnTouchStart(PointerEventData eventData)
    {

    }

    public void OnTouchEnd(PointerEventData eventData)
    {
        _isPointDown = false;
        _isCanFire = false;
    }

    public void OnMoveStart()
    {

    }

    public void OnMove(Vector2 ve)
    {
        // Dragging on the look pad clears both flags, just as OnTouchEnd does.
        _isPointDown = false;
        _isCanFire = false;
    }

    public void OnMoveEnd()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }
}
