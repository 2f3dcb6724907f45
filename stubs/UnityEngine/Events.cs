// Stand-in for the Unity engine (UnityEvent and UnityAction): written from the game's calls.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    // Persistent listeners stand for those set in the inspector: RemoveAllListeners keeps them, and
    // Instantiate copies them (runtime listeners are not copied), as in Unity.
    [Serializable]
    public class UnityEvent : Engine.IStubCopy
    {
        internal List<UnityAction> persistent = new List<UnityAction>(), runtime = new List<UnityAction>();
        public void AddListener(UnityAction call) => runtime.Add(call);
        public void RemoveListener(UnityAction call) => runtime.Remove(call);
        public void RemoveAllListeners() => runtime.Clear();
        public void AddPersistentListener(UnityAction call) => persistent.Add(call);
        public void Invoke()
        {
            foreach (var c in persistent.ToArray()) c();
            foreach (var c in runtime.ToArray()) c();
        }
        object Engine.IStubCopy.CopyForClone()
        {
            var e = (UnityEvent)MemberwiseClone();
            e.persistent = new List<UnityAction>(persistent); e.runtime = new List<UnityAction>();
            return e;
        }
    }

    [Serializable]
    public class UnityEvent<T0> : Engine.IStubCopy
    {
        internal List<UnityAction<T0>> persistent = new List<UnityAction<T0>>(), runtime = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => runtime.Add(call);
        public void RemoveListener(UnityAction<T0> call) => runtime.Remove(call);
        public void RemoveAllListeners() => runtime.Clear();
        public void AddPersistentListener(UnityAction<T0> call) => persistent.Add(call);
        public void Invoke(T0 arg0)
        {
            foreach (var c in persistent.ToArray()) c(arg0);
            foreach (var c in runtime.ToArray()) c(arg0);
        }
        object Engine.IStubCopy.CopyForClone()
        {
            var e = (UnityEvent<T0>)MemberwiseClone();
            e.persistent = new List<UnityAction<T0>>(persistent); e.runtime = new List<UnityAction<T0>>();
            return e;
        }
    }
}
