// Sound effects; each name is the name of a clip in Resources/Music/.
public enum SoundType
{
    Sound_Button
}
