// The leaderboard shown: none, headshots or kills.
public enum LeaderBoardType
{
    Null,
    HeadShot,
    Kill
}
