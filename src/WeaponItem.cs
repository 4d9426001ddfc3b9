using System;

using UnityEngine;


/// <summary>
/// owned changes at runtime; WeaponManager loads it from and saves it to PlayerPrefs by list
/// position.
/// </summary>
public class WeaponItem : ScriptableObject
{

    /// <summary>
    /// 整型iD
    /// </summary>
    public int id;

    public int price=100;

    public bool owned;

    public bool isCanTryWeapon;
    //如果是手雷的话
    public bool isGrenade;

    public int bulletNum;

    public Sprite whiteGunSprite;

    //是否为枪械
    public bool isGun=true;

    public int grenadeBeSoldNum_Money = 10;

    [Range(1, 3)]
    public int stability = 1;

    [Range(1, 3)]
    public int power = 1;

    public vp_ItemType type;
    // 子弹类型
    public vp_ItemType _bulletType;

    /// <summary>
    /// 在google play注册的id
    /// </summary>
    public string productId = string.Empty;

    /// <summary>
    /// This is the price of The gun
    /// </summary>
    public float uPrice = 1.99f;
    public bool isPriceAppType; // set on the asset: the in-game picker then shows the price through PlayFabAB
}
