// How a round ended (GameRecords.FinishType); the code names no value of it.
public enum GameFinishType
{
}
