// Stand-in for StrangeIoC's signal commands (strange.extensions.command.*): a signal bound in the commandBinder makes,
// injects (with the dispatched values by their types) and executes its commands, together or in sequence.
using System;
using System.Collections.Generic;
using strange.extensions.command.api;
using strange.extensions.injector.api;
using strange.extensions.injector.impl;
using strange.extensions.signal;

namespace strange.extensions.command.api
{
    public interface ICommand
    {
        void Execute();
        void Retain();
        void Release();
        void Fail();
        void Cancel();
        bool retain { get; }
    }
}

namespace strange.extensions.command.impl
{
    public class Command : ICommand
    {
        internal CommandBinder binder;
        internal CommandBinder.Run run;
        internal bool executing;

        public IInjectionBinder injectionBinder { get; set; }
        public bool retain { get; private set; }
        public bool failed { get; private set; }
        public bool cancelled { get; private set; }

        /// <summary>
        /// A command that does not override Execute does nothing in this stub. StrangeIoC's
        /// Command.Execute throws a CommandException when it is not overridden.
        /// </summary>
        public virtual void Execute()
        {
        }

        // Keeps the command (and the sequence after it) waiting until Release.
        public void Retain() => retain = true;

        public void Release()
        {
            if (!retain)
                return;
            retain = false;
            if (!executing)
                binder?.Finished(this);
        }

        // Stops the sequence this command is part of.
        public void Fail()
        {
            failed = true;
            Release();
        }

        public void Cancel()
        {
            cancelled = true;
            Release();
        }
    }

    public class CommandBinding
    {
        internal readonly List<Type> commands = new List<Type>();
        internal Action<object[]> handler;

        internal CommandBinding(Type signalType, BaseSignal signal)
        {
            key = signalType;
            this.signal = signal;
        }

        public Type key { get; }
        public BaseSignal signal { get; }
        public bool isSequence { get; private set; }
        public bool isOneOff { get; private set; }

        public CommandBinding To<T>() where T : Command => To(typeof(T));

        public CommandBinding To(Type commandType)
        {
            commands.Add(commandType);
            return this;
        }

        public CommandBinding InSequence()
        {
            isSequence = true;
            return this;
        }

        public CommandBinding Once()
        {
            isOneOff = true;
            return this;
        }
    }

    public class CommandBinder
    {
        internal sealed class Run
        {
            public List<Type> commands;
            public Dictionary<Type, object> values;
            public bool inSequence;
            public int next;
        }

        readonly InjectionBinder injectionBinder;
        readonly Dictionary<Type, CommandBinding> bindings = new Dictionary<Type, CommandBinding>();
        // Retained commands are held here until they are released.
        readonly HashSet<Command> retained = new HashSet<Command>();

        public CommandBinder(InjectionBinder injectionBinder)
        {
            this.injectionBinder = injectionBinder;
        }

        public CommandBinding Bind<T>() => Bind(typeof(T));

        // The signal is the injectionBinder's instance (bound ToSingleton here if it is not bound yet).
        public CommandBinding Bind(Type signalType)
        {
            if (bindings.TryGetValue(signalType, out CommandBinding existing))
                return existing;
            if (injectionBinder.GetBinding(signalType) == null)
                injectionBinder.Bind(signalType).ToSingleton();
            var signal = (BaseSignal)injectionBinder.GetInstance(signalType);
            var binding = new CommandBinding(signalType, signal);
            binding.handler = values => Dispatched(binding, values);
            signal.commandListener += binding.handler;
            bindings[signalType] = binding;
            return binding;
        }

        public void Unbind<T>() => Unbind(typeof(T));

        public void Unbind(Type signalType)
        {
            if (!bindings.TryGetValue(signalType, out CommandBinding binding))
                return;
            binding.signal.commandListener -= binding.handler;
            bindings.Remove(signalType);
        }

        void Dispatched(CommandBinding binding, object[] values)
        {
            var run = new Run
            {
                commands = new List<Type>(binding.commands),
                values = new Dictionary<Type, object>(),
                inSequence = binding.isSequence,
            };
            List<Type> types = binding.signal.GetTypes();
            for (int i = 0; i < types.Count; i++)
                run.values.TryAdd(types[i], values[i]);
            if (binding.isOneOff)
                Unbind(binding.key);
            Next(run);
        }

        void Next(Run run)
        {
            while (run.next < run.commands.Count)
            {
                var command = (Command)Activator.CreateInstance(run.commands[run.next++], true);
                command.binder = this;
                command.run = run;
                command.injectionBinder = injectionBinder;
                injectionBinder.injector.Inject(command, run.values);
                command.executing = true;
                try
                {
                    command.Execute();
                }
                finally
                {
                    command.executing = false;
                }
                if (command.retain)
                {
                    retained.Add(command);
                    if (run.inSequence)
                        return;
                }
                else if (run.inSequence && (command.failed || command.cancelled))
                    return;
            }
        }

        internal void Finished(Command command)
        {
            if (retained.Remove(command) && command.run.inSequence && !command.failed && !command.cancelled)
                Next(command.run);
        }
    }
}
