// Stand-in for the Unity engine: UnityAction and UnityEvent (runtime listeners only).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent
    {
        [NonSerialized] List<UnityAction> _calls;

        List<UnityAction> Calls => _calls ??= new List<UnityAction>();

        public void AddListener(UnityAction call) => Calls.Add(call);
        public void RemoveListener(UnityAction call) => Calls.RemoveAll(c => c == call);

        public void Invoke()
        {
            foreach (UnityAction call in Calls.ToArray()) call();
        }
    }
}
