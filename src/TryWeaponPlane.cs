using UnityEngine;
using UnityEngine.UI;

// The trial weapon offer on the map chooser: a completed video lends the shown weapon
// (WeaponManager's try weapon, saved as the player's try weapon name).
public class TryWeaponPlane : MonoBehaviour
{
    public Image weaponImg;
    public Text weaponNameTxt;
    public Button watchBtn;

    private WeaponItem _tryWeapon;

    void Awake()
    {
        EventTriggerListener.OnClickAddListener(watchBtn, OnClickWatchBtn);
    }

    // isTrying: the weapon is the player's saved trial weapon, so the loan goes on; false for a new offer.
    public void SetTryWeaponIndex(WeaponItem weapon, bool isTrying = true)
    {
        _tryWeapon = weapon;
        weaponImg.sprite = weapon.whiteGunSprite;
        weaponNameTxt.text = weapon.type.DisplayName;
        WeaponManager.Instance.SetTryWeaponName(isTrying ? weapon.type.DisplayName : string.Empty);
    }

    void OnClickWatchBtn()
    {
        AdIronSourcesManager.instance.ShowRewardVideo(isSuccess =>
        {
            if (isSuccess)
            {
                ArchiveData.GetInstance().SetPlayerTryWeaponName(_tryWeapon.type.DisplayName);
                WeaponManager.Instance.SetTryWeaponName(_tryWeapon.type.DisplayName);
                MapLevelPlane.instance.isHasReward = true;
                gameObject.SetActive(false);
            }
        });
    }
}
