// Stand-in for StrangeIoC's injector (strange.extensions.injector.*): bindings of types to singletons, values or
// new instances, per context or shared by every context (CrossContext), and [Inject]/[PostConstruct] handling.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using strange.extensions.injector.impl;

/// <summary>
/// This stub lets [Inject] mark fields and properties of any visibility, since Slots reads every
/// declared member. StrangeIoC injects through public property setters only.
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
public class InjectAttribute : Attribute
{
    public InjectAttribute() { }
    public InjectAttribute(object name) { this.name = name; }
    public object name { get; }
}

[AttributeUsage(AttributeTargets.Method, Inherited = true)]
public class PostConstructAttribute : Attribute
{
}

namespace strange.extensions.injector
{
    public class InjectionException : Exception
    {
        public InjectionException(string message) : base(message) { }
    }
}

namespace strange.extensions.injector.api
{
    public interface IInjectionBinder
    {
        InjectionBinding Bind<T>();
        InjectionBinding Bind(Type key);
        T GetInstance<T>();
        object GetInstance(Type key);
    }
}

namespace strange.extensions.injector.impl
{
    using strange.extensions.injector;
    using strange.extensions.injector.api;

    public class InjectionBinding
    {
        internal readonly InjectionBinder binder;
        internal object instance;
        internal bool hasValue;

        internal InjectionBinding(InjectionBinder binder, Type key)
        {
            this.binder = binder;
            this.key = key;
        }

        public Type key { get; }
        public Type concrete { get; private set; }
        public object name { get; private set; }
        public object value { get; private set; }
        public bool isSingleton { get; private set; }
        public bool isCrossContext { get; private set; }

        public InjectionBinding To<T>() => To(typeof(T));

        public InjectionBinding To(Type type)
        {
            concrete = type;
            return this;
        }

        public InjectionBinding To(object value) => ToValue(value);

        public InjectionBinding ToValue(object value)
        {
            this.value = value;
            hasValue = true;
            return this;
        }

        public InjectionBinding ToSingleton()
        {
            isSingleton = true;
            return this;
        }

        public InjectionBinding ToName(object name)
        {
            this.name = name;
            return this;
        }

        public InjectionBinding CrossContext()
        {
            if (!isCrossContext)
            {
                isCrossContext = true;
                binder.bindings.Remove(this);
                InjectionBinder.crossBindings.Add(this);
            }
            return this;
        }

        internal string Describe() => key.FullName + (name == null ? "" : " named " + name);
    }

    public class InjectionBinder : IInjectionBinder
    {
        // Bindings made CrossContext(): seen from every context's binder.
        internal static readonly List<InjectionBinding> crossBindings = new List<InjectionBinding>();
        internal readonly List<InjectionBinding> bindings = new List<InjectionBinding>();

        public InjectionBinder()
        {
            injector = new Injector(this);
        }

        public Injector injector { get; }

        internal static void ResetCrossContext() => crossBindings.Clear();

        public InjectionBinding Bind<T>() => Bind(typeof(T));

        public InjectionBinding Bind(Type key)
        {
            var binding = new InjectionBinding(this, key);
            bindings.Add(binding);
            return binding;
        }

        public InjectionBinding ReBind<T>() => ReBind(typeof(T));

        public InjectionBinding ReBind(Type key)
        {
            Unbind(key);
            return Bind(key);
        }

        public void Unbind<T>() => Unbind(typeof(T));

        public void Unbind<T>(object name) => Unbind(typeof(T), name);

        public void Unbind(Type key, object name = null)
        {
            bindings.RemoveAll(b => Matches(b, key, name));
            crossBindings.RemoveAll(b => Matches(b, key, name));
        }

        public InjectionBinding GetBinding<T>() => GetBinding(typeof(T));

        public InjectionBinding GetBinding<T>(object name) => GetBinding(typeof(T), name);

        // This context's binding wins over a cross-context one; two bindings of one key and name are a conflict.
        public InjectionBinding GetBinding(Type key, object name = null)
        {
            return Find(bindings, key, name) ?? Find(crossBindings, key, name);
        }

        public T GetInstance<T>() => (T)GetInstance(typeof(T));

        public T GetInstance<T>(object name) => (T)GetInstance(typeof(T), name);

        public object GetInstance(Type key) => GetInstance(key, null);

        public object GetInstance(Type key, object name)
        {
            InjectionBinding binding = GetBinding(key, name);
            if (binding == null)
                throw new InjectionException("No injection binding for " + key.FullName
                    + (name == null ? "" : " named " + name) + ": bind it in the context's injectionBinder.");
            return Resolve(binding);
        }

