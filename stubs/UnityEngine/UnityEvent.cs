// Stand-in for the Unity engine (UnityEngine.Events): UnityAction delegates and UnityEvent lists of listeners.
// A prefab data file wires a persistent call as "onClick": { "persistent": [ { "target": "PATH", "method": "M" } ] }.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    // A call wired in the inspector: a public method without arguments on a component of the target.
    public class PersistentCall
    {
        public GameObject target;
        public string method;

        internal void Invoke()
        {
            if (target == null) return;
            foreach (Component c in target.GetComponents<Component>())
            {
                MethodInfo m = c.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance, null, System.Type.EmptyTypes, null);
                if (m != null) { m.Invoke(c, null); return; }
            }
        }
    }

    public abstract class UnityEventBase
    {
        public List<PersistentCall> persistent = new List<PersistentCall>();

        // Only the calls wired in prefab data count, as the inspector's do in Unity; AddListener's do not.
        public int GetPersistentEventCount() { return persistent.Count; }
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void RemoveListener(UnityAction call) { calls.Remove(call); }
        public void Invoke()
        {
            foreach (PersistentCall p in persistent.ToArray()) p.Invoke();
            foreach (UnityAction c in calls.ToArray()) c();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { calls.Remove(call); }
        public void Invoke(T0 arg0)
        {
            foreach (PersistentCall p in persistent.ToArray()) p.Invoke();
            foreach (UnityAction<T0> c in calls.ToArray()) c(arg0);
        }
    }
}
