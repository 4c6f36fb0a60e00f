/*
 * Collects the command requests planned during generation, plus any failures met while planning.
 * It answers whether a planned request will create a system or occurrence, or swap an article.
 * Contains searches the registered requests, looking one level into composites, using the typed
 * predicates built by the query methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Integration.Components.Concepts;
using Integration.Import;

namespace Infrastructure.Integration.Commands {
    public class CommandGenerationContext : ICommandGenerationContext, ICommandExecutionPreview {
        readonly IList<ICommandRequest> commands = new List<ICommandRequest>();
        private readonly IList<ICommandRequestFailure> failures = new List<ICommandRequestFailure>();
        
        public IEnumerable<ICommandRequest> Commands {
            get { return commands; }
        }

        public IEnumerable<ICommandRequestFailure> CommandRequestFailures {
            get { return failures; }
        }

        public virtual void Register(ICommandRequest cmd) {
            // Duplicates by GlobalId are dropped, so the first request registered with an id stays
            // and later ones are ignored.
            var alreadyRegistered = commands.Any(registeredCmd => registeredCmd.GlobalId.Equals(cmd.GlobalId));
            if (!alreadyRegistered) {
                commands.Add(cmd);
            }
        }

        /// <summary>
        /// Checks whether any previous command containing this condition was registered with this context
        /// (back-to-front order assumed). Composite commands will be searched as well.
        /// </summary>
        public bool Contains < TCommand >(Func < TCommand, bool > condition) where TCommand : ICommandRequest {
            // Enumerable.Reverse yields a reversed sequence without changing the list. Because Any
            // only looks for a match, the order decides where the search stops, not the result.
            return commands.Reverse().Any(command => MatchesCondition(condition, command));
        }

        public void RegisterFailure(ICommandRequestFailure error) {
            failures.Add(error);
        }

        public bool SystemWillBeCreatedInDb(string systemIdInModel)
        {
            return
                Contains < CreateSystemForModelledSystem >(
                    createSystem => EqualityComparer<string>.Default.Equals(systemIdInModel, createSystem.ModelledSystemId)
                );
        }

        public bool OccurrenceWillBeCreatedInDb(IEnumerable<string> instanceIdsInModel)
        {
            // The model ids must match in the same order and count.
            return Contains < CreateOccurrenceForComponent >(createOccurrence =>
                instanceIdsInModel.SequenceEqual(createOccurrence.ComponentIds));
        }

        public bool OccurrenceWillSwapArticle(PlannedOccurrenceId plannedOccurrenceId)
        {
            return Contains<SwapArticleFromThisOccurrenceRequest>(x => x.OccurrenceId == plannedOccurrenceId)
                   || Contains<SwapArticleToThisOccurrenceRequest>(x => x.OccurrenceId == plannedOccurrenceId);
        }

        private static bool MatchesCondition<TCommand>(Func<TCommand, bool> condition, ICommandRequest command)
            where TCommand : ICommandRequest {
            // A composite matches if it meets the condition itself, or if any of its BasicRequests
            // of the wanted type does. Those inner requests are not searched any deeper.
            if (command is CommandRequestComposite) {
                if ((command is TCommand) && condition((TCommand) command)) {
                    return true;
                }
                return command.BasicRequests.OfType<TCommand>().Any(condition);
            }
            // A plain request is tested only by itself.
            return (command is TCommand) && condition((TCommand)command);
        }
    }
}