        internal object Resolve(InjectionBinding binding)
        {
            if (binding.hasValue)
            {
                if (binding.value != null)
                    injector.Inject(binding.value);
                return binding.value;
            }
            if (binding.isSingleton && binding.instance != null)
                return binding.instance;
            Type type = binding.concrete ?? binding.key;
            if (type.IsAbstract || type.IsInterface)
                throw new InjectionException("Binding of " + binding.Describe() + " names no concrete type (use To<T>()).");
            // This stub makes every new instance through a parameterless constructor, non-public
            // ones included, so a type whose constructors all take arguments throws here.
            // StrangeIoC instead fills constructor parameters from its bindings.
            object made = Activator.CreateInstance(type, true);
            if (binding.isSingleton)
                binding.instance = made;
            injector.Inject(made);
            return made;
        }

        static bool Matches(InjectionBinding b, Type key, object name) => b.key == key && Equals(b.name, name);

        static InjectionBinding Find(List<InjectionBinding> list, Type key, object name)
        {
            InjectionBinding found = null;
            foreach (InjectionBinding b in list)
            {
                if (!Matches(b, key, name))
                    continue;
                if (found != null)
                    throw new InjectionException("Binding conflict: " + b.Describe() + " is bound twice (use ReBind to replace).");
                found = b;
            }
            return found;
        }
    }

    // Fills [Inject] properties and fields, then runs [PostConstruct] methods; each object is injected once.
    public class Injector
    {
        sealed class Slot
        {
            public MemberInfo member;
            public Type type;
            public object name;
        }

        static readonly ConditionalWeakTable<object, object> injected = new ConditionalWeakTable<object, object>();
        static readonly Dictionary<Type, Slot[]> slotCache = new Dictionary<Type, Slot[]>();
        static readonly Dictionary<Type, MethodInfo[]> postCache = new Dictionary<Type, MethodInfo[]>();
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        readonly InjectionBinder binder;

        internal Injector(InjectionBinder binder)
        {
            this.binder = binder;
        }

        public object Inject(object target) => Inject(target, null);

        // values: the dispatched signal's values by type, for a command's unnamed injections.
        internal object Inject(object target, Dictionary<Type, object> values)
        {
            if (injected.TryGetValue(target, out _))
                return target;
            injected.Add(target, null);
            foreach (Slot slot in Slots(target.GetType()))
            {
                object value;
                if (values == null || slot.name != null || !values.TryGetValue(slot.type, out value))
                {
                    InjectionBinding binding = binder.GetBinding(slot.type, slot.name);
                    if (binding == null)
                        throw new InjectionException(target.GetType().FullName + "." + slot.member.Name + " asks for "
                            + slot.type.FullName + (slot.name == null ? "" : " named " + slot.name)
                            + ", which has no injection binding.");
                    value = binder.Resolve(binding);
                }
                if (slot.member is PropertyInfo p)
                    p.SetValue(target, value, BindingFlags.DoNotWrapExceptions, null, null, null);
                else
                    ((FieldInfo)slot.member).SetValue(target, value);
            }
            foreach (MethodInfo m in PostConstructs(target.GetType()))
                m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
            return target;
        }

        static Slot[] Slots(Type type)
        {
            lock (slotCache)
            {
                if (slotCache.TryGetValue(type, out Slot[] cached))
                    return cached;
                var slots = new List<Slot>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (MemberInfo m in t.GetMembers(Declared))
                    {
                        var attr = m.GetCustomAttribute<InjectAttribute>(false);
                        if (attr == null)
                            continue;
                        if (m is PropertyInfo p && p.CanWrite && p.GetIndexParameters().Length == 0)
                            slots.Add(new Slot { member = m, type = p.PropertyType, name = attr.name });
                        else if (m is FieldInfo f)
                            slots.Add(new Slot { member = m, type = f.FieldType, name = attr.name });
                    }
                }
                return slotCache[type] = slots.ToArray();
            }
        }

        static MethodInfo[] PostConstructs(Type type)
        {
            lock (postCache)
            {
                if (postCache.TryGetValue(type, out MethodInfo[] cached))
                    return cached;
                var methods = new List<MethodInfo>();
                var seen = new HashSet<MethodInfo>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(Declared))
                    {
                        if (m.GetParameters().Length == 0 && m.GetCustomAttribute<PostConstructAttribute>(false) != null
                            && seen.Add(m.GetBaseDefinition()))
                            methods.Insert(0, m);
                    }
                }
                return postCache[type] = methods.ToArray();
            }
        }
    }
}
