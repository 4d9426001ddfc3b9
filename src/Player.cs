// The player of this device and the progress saved for it.
public class Player
{
    public static Player CurrentUser = new Player();

    // The highest level reached on map mapId (1-based), as ArchiveData keeps it per map button.
    public int GetSceneCurrentLevel(int mapId)
    {
        return ArchiveData.GetInstance().GetMapLevel("ChooseMapBtn" + mapId);
    }
}
