using System;
using UnityEngine;

/// <summary>This is an item that is sold from the store.</summary>
[Serializable]
public class ShopItem
{
    /// <summary>A unique identifier for this item.</summary>
    public int Id;
    /// <summary>A user friendly name for this item.</summary>
    public string Name;
    /// <summary>An icon that represents this item.</summary>
    public Texture2D Icon;
    /// <summary>Denotes if this is a gun.</summary>
    public bool IsGun;

    /// <summary>The stability value of the gun.</summary>
    [Range(1, 3)]
    public int Stability = 1;
    /// <summary>The max zoom value of the gun.</summary>
    [Range(1, 3)]
    public int MaxZoom = 1;

    /// <summary>The price of this item.</summary>
    public int Price = 500;

    /// <summary>
    /// These have no Range attribute, unlike Stability and MaxZoom, so the inspector accepts any
    /// int for package size and price.
    /// </summary>
    public bool NeedBuySubMat;
    public Texture2D MatPackageIcon;
    public int SubMatPackageSize = 1;
    public int SubMatPackagePrice = 500;
}
