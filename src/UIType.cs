// The windows of UIResourceDefines; UnKnown is what an empty window stack reports.
public enum UIType
{
    UnKnown,
    StartGame,
    GameMenu,
    Loading,
    MapChoosePlane,
    ShopPlane,
    Setting,
    MoreGame,
    LeaderBoard,
    SelfProfile
}
