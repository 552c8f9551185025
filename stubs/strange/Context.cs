// Stand-in for StrangeIoC's context (strange.extensions.context.*): the context with its injection, command and
// mediation binders, the ContextView MonoBehaviour that holds it, and the dispatcher namespaces the game's usings name.
using System.Collections.Generic;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.injector.api;
using strange.extensions.injector.impl;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace strange.extensions.dispatcher.api
{
    // Named by GameContext's usings only.
    public interface IDispatcher
    {
    }
}

namespace strange.extensions.dispatcher.eventdispatcher.api
{
    public interface IEventDispatcher : strange.extensions.dispatcher.api.IDispatcher
    {
    }
}

namespace strange.extensions.context.api
{
    public interface IContext
    {
        object contextView { get; }
        void AddView(object view);
        void RemoveView(object view);
    }
}

namespace strange.extensions.context.impl
{
    public class ContextView : MonoBehaviour
    {
        IContext ctx;

        // Views under this object register with this context.
        public IContext context
        {
            get => ctx;
            set
            {
                ctx = value;
                Context.contextViews.Remove(this);
                if (value != null)
                    Context.contextViews.Add(this);
            }
        }
    }

    public class Context : IContext
    {
        internal static readonly List<ContextView> contextViews = new List<ContextView>();

        /// <summary>
        /// This stub's constructor only makes the three binders and binds IInjectionBinder and
        /// IContext. By default, StrangeIoC's Context constructor goes on to map bindings and
        /// launch, and this stub has no such steps.
        /// </summary>
        public Context(MonoBehaviour view)
        {
            Host.OnReset -= ResetStatics;
            Host.OnReset += ResetStatics;
            contextView = view;
            if (firstContext == null)
                firstContext = this;
            injectionBinder = new InjectionBinder();
            commandBinder = new CommandBinder(injectionBinder);
            mediationBinder = new MediationBinder(this);
            injectionBinder.Bind<IInjectionBinder>().ToValue(injectionBinder);
            injectionBinder.Bind<IContext>().ToValue(this);
            if (view is ContextView cv && cv.context == null)
                cv.context = this;
        }

        // The first context made: views outside any ContextView register with it.
        public static Context firstContext { get; set; }

        public object contextView { get; }
        public InjectionBinder injectionBinder { get; }
        public CommandBinder commandBinder { get; }
        public MediationBinder mediationBinder { get; }

        public virtual void AddView(object view)
        {
            if (view is View v && !v.registeredWithContext)
            {
                v.registeredWithContext = true;
                v.context = this;
                injectionBinder.injector.Inject(v);
                v.NotifyRegistered();
                mediationBinder.Mediate(v);
            }
        }

        public virtual void RemoveView(object view)
        {
            if (view is View v)
            {
                v.NotifyRemoved();
                mediationBinder.Unmediate(v);
            }
        }

        // The context of the ContextView above the view, else the first context.
        internal static Context Find(Component view)
        {
            for (Transform t = view.transform; t != null; t = t.parent)
            {
                foreach (ContextView cv in contextViews)
                {
                    if (cv != null && cv.transform == t && cv.context is Context c)
                        return c;
                }
            }
            return firstContext;
        }

        static void ResetStatics()
        {
            firstContext = null;
            contextViews.Clear();
            InjectionBinder.ResetCrossContext();
        }
    }

    /// <summary>
    /// This stub's MVCSContext adds nothing to Context. StrangeIoC's MVCSContext binds its core
    /// parts in the injectionBinder, such as the command and mediation binders and the context
    /// dispatcher.
    /// </summary>
    public class MVCSContext : Context
    {
        public MVCSContext(MonoBehaviour view) : base(view)
        {
        }
    }
}
