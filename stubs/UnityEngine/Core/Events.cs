// Stand-in for UnityEngine.Events: UnityEvent and UnityAction; listeners (the inspector's wiring,
// added by the host with AddListener) are really invoked, in the order added.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    [Serializable]
    public abstract class UnityEventBase<TAction> where TAction : Delegate
    {
        internal List<TAction> listeners = new List<TAction>();
        public void AddListener(TAction call) => listeners.Add(call);
        public void RemoveListener(TAction call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();
        protected void Each(Action<TAction> call) { foreach (var l in listeners.ToArray()) call(l); }
    }

    [Serializable] public class UnityEvent : UnityEventBase<UnityAction> { public void Invoke() => Each(l => l()); }
    [Serializable] public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>> { public void Invoke(T0 arg0) => Each(l => l(arg0)); }
    [Serializable] public class UnityEvent<T0, T1> : UnityEventBase<UnityAction<T0, T1>> { public void Invoke(T0 arg0, T1 arg1) => Each(l => l(arg0, arg1)); }
    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase<UnityAction<T0, T1, T2>>
    {
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) => Each(l => l(arg0, arg1, arg2));
    }
}
