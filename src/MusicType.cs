// Background music; each name is the name of a clip in Resources/Music/.
public enum MusicType
{
    Music_MainInterface
}
