// Part of the engine stand-in: UnityEngine.Events (runtime listeners, and the inspector's persistent ones).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        private readonly List<Delegate> listeners = new List<Delegate>();
        internal readonly List<KeyValuePair<Object, string>> persistentCalls = new List<KeyValuePair<Object, string>>();

        protected void add(Delegate call) { listeners.Add(call); }

        protected void remove(Delegate call) { listeners.Remove(call); }

        protected IEnumerable<Delegate> calls() { return listeners.ToList(); }

        public void RemoveAllListeners() { listeners.Clear(); }

        /// <summary>
        /// Stand-in only: a listener set in the inspector (the target's public method by name, taking the
        /// event's argument or none; optional parameters keep their defaults). It is serialized, so
        /// Instantiate copies it, retargeted to the clone.
        /// </summary>
        public void addPersistentListener(Object target, string methodName)
        {
            persistentCalls.Add(new KeyValuePair<Object, string>(target, methodName));
        }

        protected void invokePersistent(params object[] args)
        {
            foreach (KeyValuePair<Object, string> call in persistentCalls.ToList())
            {
                if (!call.Key) continue;
                System.Reflection.MethodInfo method = call.Key.GetType().GetMethods().First(m => m.Name == call.Value && m.GetParameters().Count(p => !p.IsOptional) <= args.Length);
                method.Invoke(call.Key, method.GetParameters().Select((p, i) => i < args.Length ? args[i] : Type.Missing).ToArray());
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { add(call); }

        public void RemoveListener(UnityAction call) { remove(call); }

        public void Invoke()
        {
            invokePersistent();
            foreach (UnityAction call in calls()) call();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { add(call); }

        public void RemoveListener(UnityAction<T0> call) { remove(call); }

        public void Invoke(T0 arg0)
        {
            invokePersistent(arg0);
            foreach (UnityAction<T0> call in calls()) call(arg0);
        }
    }
}
