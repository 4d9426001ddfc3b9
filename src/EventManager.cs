/*
 * Maps string event codes to multicast delegates, so code can publish and subscribe without
 * holding references to each other. The first listener fixes the delegate type for its code, and
 * adding or removing a listener of another type throws. A trigger copies the invocation list,
 * checks each entry's exact type, and calls listeners one by one. If a listener throws, the
 * exception is logged and the next listener still runs. There are add and remove overloads for
 * zero to three parameters, while TriggerEvent also has a four-parameter form.
 */
using UnityEngine;
using System.Collections.Generic;

public class EventManager
{
    /// <summary>
    /// A key stays in the dictionary after its last listener is removed and then holds null;
    /// TriggerEvent treats that the same as an unknown code.
    /// </summary>
    private Dictionary<string, System.Delegate> eventDict = new Dictionary<string, System.Delegate>();

    public EventManager()
    {

    }
    /// <summary>
    /// Returns the field itself, so callers can change registrations directly and skip the type
    /// checks in the add and remove methods.
    /// </summary>
    public Dictionary<string, System.Delegate> EventDict
    {
        get
        {
            return eventDict;
        }

        private set
        {

        }
    }

    public bool IsContainsEvent(string eventCode)
    {
        return eventDict.ContainsKey(eventCode);
    }

    /// <summary>
    /// Drops every code and listener at once; triggers find nothing until listeners are added
    /// again.
    /// </summary>
    public void Clear()
    {
        eventDict.Clear();
    }

    /// <summary>
    /// Inserts a null entry for a new code so that the cast and + in AddEventListener have
    /// something to combine with, and null + listener yields just the listener. Example: after
    /// AddEventListener&lt;int&gt;(code, a), adding an Action&lt;string&gt; under the same code
    /// throws. A code whose listeners were all removed holds null and accepts any type again.
    /// </summary>
    private void CheckAnd_AddNewListener(string eventCode, System.Delegate listener)
    {
        if (!eventDict.ContainsKey(eventCode))
        {
            eventDict.Add(eventCode, null);
        }

        System.Delegate delegateTemp = eventDict[eventCode];

        if (delegateTemp != null && delegateTemp.GetType() != listener.GetType())
        {
            throw new System.Exception(string.Format("trying to add incorrect eventCode Is {0}  need Listener eventCode Is {1} , given listener eventCode Is {2}.",
                eventCode, delegateTemp.GetType(), listener.GetType()));
        }
    }

    /// <summary>
    /// Returns false for an unknown code, which turns removal into a no-op. Throws when the
    /// listener's type differs from the delegate stored under the code.
    /// </summary>
    private bool CheckIsCanRemoveListener(string eventCode, System.Delegate listener)
    {
        bool result = false;
        if (!eventDict.ContainsKey(eventCode))
        {
            result = false;
        }
        else
        {
            result = true;
            System.Delegate delegateTemp = eventDict[eventCode];

            if (delegateTemp != null && delegateTemp.GetType() != listener.GetType())
            {
                throw new System.Exception(string.Format("trying to remove incorrect eventCode Is {0}  need Listener eventCode Is {1} , given listener eventCode Is {2}.",
                    eventCode, delegateTemp.GetType(), listener.GetType()));
            }
        }

        return result;
    }

    public void AddEventListener(string eventCode, System.Action listener)
    {
        CheckAnd_AddNewListener(eventCode, listener);

        // Delegate combination appends, so adding the same listener twice makes it run twice per
        // trigger.
        eventDict[eventCode] = (System.Action)eventDict[eventCode] + listener;
    }

    public void AddEventListener<T>(string eventCode, System.Action<T> listener)
    {
        CheckAnd_AddNewListener(eventCode, listener);

        eventDict[eventCode] = (System.Action<T>)eventDict[eventCode] + listener;
    }

    public void AddEventListener<T, U>(string eventCode, System.Action<T, U> listener)
    {
        CheckAnd_AddNewListener(eventCode, listener);

        eventDict[eventCode] = (System.Action<T, U>)eventDict[eventCode] + listener;
    }

    public void AddEventListener<T, U, K>(string eventCode, System.Action<T, U, K> listener)
    {
        CheckAnd_AddNewListener(eventCode, listener);

        eventDict[eventCode] = (System.Action<T, U, K>)eventDict[eventCode] + listener;
    }

    public void RemoveEventListener(string eventCode, System.Action listener)
    {
        if (CheckIsCanRemoveListener(eventCode, listener))
        {
            // Delegate subtraction removes only the last occurrence of the listener. Removing a
            // listener that was never added leaves the delegate unchanged, and removing the final
            // listener stores null.
            eventDict[eventCode] = (System.Action)eventDict[eventCode] - listener;
        }
    }

    public void RemoveEventListener<T>(string eventCode, System.Action<T> listener)
    {
        if (CheckIsCanRemoveListener(eventCode, listener))
        {
            eventDict[eventCode] = (System.Action<T>)eventDict[eventCode] - listener;
        }
    }

    public void RemoveEventListener<T, U>(string eventCode, System.Action<T, U> listener)
    {
        if (CheckIsCanRemoveListener(eventCode, listener))
        {
            eventDict[eventCode] = (System.Action<T, U>)eventDict[eventCode] - listener;
        }
    }

    public void RemoveEventListener<T, U, K>(string eventCode, System.Action<T, U, K> listener)
    {
        if (CheckIsCanRemoveListener(eventCode, listener))
        {
            eventDict[eventCode] = (System.Action<T, U, K>)eventDict[eventCode] - listener;
        }
    }

