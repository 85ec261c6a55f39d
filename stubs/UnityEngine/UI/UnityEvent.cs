// Stand-in for the Unity engine: UnityAction and UnityEvent (runtime listeners only).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public class UnityEvent
    {
        [NonSerialized] List<UnityAction> _calls;

        List<UnityAction> Calls => _calls ??= new List<UnityAction>();

        public void AddListener(UnityAction call) => Calls.Add(call);
        public void RemoveListener(UnityAction call) => Calls.RemoveAll(c => c == call);
        public void RemoveAllListeners() => Calls.Clear();

        public void Invoke()
        {
            foreach (UnityAction call in Calls.ToArray()) call();
        }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        [NonSerialized] List<UnityAction<T0>> _calls;

        List<UnityAction<T0>> Calls => _calls ??= new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => Calls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => Calls.RemoveAll(c => c == call);
        public void RemoveAllListeners() => Calls.Clear();

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in Calls.ToArray()) call(arg0);
        }
    }
}
