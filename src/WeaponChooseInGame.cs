/*
 * In-game weapon picker. UpdateWeaponListInfos splits WeaponManager's weapons into owned and
 * unowned, sorts the unowned ones by descending price, and places reused item views into two
 * grids, owned first. The views are created on the first refresh, one per weapon. A press on the
 * panel's own background hides the panel through GameManager, which also clears its shown flag.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class WeaponChooseInGame : MonoBehaviour, IPointerDownHandler
{
    public static WeaponChooseInGame instance;

    private List<WeaponItem> _weaponList = new List<WeaponItem>();

    private GridLayoutGroup _ownedWeaponContent;  // 拥有的
    private GridLayoutGroup _unownedWeaponContent;  // 未拥有的

    public WeaponChooseItemInGame _weaponItemPrefab; //武器的预设

    private List<WeaponChooseItemInGame> _inGameWeaponItemList = new List<WeaponChooseItemInGame>();
    private List<WeaponItem> _ownedWeaponItemList = new List<WeaponItem>();  // 拥有的
    private List<WeaponItem> _unOwnedWeaponItemList = new List<WeaponItem>();  // 未拥有的

    void Awake()
    {
        instance = this;
        _ownedWeaponContent = GameUtility.FindDeepChild<GridLayoutGroup>(this.gameObject, "GridLayOutGroup");
        _unownedWeaponContent = GameUtility.FindDeepChild<GridLayoutGroup>(this.gameObject, "GridLayOutGroup_Unowned");
    }

    /// <summary>
    /// 界面切换时要调用
    /// </summary>
    public void UpdateWeaponListInfos()
    {
        // 刷新数据
        _weaponList = WeaponManager.Instance.weapons;

        _ownedWeaponItemList.Clear();
        _unOwnedWeaponItemList.Clear();

        foreach (var item in _weaponList)
        {
            // A weapon counts as owned when its flag is set; a grenade also counts while the saved
            // grenade count is above zero.
            if (item.owned || (item.isGrenade && (ArchiveData.GetInstance().GetGrenadeNum() > 0)))
            {
                _ownedWeaponItemList.Add(item);
            }
            else
            {
                _unOwnedWeaponItemList.Add(item);
            }
        }

        if(_unOwnedWeaponItemList.Count > 0){
            _unOwnedWeaponItemList.Sort((WeaponItem w1,WeaponItem w2)=>{
                // Comparing w2 with w1 puts higher prices first, e.g. prices 100, 300, 200 sort to
                // 300, 200, 100.
                return w2.price.CompareTo(w1.price);
            });
        }
        // Views are created only on the first refresh; later refreshes reuse them.
        if (_inGameWeaponItemList.Count < 1)
        {
            // 创建数据
            CreateWeaponChooseItemInGame();
        }

        // index runs across both loops, so each weapon gets its own view, e.g. with 3 owned and 2
        // unowned, views 0 to 2 go to the owned grid and views 3 to 4 to the unowned grid.
        int index = 0;
        foreach (var item in _ownedWeaponItemList)
        {
            _inGameWeaponItemList[index].gameObject.SetActive(true);
            _inGameWeaponItemList[index].transform.SetParent(_ownedWeaponContent.transform);
            _inGameWeaponItemList[index].InitInfo(item);
            index++;
        }

        foreach (var item in _unOwnedWeaponItemList)
        {
            _inGameWeaponItemList[index].gameObject.SetActive(true);
            _inGameWeaponItemList[index].transform.SetParent(_unownedWeaponContent.transform);
            _inGameWeaponItemList[index].InitInfo(item);
            index++;
        }
    }

    /// <summary>
    /// 创建组件
    /// </summary>
    private void CreateWeaponChooseItemInGame()
    {
        if (_weaponItemPrefab == null)
        {
            return;
        }

        int weaponListLength = _weaponList.Count;
        int currentLength = _inGameWeaponItemList.Count;

        // Creates only the shortfall, e.g. 6 weapons and 0 existing views gives 6 new views.
        for (int i = 0; i < weaponListLength - currentLength; i++)
        {
            WeaponChooseItemInGame item = GameObject.Instantiate(_weaponItemPrefab);
            item.transform.SetParent(_ownedWeaponContent.transform);
            item.transform.localScale = Vector3.one;
            item.transform.localPosition = Vector3.zero;
            item.transform.localEulerAngles = Vector3.zero;

            _inGameWeaponItemList.Add(item);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // The name check closes the panel only when the press hits this panel object itself, not a
        // child item.
        if (eventData.pointerCurrentRaycast.gameObject.name == this.gameObject.name)
        {
            HideChoosePlane();
        }
    }

    /// 隐藏选择面板
    public void HideChoosePlane(){
        gameObject.SetActive(false);
        GameManager.Instance.ShowWeaponChooseInGame(false);
    }

    void Update()
    {

    }
}