    /// <summary>
    /// Does nothing for an unknown code or for a code whose delegate is null.
    /// </summary>
    public void TriggerEvent(string eventCode)
    {
        System.Delegate outDelegate = null;

        if (eventDict.TryGetValue(eventCode, out outDelegate))
        {
            if (outDelegate == null)
            {
                return;
            }

            // The invocation list is a snapshot, so a listener that adds or removes listeners
            // while running changes only the next trigger.
            System.Delegate[] delegateList = outDelegate.GetInvocationList();

            for (int i = 0; i < delegateList.Length; i++)
            {
                // The type check uses exact equality and sits outside the try block. A mismatched
                // entry therefore throws to the caller, and the listeners after it are not called.
                if (delegateList[i].GetType() != typeof(System.Action))
                {
                    throw new System.Exception(string.Format("triggerEvnet {0} error : eventCode of parameters are not match.", eventCode));
                }
                System.Action listener = (System.Action)delegateList[i];
                // Each listener runs inside its own try, so one failing listener is logged with
                // its full exception text and the rest still run.
                try
                {
                    listener();
                }

                catch (System.Exception ex)
                {
                    string exception = ex.ToString();

                   Debug.LogError(exception);

                }
            }
        }
    }

    public void TriggerEvent<T>(string eventCode, T params01)
    {
        System.Delegate outDelegate = null;

        if (eventDict.TryGetValue(eventCode, out outDelegate))
        {
            if (outDelegate == null)
            {
                return;
            }

            System.Delegate[] delegateList = outDelegate.GetInvocationList();

            for (int i = 0; i < delegateList.Length; i++)
            {
                // The check compares the exact closed type, so TriggerEvent<long> does not reach
                // listeners added as Action<int>; T must equal the type used in
                // AddEventListener<T>.
                if (delegateList[i].GetType() != typeof(System.Action<T>))
                {
                    throw new System.Exception(string.Format("triggerEvnet {0} error : eventCode of parameters are not match. Needed type {1}, given p1 type {2}.",
                        eventCode, delegateList[i].GetType(), params01.GetType()));
                }
                System.Action<T> listener = (System.Action<T>)delegateList[i];

                try
                {
                    listener(params01);
                }

                catch (System.Exception ex)
                {
                    string exception = ex.ToString();
                   Debug.LogError(exception);
                }
            }
        }
    }

    public void TriggerEvent<T, U>(string eventCode, T params01, U params02)
    {
        System.Delegate outDelegate = null;

        if (eventDict.TryGetValue(eventCode, out outDelegate))
        {
            if (outDelegate == null)
            {
                return;
            }

            System.Delegate[] delegateList = outDelegate.GetInvocationList();

            for (int i = 0; i < delegateList.Length; i++)
            {
                if (delegateList[i].GetType() != typeof(System.Action<T, U>))
                {
                    throw new System.Exception(string.Format("triggerEvnet {0} error : eventCode of parameters are not match. Needed type{1}, given p1 p2 type [{2}], [type{3}].",
                        new object[] { eventCode, delegateList[i].GetType(), params01.GetType(), params02.GetType() }));
                }
                System.Action<T, U> listener = (System.Action<T, U>)delegateList[i];

                try
                {
                    listener(params01, params02);
                }

                catch (System.Exception ex)
                {
                    string exception = ex.ToString();

                    Debug.LogError(exception);
                }
            }
        }
    }

    public void TriggerEvent<T, U, K>(string eventCode, T params01, U params02, K params03)
    {
        System.Delegate outDelegate = null;

        if (eventDict.TryGetValue(eventCode, out outDelegate))
        {
            if (outDelegate == null)
            {
                return;
            }

            System.Delegate[] delegateList = outDelegate.GetInvocationList();

            for (int i = 0; i < delegateList.Length; i++)
            {
                if (delegateList[i].GetType() != typeof(System.Action<T, U, K>))
                {
                    throw new System.Exception(string.Format("triggerEvnet {0} error : eventCode of parameters are not match. Needed type{1}, given p1 p2 p3 type [{2}], [type{3}],[4].",
                        new object[] { eventCode, delegateList[i].GetType(), params01.GetType(), params02.GetType(), params03.GetType() }));
                }
                System.Action<T, U, K> listener = (System.Action<T, U, K>)delegateList[i];

                try
                {
                    listener(params01, params02, params03);
                }

                catch (System.Exception ex)
                {

                    // Only the exception message is logged here, without the stack trace that the
                    // forms with fewer arguments log.
                    Debug.LogError(ex.Message);
                }
            }
        }
    }

    /// <summary>
    /// No AddEventListener overload in this class registers an Action&lt;T, U, K, M&gt;, so such
    /// listeners can only be stored through the EventDict dictionary.
    /// </summary>
    public void TriggerEvent<T, U, K, M>(string eventCode, T params01, U params02, K params03, M params04)
    {
        System.Delegate outDelegate = null;

        if (eventDict.TryGetValue(eventCode, out outDelegate))
        {
            if (outDelegate == null)
            {
                return;
            }

            System.Delegate[] delegateList = outDelegate.GetInvocationList();

            for (int i = 0; i < delegateList.Length; i++)
            {
                if (delegateList[i].GetType() != typeof(System.Action<T, U, K, M>))
                {
                    throw new System.Exception(string.Format("triggerEvnet {0} error : eventCode of parameters are not match. Needed type{1}, given p1 p2 p3 type [{2}], [type{3}],[4].",
                        new object[] { eventCode, delegateList[i].GetType(), params01.GetType(), params02.GetType(), params03.GetType(), params04.GetType() }));
                }
                System.Action<T, U, K, M> listener = (System.Action<T, U, K, M>)delegateList[i];
                try
                {
                    listener(params01, params02, params03, params04);
                }

                catch (System.Exception ex)
                {

                    Debug.LogError(ex.Message);
                }
            }
        }
    }
}
