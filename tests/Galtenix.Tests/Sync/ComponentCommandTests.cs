/*
 * Runs the occurrence commands through the real command pipeline, built in a fresh Ninject kernel
 * per command, in which the proxy validates, checks security and then calls the handlers. A single
 * Calls fake stands in for both the plan and the model-link services and records each call as a
 * line. Committed collects the events the commands raise instead of storing them. The tests then
 * compare the recorded lines and events with what each command should do, or check that a rejected
 * command left both empty.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Framework.Commands;
using Infrastructure.Framework.Events;
using Infrastructure.Framework.Execution;
using Infrastructure.Framework.Security;
using Infrastructure.TypeDiscovery;
using Integration.Components;
using Integration.Components.Events.Occurrences;
using Integration.Components.Security;
using Integration.Components.Updating.Occurrences;
using Ninject;
using Services.Domain;
using Xunit;

namespace Galtenix.Tests.Sync
{
    // The step after grouping: a plan command runs through the command framework with
    // 045's validators (FluentValidation), its security descriptor, its handlers and its command
    // context; the plan and model-link services it calls stand for the database side.
    public class ComponentCommandTests
    {
        /// <summary>
        /// One object serves both interfaces, so all calls land in one list in the order they were
        /// made.
        /// </summary>
        private sealed class Calls : IOccurrenceService, IModelLinkService
        {
            public readonly List<string> Lines = new List<string>();

            public int AddOccurrence(int roomId, int articleId, int systemId, int quantity)
            {
                Lines.Add($"plan add room {roomId} item {articleId} system {systemId} x{quantity}");
                // 42 is the id handed back for the new occurrence; it reappears in the link line
                // and in the OccurrenceAdded event.
                return 42;
            }

            public void UpdateOccurrenceQuantity(int occurrenceId, int quantity) => Lines.Add($"plan quantity {occurrenceId} x{quantity}");
            public void DeleteOccurrence(int occurrenceId) => Lines.Add($"plan delete {occurrenceId}");
            public void AddOccurrence(int occurrenceId, IEnumerable<string> instanceIds) => Lines.Add($"link new {occurrenceId} {string.Join(",", instanceIds)}");
            public void LinkAndSync(int occurrenceId, IEnumerable<string> instanceIds) => Lines.Add($"link {occurrenceId} {string.Join(",", instanceIds)}");
            public void Sync(int occurrenceId, IEnumerable<string> instanceIds) => Lines.Add($"sync {occurrenceId} {string.Join(",", instanceIds)}");
        }

        private sealed class Committed : IUncommittedEventStreamCoordinator
        {
            public readonly List<IEvent> Events = new List<IEvent>();
            /// <summary>
            /// Appends the committed stream's events, so the test sees them in the order they were
            /// raised.
            /// </summary>
            public void Commit(UncommittedEventStream eventStream) => Events.AddRange(eventStream);
        }

        private readonly Calls calls = new Calls();
        private readonly Committed committed = new Committed();

        private ICommandFor<T> For<T>(T command, bool articleEditable = true) where T : ICommand
        {
            var kernel = new StandardKernel();
            // Type discovery covers only the assembly that declares AddOccurrence.
            kernel.Bind<ITypeDiscoverer>().ToConstant(Infrastructure.OneAssemblyTypeDiscovery.Over(typeof(AddOccurrence).Assembly));
            kernel.Bind<IExecutionContextManager>().To<ExecutionContextManager>();
            kernel.Bind<ICommandContextFactory>().To<CommandContextFactory>();
            // Singleton within this kernel, so all parts of one command run share a single context
            // manager.
            kernel.Bind<ICommandContextManager>().To<CommandContextManager>().InSingletonScope();
            kernel.Bind<IUncommittedEventStreamCoordinator>().ToConstant(committed);
            kernel.Bind<ICommandHandlerManager>().To<CommandHandlerManager>();
            kernel.Bind<ICommandValidators>().To<CommandValidators>();
            kernel.Bind<ICommandForProxies>().To<CommandForProxies>();
            kernel.Bind<ICommandSecurityManager>().To<CommandSecurityManager>();
            // The predicate ignores its input and returns the flag, so either every article is
            // editable or none is.
            kernel.Bind<ArticleIsEditable>().ToConstant(new ArticleIsEditable(c => articleEditable));
            kernel.Bind<IOccurrenceService>().ToConstant(calls);
            kernel.Bind<IModelLinkService>().ToConstant(calls);
            return kernel.Get<ICommandForProxies>().GetFor(command);
        }

        private static CommandResult Run<T>(ICommandFor<T> command) where T : ICommand
        {
            CommandResult result = null;
            // The callback must be registered before Execute; if it never fires, the method
            // returns null.
            command.Handled((c, r) => result = r);
            command.Execute(null);
            return result;
        }

        [Fact]
        public void Modelled_only_instances_become_a_planned_occurrence_linked_to_them()
        {
            var result = Run(For(new AddOccurrence { ArticleId = 100, RoomId = 5, SystemId = 0, Instances = new[] { "i3", "i4" } }));

            Assert.True(result.Success, result.ExceptionMessage);
            // Two instances give quantity x2; the plan row is added first, and its id 42 is then
            // linked to i3 and i4.
            Assert.Equal(new[] { "plan add room 5 item 100 system 0 x2", "link new 42 i3,i4" }, calls.Lines);
            var added = Assert.IsType<OccurrenceAdded>(Assert.Single(committed.Events));
            Assert.Equal((42, 100, 2), (added.OccurrenceId, added.ArticleId, added.Quantity));
            Assert.Equal(new[] { "i3", "i4" }, added.Instances);
        }

        [Fact]
        public void A_command_without_item_or_instances_or_on_a_locked_item_never_reaches_the_plan()
        {
            var invalid = Run(For(new AddOccurrence { ArticleId = 0, RoomId = 5, Instances = new string[0] }));
            Assert.False(invalid.Success);
            // Exactly two messages, one for the zero article id and one for the empty instance
            // list; room id 5 raises none.
            Assert.Equal(2, invalid.ValidationMessages.Count);
            Assert.Contains(invalid.ValidationMessages, m => m.Contains("Article Id"));
            Assert.Contains(invalid.ValidationMessages, m => m.Contains("Instances"));

            var locked = Run(For(new AddOccurrence { ArticleId = 100, Instances = new[] { "i1" } }, articleEditable: false));
            // The input is valid, but the article is not editable, so the command is refused as
            // unauthorized.
            Assert.True(locked.Unauthorized);

            Assert.False(Run(For(new SyncOccurrence { OccurrenceId = 7, Instances = new string[0] })).Success);
            // None of the three rejected commands reached the services or committed an event.
            Assert.Empty(calls.Lines);
            Assert.Empty(committed.Events);
        }

        [Fact]
        public void Quantity_removal_and_sync_commands_update_plan_and_links_and_raise_their_events()
        {
            Assert.True(Run(For(new UpdateOccurenceQuantityToMatchModel { OccurrenceId = 7, Instances = new[] { "i1", "i2" } })).Success);
            Assert.True(Run(For(new SyncOccurrence { OccurrenceId = 7, Instances = new[] { "i1", "i2" } })).Success);
            Assert.True(Run(For(new RemovePlannedOnlyOccurrence { OccurrenceId = 9 })).Success);

            // The quantity update sets the quantity from the two instances and also links them,
            // before the sync command makes its own call.
            Assert.Equal(new[] { "plan quantity 7 x2", "link 7 i1,i2", "sync 7 i1,i2", "plan delete 9" }, calls.Lines);
            Assert.Equal(new[] { typeof(OccurrenceQuantityUpdatedToMatchModel), typeof(OccurrenceSynced), typeof(OccurrenceRemoved) }, committed.Events.Select(e => e.GetType()));
            // The new quantity equals the two instances sent.
            Assert.Equal(2, ((OccurrenceQuantityUpdatedToMatchModel)committed.Events[0]).NewQuantity);
        }
    }
}
