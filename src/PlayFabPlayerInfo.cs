/*
 * Holds one ranked player's profile; rank and head index start at -1 and the name at Guest until
 * filled in.
 */
using UnityEngine;
using UnityEngine.UI;


public class PlayFabPlayerInfo
{
    public int _rank = -1;  // 排名
    public int _maxRankItemCount;
    public string playFabId =string.Empty;
    public string countryCode = "CN";
    public string displayName = "Guest";
    public Sprite playerHeadSprite ;
    public string textureUrl = string.Empty;
    public int displayHeadIndex = -1;
}
