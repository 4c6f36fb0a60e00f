/*
 * Runs command input through authorization, validation and handling, for commands bound to WPF
 * controls. CommandValidators finds validator types once and resolves each one from the Ninject
 * kernel whenever a command is checked. CommandForProxies hands the handler manager, validators
 * and security manager to every CommandFor it builds. A CommandFor checks its Instance with the
 * security manager and then the validators, passes it to the handler manager only when the result
 * succeeds, and reports the outcome to callbacks registered beforehand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Framework.Security;
using Infrastructure.Framework.Validation;
using Infrastructure.TypeDiscovery;
using Ninject;

namespace Infrastructure.Framework.Commands
{
    /// <summary>
    /// Marks a validator of command input; the validators of a command are the ones whose
    /// ICanValidate&lt;T&gt; takes it.
    /// </summary>
    public interface ICommandInputValidator
    {
    }

    /// <summary>
    /// Validates a command with every discovered <see cref="ICommandInputValidator"/> that takes its type.
    /// </summary>
    public class CommandValidators : ICommandValidators
    {
        private readonly IKernel _kernel;
        private readonly List<Type> _validators;

        public CommandValidators(ITypeDiscoverer typeDiscoverer, IKernel kernel)
        {
            _kernel = kernel;
            // Discovery runs once here, so validator types that appear later are not used. Only
            // concrete classes that also implement ICanValidate are kept, since Validate casts to
            // it.
            _validators = typeDiscoverer.FindMultiple<ICommandInputValidator>()
                .Where(t => t.IsClass && !t.IsAbstract && typeof(ICanValidate).IsAssignableFrom(t)).ToList();
        }

        public CommandValidationResult Validate(ICommand command)
        {
            // The query is deferred: validators are resolved from the kernel and run only when the
            // message sequence is enumerated, and again on each enumeration.
            var messages = _validators
                .Where(t => Validates(t, command.GetType()))
                .SelectMany(t => ((ICanValidate)_kernel.Get(t)).ValidateFor(command))
                .Select(r => r.ErrorMessage);
            return new CommandValidationResult(messages);
        }

        /// <summary>
        /// A validator applies when its ICanValidate&lt;X&gt; has X assignable from the command
        /// type. So a validator written for a base command type or interface also runs for derived
        /// commands, and one for ICanValidate&lt;ICommand&gt; runs for every command.
        /// </summary>
        private static bool Validates(Type validator, Type commandType) =>
            validator.GetInterfaces().Any(i => i.IsGenericType
                && i.GetGenericTypeDefinition() == typeof(ICanValidate<>)
                && i.GetGenericArguments()[0].IsAssignableFrom(commandType));
    }

    /// <summary>
    /// Wraps commands so they can be bound where WPF takes a command.
    /// </summary>
    public class CommandForProxies : ICommandForProxies
    {
        private readonly ICommandHandlerManager _manager;
        private readonly ICommandValidators _validators;
        private readonly ICommandSecurityManager _security;

        public CommandForProxies(ICommandHandlerManager manager, ICommandValidators validators, ICommandSecurityManager security)
        {
            _manager = manager;
            _validators = validators;
            _security = security;
        }

        /// <summary>
        /// Builds a fresh command with its parameterless constructor.
        /// </summary>
        public ICommandFor<T> GetFor<T>() where T : ICommand, new() => GetFor(new T());

        public ICommandFor<T> GetFor<T>(T instance) where T : ICommand =>
            new CommandFor<T>(_manager, _validators, _security) { Instance = instance };
    }

    /// <summary>
    /// Executing authorizes and validates the instance and, when it passes both, hands it to the command
    /// handler manager; the
    /// outcome goes to the Handled callbacks, then to the Succeeded or Failed ones.
    /// </summary>
    public class CommandFor<T> : ICommandFor<T> where T : ICommand
    {
        private readonly ICommandHandlerManager _manager;
        private readonly ICommandValidators _validators;
        private readonly ICommandSecurityManager _security;
        private readonly List<Action<ICommand, CommandResult>> _handled = new List<Action<ICommand, CommandResult>>();
        private readonly List<Action<ICommand, CommandResult>> _succeeded = new List<Action<ICommand, CommandResult>>();
        private readonly List<Action<ICommand, CommandResult>> _failed = new List<Action<ICommand, CommandResult>>();
        private T _instance;

        public CommandFor(ICommandHandlerManager manager, ICommandValidators validators, ICommandSecurityManager security)
        {
            _manager = manager;
            _validators = validators;
            _security = security;
        }

        public T Instance
        {
            get => _instance;
            // Raising CanExecuteChanged on every assignment makes bound controls ask CanExecute
            // again for the new instance.
            set
            {
                _instance = value;
                CanExecuteChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// The WPF parameter is ignored; only Instance is checked.
        /// </summary>
        public bool CanExecute(object parameter) => CheckCanExecute().CanExecute;

        /// <summary>
        /// Unlike Execute, this always runs the validators, even when authorization already
        /// returned messages.
        /// </summary>
        public CanExecuteStatus CheckCanExecute() =>
            new CanExecuteStatus(_security.Authorize(Instance).Concat(_validators.Validate(Instance).ValidationMessages));

        public void Execute(object parameter)
        {
            var result = new CommandResult { Command = Instance };
            result.SecurityMessages.AddRange(_security.Authorize(Instance));
            // Validation is skipped once authorization fails, so an unauthorized command reports
            // only security messages.
            if (!result.Unauthorized)
            {
                result.ValidationMessages.AddRange(_validators.Validate(Instance).ValidationMessages);
            }
            if (result.Success)
            {
                // A handler exception is recorded on the result instead of propagating, so the
                // callbacks below still run.
                try
                {
                    _manager.Handle(Instance);
                }
                catch (Exception e)
                {
                    result.Exception = e;
                    result.ExceptionMessage = e.Message;
                }
            }

            // Handled callbacks run first, in registration order, then the succeeded or failed
            // ones; Success is read again after handling. An exception thrown by a callback stops
            // the callbacks after it and leaves Execute.
            _handled.ForEach(c => c(Instance, result));
            (result.Success ? _succeeded : _failed).ForEach(c => c(Instance, result));
        }

        /// <summary>
        /// Callbacks are only appended, never removed, and one added twice runs twice.
        /// </summary>
        public void Handled(Action<ICommand, CommandResult> callback) => _handled.Add(callback);
        public void Succeeded(Action<ICommand, CommandResult> callback) => _succeeded.Add(callback);
        public void Failed(Action<ICommand, CommandResult> callback) => _failed.Add(callback);
    }
}
