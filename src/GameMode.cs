// The way a round is played (LoadingOnces.Enum_GameMode).
public enum GameMode
{
    GameMode_Enemy_PerUnit
}
