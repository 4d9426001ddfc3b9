// A/B test texts from PlayFab: the game defines no experiment values, so a key reads as its own text.
public class PlayFabAB
{
    public static string GetStringValue(string key)
    {
        return key;
    }
}
