/*
 * Commands are wired into a fresh Ninject kernel whose type discovery sees only this test
 * assembly, so the handlers, validator, security descriptor and processor declared here are the
 * ones found. A command sent through CommandHandlerManager gets a RecordingContext from
 * RecordingContextFactory. Handlers append events to that context's Raised stream, and Commit
 * hands the stream to the coordinator, which brings them to RoomProcessor. Every component writes
 * to one singleton Log, and the tests check the order of its lines: handler work, then "commit",
 * then processed events, or "rollback" and no commit when a handler throws. The proxy path adds
 * validation and security checks that stop a command before any handler runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using Infrastructure.Framework.Commands;
using Infrastructure.Framework.Events;
using Infrastructure.Framework.Execution;
using Infrastructure.Framework.Sagas;
using Infrastructure.Framework.Security;
using Infrastructure.Framework.Validation;
using Infrastructure.TypeDiscovery;
using Ninject;
using Xunit;

namespace Galtenix.Tests.Infrastructure
{
    // Commands reach their handlers through CommandHandlerManager inside a command context; the events
    // a handler raises reach the processors when the context commits (the program's context is 045's
    // CommandContext; the one here records what the manager does to it).
    public class CommandFrameworkTests
    {
        public class RenameRoom : Command { public string Name { get; set; } }
        /// <summary>
        /// No handler takes Unhandled by its own type, so only the catch-all AuditHandlers receives
        /// it.
        /// </summary>
        public class Unhandled : Command { }
        /// <summary>
        /// The handler raises this event, and RoomProcessor logs its Name once the context commits.
        /// </summary>
        public class RoomRenamed : Event { public RoomRenamed() : base(Guid.Empty) { } public string Name { get; set; } }

        /// <summary>
        /// Log is bound in singleton scope, so handlers, context and processor, each resolved
        /// separately, all append to the same list.
        /// </summary>
        public class Log { public readonly List<string> Lines = new List<string>(); }

        public class RoomHandlers : IHandleCommands
        {
            private readonly Log log;
            private readonly ICommandContextManager contexts;
            public RoomHandlers(Log log, ICommandContextManager contexts) { this.log = log; this.contexts = contexts; }

            /// <summary>
            /// The handler is found by its parameter type. A null name throws before anything is
            /// logged or raised, which is what makes the rollback test fail inside the context.
            /// </summary>
            public void Handle(RenameRoom command)
            {
                if (command.Name == null) throw new ArgumentException("no name");
                log.Lines.Add("rename " + command.Name);
                ((RecordingContext)contexts.GetCurrent()).Raised.Append(new RoomRenamed { Name = command.Name });
            }
        }

        /// <summary>
        /// Taking ICommand makes this handler receive every command, which is why RenameRoom and
        /// Unhandled both produce an "audit" line.
        /// </summary>
        public class AuditHandlers : IHandleCommands
        {
            private readonly Log log;
            public AuditHandlers(Log log) { this.log = log; }
            public void Handle(ICommand command) => log.Lines.Add("audit " + command.GetType().Name);
        }

        public class RoomProcessor : IProcessEvents
        {
            private readonly Log log;
            public RoomProcessor(Log log) { this.log = log; }
            /// <summary>
            /// This runs only after Commit passes the Raised stream to the coordinator, never while
            /// the handler is still running.
            /// </summary>
            public void Process(RoomRenamed renamed) => log.Lines.Add("renamed " + renamed.Name);
        }

        public class RenameRoomValidator : ICommandInputValidator, ICanValidate<RenameRoom>
        {
            /// <summary>
            /// A null or empty name yields the single message "name missing"; any other name yields
            /// no results.
            /// </summary>
            public IEnumerable<ValidationResult> ValidateFor(RenameRoom target) =>
                string.IsNullOrEmpty(target.Name) ? new[] { new ValidationResult("name missing") } : new ValidationResult[0];
            /// <summary>
            /// The non-generic overload casts its argument, so it only works when given a
            /// RenameRoom.
            /// </summary>
            IEnumerable<ValidationResult> ICanValidate.ValidateFor(object target) => ValidateFor((RenameRoom)target);
        }

        public class NotLocked : ISecurityRule
        {
            /// <summary>
            /// This text is what shows up in CheckCanExecute().AllErrors and in the failed result's
            /// SecurityMessages.
            /// </summary>
            public string Description => "room is locked";
            /// <summary>
            /// Only the exact name "locked" is refused.
            /// </summary>
            public bool IsAuthorized(object securable) => ((RenameRoom)securable).Name != "locked";
        }

        public class RoomSecurity : BaseSecurityDescriptor
        {
            public RoomSecurity()
            {
                // The rule is attached to the handling of RenameRoom instances only, so Unhandled
                // is never checked against it.
                When.Handling().Commands().InstanceOf<RenameRoom>(c => c.User().AddRule(new NotLocked()));
            }
        }

        public class RecordingContext : ICommandContext
        {
            private readonly Log log;
            private readonly IUncommittedEventStreamCoordinator coordinator;
            /// <summary>
            /// Handlers reach this stream by casting the current context from the context manager,
            /// so the factory must build a RecordingContext.
            /// </summary>
            public readonly UncommittedEventStream Raised = new UncommittedEventStream(Guid.Empty);
            public RecordingContext(ICommand command, Log log, IUncommittedEventStreamCoordinator coordinator)
            { Command = command; this.log = log; this.coordinator = coordinator; }
            public ICommand Command { get; }
            public IExecutionContext ExecutionContext => null;
            /// <summary>
            /// "commit" is logged before the stream goes to the coordinator, so it always comes
            /// before any processed event line.
            /// </summary>
            public void Commit() { log.Lines.Add("commit"); coordinator.Commit(Raised); }
            /// <summary>
            /// Rollback only logs; events raised before a failure never reach the coordinator, so
            /// no processor runs.
            /// </summary>
            public void Rollback() => log.Lines.Add("rollback");
            public void Dispose() { }
        }

        public class RecordingContextFactory : ICommandContextFactory
        {
            private readonly Log log;
            private readonly IUncommittedEventStreamCoordinator coordinator;
            public RecordingContextFactory(Log log, IUncommittedEventStreamCoordinator coordinator) { this.log = log; this.coordinator = coordinator; }
            public ICommandContext Build(ICommand command) => new RecordingContext(command, log, coordinator);
            public ICommandContext Build(ISaga saga, ICommand command) => throw new NotSupportedException();
        }

        /// <summary>
        /// Each test gets its own kernel and log. The context manager is a singleton so that the
        /// handler's GetCurrent and the test's later HasCurrent see the same manager; the other
        /// services are transient.
        /// </summary>
        private static (IKernel, Log) Kernel()
        {
            var kernel = new StandardKernel();
            kernel.Bind<ITypeDiscoverer>().ToConstant(OneAssemblyTypeDiscovery.Over(typeof(CommandFrameworkTests).Assembly));
            kernel.Bind<Log>().ToSelf().InSingletonScope();
            kernel.Bind<ICommandContextFactory>().To<RecordingContextFactory>();
            kernel.Bind<ICommandContextManager>().To<CommandContextManager>().InSingletonScope();
            kernel.Bind<IUncommittedEventStreamCoordinator>().To<UncommittedEventStreamCoordinator>();
            kernel.Bind<ICommandHandlerManager>().To<CommandHandlerManager>();
            kernel.Bind<ICommandValidators>().To<CommandValidators>();
            kernel.Bind<ICommandForProxies>().To<CommandForProxies>();
            kernel.Bind<ICommandSecurityManager>().To<CommandSecurityManager>();
            return (kernel, kernel.Get<Log>());
        }

        [Fact]
        public void A_command_reaches_every_handler_that_takes_it_and_its_events_are_processed_on_commit()
        {
            var (kernel, log) = Kernel();

            kernel.Get<ICommandHandlerManager>().Handle(new RenameRoom { Name = "A1" });

            // Handler lines are filtered out because only the audit line, the commit and the
            // processed event have a fixed order here.
            Assert.Equal(new[] { "audit RenameRoom", "commit", "renamed A1" }, log.Lines.Where(l => !l.StartsWith("rename ")).ToArray());
            Assert.Contains("rename A1", log.Lines);
            // The rename happens inside the context, before it commits.
            Assert.True(log.Lines.IndexOf("rename A1") < log.Lines.IndexOf("commit"));
        }

        [Fact]
        public void A_failing_handler_rolls_the_context_back_and_nothing_is_processed()
        {
            var (kernel, log) = Kernel();
            var manager = kernel.Get<ICommandHandlerManager>();

            // Sending straight through the manager skips validation, so the null name reaches the
            // handler and throws.
            Assert.Throws<ArgumentException>(() => manager.Handle(new RenameRoom()));
            Assert.Contains("rollback", log.Lines);
            Assert.DoesNotContain("commit", log.Lines);
            // The current context is cleared even when the handler fails.
            Assert.False(kernel.Get<ICommandContextManager>().HasCurrent);
        }

        [Fact]
        public void A_command_only_a_catch_all_handler_takes_is_handled_by_it()
        {
            var (kernel, log) = Kernel();

            kernel.Get<ICommandHandlerManager>().Handle(new Unhandled());

            // Nothing is raised, so the commit is followed by no processed event.
            Assert.Equal(new[] { "audit Unhandled", "commit" }, log.Lines);
        }

        [Fact]
        public void An_invalid_command_is_not_handled_and_fails_with_the_validation_messages()
        {
            var (kernel, log) = Kernel();
            var proxies = kernel.Get<ICommandForProxies>();
            CommandResult failed = null, succeeded = null;

            // GetFor wraps the command in a proxy whose CheckCanExecute runs validators and
            // security rules without handling the command.
            var command = proxies.GetFor(new RenameRoom());
            command.Failed((c, r) => failed = r);
            Assert.False(command.CheckCanExecute().CanExecute);
            // Execute on an invalid command reports through the Failed callback, and no handler
            // runs, so the log stays empty.
            command.Execute(null);

            Assert.Equal(new[] { "name missing" }, failed.AllValidationMessages);
            Assert.Empty(log.Lines);

            // A new Instance is checked again at Execute; this one passes, so it is handled,
            // committed and its event processed.
            command.Instance = new RenameRoom { Name = "B2" };
            command.Succeeded((c, r) => succeeded = r);
            command.Execute(null);
            Assert.True(succeeded.Success);
            Assert.Contains("renamed B2", log.Lines);
        }

        [Fact]
        public void A_command_a_security_rule_refuses_is_not_handled_and_fails_with_the_rule()
        {
            var (kernel, log) = Kernel();
            CommandResult failed = null;

            var command = kernel.Get<ICommandForProxies>().GetFor(new RenameRoom { Name = "locked" });
            command.Failed((c, r) => failed = r);
            // The security rule's description is the only error, since the name is not empty and
            // passes validation.
            Assert.Equal(new[] { "room is locked" }, command.CheckCanExecute().AllErrors);
            command.Execute(null);

            Assert.Equal(new[] { "room is locked" }, failed.SecurityMessages);
            Assert.False(failed.Success);
            Assert.Empty(log.Lines);
        }
    }
}
