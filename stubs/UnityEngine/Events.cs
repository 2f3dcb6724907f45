// Stand-in for the Unity engine (UnityEvent and UnityAction): written from the game's calls.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    // Persistent listeners stand for those set in the inspector: RemoveAllListeners keeps them, and
    // Instantiate copies them (runtime listeners are not copied), as in Unity.
    [Serializable]
    public class UnityEvent : Engine.IStubCopy
    {
        internal List<UnityAction> persistent = new List<UnityAction>(), runtime = new List<UnityAction>();
        public void AddListener(UnityAction call) => runtime.Add(call);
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
}
