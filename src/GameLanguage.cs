// The languages the game's texts come in; the names match Application.systemLanguage's.
public enum GameLanguage
{
    English,
    ChineseSimplified,
    ChineseTraditional,
    Japanese,
    Portuguese
}
