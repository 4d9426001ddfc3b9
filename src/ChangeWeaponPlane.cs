/*
 * Lists one profile item per weapon from WeaponManager each time the panel is enabled, reusing a
 * pool of WeaponItem_Profile instances under a grid and hiding any spare ones.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChangeWeaponPlane : MonoBehaviour
{
    private GridLayoutGroup _weaponContent;
    public WeaponItem_Profile _weaponItemPrefab;
    private List<WeaponItem> _weaponList = new List<WeaponItem>();
    private List<WeaponItem_Profile> _profileWeaponItemList = new List<WeaponItem_Profile>();
    private void Awake()
    {
        _weaponContent = GameUtility.FindDeepChild<GridLayoutGroup>(gameObject, "GridLayoutGroup_WeaponContent");
    }
    private void OnEnable()
    {
        // The list is re-read on every enable, so the items reflect WeaponManager's weapons at the
        // time of opening.
        _weaponList = WeaponManager.Instance.weapons;
        UpdateWeaponListInfos();
    }

    private void OnDisable()
    {

    }

    private void OnClickBackBtn()
    {
        SelfProfile.instance.ShowSelfInfoPlane();
        gameObject.SetActive(false);
    }

    public void UpdateWeaponListInfos()
    {
        CreateWeaponItem_Profile();
        int indexNum = 0;
        foreach (WeaponItem weaponItem in _weaponList)
        {
            // Slot i shows weapon i; CreateWeaponItem_Profile runs first so the pool can cover
            // every weapon.
            _profileWeaponItemList[indexNum].gameObject.SetActive(true);
            _profileWeaponItemList[indexNum].InitInfo(weaponItem);
            indexNum++;
        }
        // Continues from the first unused slot and hides the rest; e.g. 4 pooled items and 3
        // weapons hides slot 3, which happens when the list is shorter than at an earlier opening.
        for (; indexNum < _profileWeaponItemList.Count; indexNum++)
            _profileWeaponItemList[indexNum].gameObject.SetActive(false);
    }

    private void CreateWeaponItem_Profile()
    {
        if (_weaponItemPrefab == null)
            return;
        int targetNum = _weaponList.Count;
        int curNum = _profileWeaponItemList.Count;
        // A zero or negative difference creates nothing, so the pool never shrinks; the caller
        // hides extras instead.
        int needToCreateNum = targetNum - curNum;
        for (int i = 0; i < needToCreateNum; i++)
        {
            WeaponItem_Profile curWeaponItem = GameObject.Instantiate<WeaponItem_Profile>(_weaponItemPrefab);
            // SetParent keeps the world transform by default, so the local transform values are
            // reset for the grid.
            curWeaponItem.transform.SetParent(_weaponContent.transform);
            curWeaponItem.transform.localScale = Vector3.one;
            curWeaponItem.transform.localPosition = Vector3.zero;
            curWeaponItem.transform.localEulerAngles = Vector3.zero;
            _profileWeaponItemList.Add(curWeaponItem);
        }
    }
    // Update is called once per frame
    void Update()
    {

    }
}
