// Part of the engine stand-in: UnityEngine.Events (runtime listeners only).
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

        protected void add(Delegate call) { listeners.Add(call); }

        protected void remove(Delegate call) { listeners.Remove(call); }

        protected IEnumerable<Delegate> calls() { return listeners.ToList(); }

        public void RemoveAllListeners() { listeners.Clear(); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { add(call); }

        public void RemoveListener(UnityAction call) { remove(call); }

        public void Invoke()
        {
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
            foreach (UnityAction<T0> call in calls()) call(arg0);
        }
    }
}
