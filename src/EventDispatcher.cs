/*
 * Lazily created singleton that owns the shared EventManager; the manager is built on the first
 * read of GetEventManagerInstance, and every later read returns that same object.
 */
using UnityEngine;

public class EventDispatcher
{
    private static EventDispatcher instacne = null;

    private EventManager eventManagerInstance = null;

    private bool isInitEventManager = false;
    public EventDispatcher()
    {

    }

    public static EventDispatcher GetInstance()
    {
        if(instacne ==null)
        {
            instacne = new EventDispatcher();
        }
        return instacne;
    }


    public EventManager GetEventManagerInstance
    {
        get
        {
            // The flag is set once, so the manager is never rebuilt.
            if(isInitEventManager == false)
            {
                eventManagerInstance = new EventManager();
                isInitEventManager = true;
            }
        
            return eventManagerInstance;
        }

        private set
        {

        }
    }
}
