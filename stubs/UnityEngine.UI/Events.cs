// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent with persistent calls (wired
// by a view, kept by Instantiate) and runtime listeners (added by code, never copied to a clone).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase : IPersistentEvent, ICloneableField
    {
        readonly List<(Object target, MethodInfo method, object[] args)> persistent = new List<(Object, MethodInfo, object[])>();
        readonly List<Delegate> calls = new List<Delegate>();

        public void AddPersistentCall(Object target, MethodInfo method, object[] args) { persistent.Add((target, method, args)); }

        public object CloneWith(Func<object, object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (var p in persistent) copy.persistent.Add(((Object)map(p.target), p.method, p.args));
            return copy;
        }

        protected void Add(Delegate call) { calls.Add(call); }
        protected void Remove(Delegate call) { calls.RemoveAll(c => c.Equals(call)); }

        protected Delegate[] RunPersistent()
        {
            foreach (var p in persistent.ToArray())
                if (p.target != null) p.method.Invoke(p.target, BindingFlags.DoNotWrapExceptions, null, p.args, null);
            return calls.ToArray();
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }
        public void Invoke() { foreach (UnityAction a in RunPersistent()) a(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        /// <summary>
        /// Unlike UnityEngine.Events, UnityEvent&lt;T0&gt; here has no RemoveListener and neither
        /// event has RemoveAllListeners, so a listener added by code stays for the event's life.
        /// </summary>
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in RunPersistent()) a(arg0); }
    }
}
