// A component that adds its EventManager listeners in RegisterEvent and removes them in UnRegisterEvent.
public interface EventListener
{
    void RegisterEvent();

    void UnRegisterEvent();
}
