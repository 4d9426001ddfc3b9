// The old menu window's choice: map and level (-1 is unset) and the scene its Play loads, which
// is the chosen map's level scene until a caller sets another.
public class GameValue
{
    public static int mapId = -1;
    public static int level = -1;

    private static string _currentSceneName;

    public static string s_CurrentSceneName
    {
        get { return _currentSceneName ?? GameConst.GetInstance().GetSceneName(); }
        set { _currentSceneName = value; }
    }
}
