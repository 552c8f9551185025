// Stand-in for StrangeIoC's mediation (strange.extensions.mediation.*): views that register with their context when
// they wake (injected, then told), and the mediationBinder that adds the bound mediators to a registering view.
using System;
using System.Collections.Generic;
using strange.extensions.context.impl;
using strange.extensions.mediation;
using strange.extensions.mediation.api;
using UnityEngine;

namespace strange.extensions.mediation
{
    public class MediationException : Exception
    {
        public MediationException(string message) : base(message) { }
    }
}

namespace strange.extensions.mediation.api
{
    public interface IView
    {
        bool registeredWithContext { get; set; }
    }
}

namespace strange.extensions.mediation.impl
{
    public class View : MonoBehaviour, IView
    {
        internal Context context;

        public bool registeredWithContext { get; set; }

        // Registers with the context (found now, or at Start if there is none yet).
        protected virtual void Awake()
        {
            if (!registeredWithContext)
                Context.Find(this)?.AddView(this);
        }

        protected virtual void Start()
        {
            if (registeredWithContext)
                return;
            Context c = Context.Find(this);
            if (c == null)
                throw new MediationException(GetType().FullName + " on '" + name + "' found no context to register with.");
            c.AddView(this);
        }

        protected virtual void OnDestroy()
        {
            if (registeredWithContext && context != null)
                context.RemoveView(this);
        }

        // Called once, after this view's [Inject] members are set and its [PostConstruct] methods ran,
        // before the bound mediators are added.
        protected virtual void OnViewRegistered()
        {
        }

        // Called when the registered view is destroyed.
        protected virtual void OnViewRemoved()
        {
        }

        internal void NotifyRegistered() => OnViewRegistered();

        internal void NotifyRemoved() => OnViewRemoved();
    }

    // A plain (non-view) mediator: injected when added by the mediationBinder, then OnRegister.
    public class Mediator : MonoBehaviour
    {
        public virtual void OnRegister()
        {
        }

        public virtual void OnRemove()
        {
        }
    }

    public class MediationBinding
    {
        internal readonly List<Type> mediators = new List<Type>();

        public MediationBinding To<T>() where T : Component => To(typeof(T));

        public MediationBinding To(Type mediatorType)
        {
            mediators.Add(mediatorType);
            return this;
        }
    }

    public class MediationBinder
    {
        readonly Context context;
        readonly Dictionary<Type, MediationBinding> bindings = new Dictionary<Type, MediationBinding>();

        public MediationBinder(Context context)
        {
            this.context = context;
        }

        public MediationBinding Bind<T>() => Bind(typeof(T));

        public MediationBinding Bind(Type viewType)
        {
            if (!bindings.TryGetValue(viewType, out MediationBinding binding))
                bindings[viewType] = binding = new MediationBinding();
            return binding;
        }

        public void Unbind<T>() => bindings.Remove(typeof(T));

        // Adds each mediator bound to the view's type that its GameObject lacks; a mediator that is itself a View
        // registers (on its Awake, or here if its GameObject is inactive).
        internal void Mediate(View view)
        {
            if (!bindings.TryGetValue(view.GetType(), out MediationBinding binding))
                return;
            foreach (Type type in binding.mediators)
            {
                Component[] present = view.gameObject.GetComponents(type);
                Component mediator = present.Length > 0 ? present[0] : view.gameObject.AddComponent(type);
                if (mediator is View v)
                    context.AddView(v);
                else
                {
                    context.injectionBinder.injector.Inject(mediator);
                    (mediator as Mediator)?.OnRegister();
                }
            }
        }

        internal void Unmediate(View view)
        {
            if (!bindings.TryGetValue(view.GetType(), out MediationBinding binding))
                return;
            foreach (Type type in binding.mediators)
            {
                foreach (Component c in view.gameObject.GetComponents(type))
                {
                    if (c is Mediator m)
                    {
                        m.OnRemove();
                        UnityEngine.Object.Destroy(m);
                    }
                }
            }
        }
    }
}
