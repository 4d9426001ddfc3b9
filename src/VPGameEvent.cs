// LeanTween event ids that in-game buttons (ButtonClick) dispatch; 0 means no event.
public enum VPGameEvent
{
    NONE,
    PAUSE,
    DOUBLE_CLICK
}
