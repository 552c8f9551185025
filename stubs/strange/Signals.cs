// Stand-in for StrangeIoC's signals (strange.extensions.signal.*): typed events with listeners, one-shot listeners,
// and the hook through which the command binder runs the commands bound to a signal.
using System;
using System.Collections.Generic;

namespace strange.extensions.signal
{
    public abstract class BaseSignal
    {
        // The command binder's handlers; not cleared by RemoveAllListeners.
        internal event Action<object[]> commandListener;

        public abstract List<Type> GetTypes();

        public abstract void RemoveAllListeners();

        protected void DispatchToCommands(object[] values) => commandListener?.Invoke(values);

        protected static T AddUnique<T>(T listeners, T callback) where T : Delegate
        {
            if (listeners != null && Array.IndexOf(listeners.GetInvocationList(), callback) >= 0)
                return listeners;
            return (T)Delegate.Combine(listeners, callback);
        }
    }
}

namespace strange.extensions.signal.impl
{
    using strange.extensions.signal;

    public class Signal : BaseSignal
    {
        Action listener;
        Action onceListener;

        public void AddListener(Action callback) => listener = AddUnique(listener, callback);

        public void AddOnce(Action callback) => onceListener = AddUnique(onceListener, callback);

        public void RemoveListener(Action callback)
        {
            listener -= callback;
            onceListener -= callback;
        }

        public override void RemoveAllListeners()
        {
            listener = null;
            onceListener = null;
        }

        public void Dispatch()
        {
            listener?.Invoke();
            Action once = onceListener;
            onceListener = null;
            once?.Invoke();
            DispatchToCommands(Array.Empty<object>());
        }

        public override List<Type> GetTypes() => new List<Type>();
    }

    public class Signal<T1> : BaseSignal
    {
        Action<T1> listener;
        Action<T1> onceListener;

        public void AddListener(Action<T1> callback) => listener = AddUnique(listener, callback);

        public void AddOnce(Action<T1> callback) => onceListener = AddUnique(onceListener, callback);

        public void RemoveListener(Action<T1> callback)
        {
            listener -= callback;
            onceListener -= callback;
        }

        public override void RemoveAllListeners()
        {
            listener = null;
            onceListener = null;
        }

        public void Dispatch(T1 v1)
        {
            listener?.Invoke(v1);
            Action<T1> once = onceListener;
            onceListener = null;
            once?.Invoke(v1);
            DispatchToCommands(new object[] { v1 });
        }

        public override List<Type> GetTypes() => new List<Type> { typeof(T1) };
    }

    public class Signal<T1, T2> : BaseSignal
    {
        Action<T1, T2> listener;
        Action<T1, T2> onceListener;

        public void AddListener(Action<T1, T2> callback) => listener = AddUnique(listener, callback);

        public void AddOnce(Action<T1, T2> callback) => onceListener = AddUnique(onceListener, callback);

        public void RemoveListener(Action<T1, T2> callback)
        {
            listener -= callback;
            onceListener -= callback;
        }

        public override void RemoveAllListeners()
        {
            listener = null;
            onceListener = null;
        }

        public void Dispatch(T1 v1, T2 v2)
        {
            listener?.Invoke(v1, v2);
            Action<T1, T2> once = onceListener;
            onceListener = null;
            once?.Invoke(v1, v2);
            DispatchToCommands(new object[] { v1, v2 });
        }

        public override List<Type> GetTypes() => new List<Type> { typeof(T1), typeof(T2) };
    }

    public class Signal<T1, T2, T3> : BaseSignal
    {
        Action<T1, T2, T3> listener;
        Action<T1, T2, T3> onceListener;

        public void AddListener(Action<T1, T2, T3> callback) => listener = AddUnique(listener, callback);

        public void AddOnce(Action<T1, T2, T3> callback) => onceListener = AddUnique(onceListener, callback);

        public void RemoveListener(Action<T1, T2, T3> callback)
        {
            listener -= callback;
            onceListener -= callback;
        }

        public override void RemoveAllListeners()
        {
            listener = null;
            onceListener = null;
        }

        public void Dispatch(T1 v1, T2 v2, T3 v3)
        {
            listener?.Invoke(v1, v2, v3);
            Action<T1, T2, T3> once = onceListener;
            onceListener = null;
            once?.Invoke(v1, v2, v3);
            DispatchToCommands(new object[] { v1, v2, v3 });
        }

        public override List<Type> GetTypes() => new List<Type> { typeof(T1), typeof(T2), typeof(T3) };
    }

    public class Signal<T1, T2, T3, T4> : BaseSignal
    {
        Action<T1, T2, T3, T4> listener;
        Action<T1, T2, T3, T4> onceListener;

        public void AddListener(Action<T1, T2, T3, T4> callback) => listener = AddUnique(listener, callback);

        public void AddOnce(Action<T1, T2, T3, T4> callback) => onceListener = AddUnique(onceListener, callback);

        public void RemoveListener(Action<T1, T2, T3, T4> callback)
        {
            listener -= callback;
            onceListener -= callback;
        }

        public override void RemoveAllListeners()
        {
            listener = null;
            onceListener = null;
        }

        public void Dispatch(T1 v1, T2 v2, T3 v3, T4 v4)
        {
            listener?.Invoke(v1, v2, v3, v4);
            Action<T1, T2, T3, T4> once = onceListener;
            onceListener = null;
            once?.Invoke(v1, v2, v3, v4);
            DispatchToCommands(new object[] { v1, v2, v3, v4 });
        }

        public override List<Type> GetTypes() => new List<Type> { typeof(T1), typeof(T2), typeof(T3), typeof(T4) };
    }
}
