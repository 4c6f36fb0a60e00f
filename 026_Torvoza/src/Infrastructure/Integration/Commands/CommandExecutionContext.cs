/*
 * Records the results of the commands run so far. From their events it answers whether a system or
 * occurrence has already been created in the database, and under which id. Find keeps results of
 * one request type, takes their events of the wanted type and filters the pairs by a condition;
 * the four query methods build on it. Clone copies the list so work can go on in a copy and be
 * committed later through the provider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Integration.Components.Concepts;
using Integration.Import;

namespace Infrastructure.Integration.Commands
{
    public class CommandExecutionContext : ICommandExecutionContext {
        public void ReportResult(ICommandResult res)
        {
            previousResults.Add(res);
        }

        /// <summary>
        /// This is a lazy query: results reported after the call but before enumeration are
        /// included. A result whose Events is null counts as having none.
        /// </summary>
        public IEnumerable<TEvent> Find < TRequest, TEvent >(Func < TRequest, TEvent, Boolean > condition) {
            return previousResults
                .Where(res => res.Request is TRequest)
                .SelectMany(res => (res.ExecutionResult.Events ?? Enumerable.Empty<ICommandEvent>()).OfType < TEvent >()
                    .Select(e => new {
                        Request = (TRequest) res.Request,
                        Event = e
                    })
                )
                .Where(response => condition(response.Request, response.Event))
                .Select(response => response.Event);
        }

        public bool SystemHasBeenCreatedInDb(string systemIdInModel)
        {
            return this.Find<CreateSystemForModelledSystem, SystemCreated>(
                    (req, e) => EqualityComparer<string>.Default.Equals(req.ModelledSystemId, systemIdInModel))
                .Any();
        }

        public PlannedSystemId GetCreatedSystemIdInDb(string systemIdInModel)
        {
            return this.Find<CreateSystemForModelledSystem, SystemCreated>(
                    (req, e) => EqualityComparer<string>.Default.Equals(req.ModelledSystemId, systemIdInModel))
                .Select(e => e.SystemId)
                .Single();
        }

        /// <summary>
        /// The id lists must match in order and count, so [a, b] does not match [b, a]. Only events
        /// with a non-empty occurrence id count.
        /// </summary>
        public bool OccurrenceHasBeenCreatedInDb(IEnumerable<string> instanceIdsInModel)
        {
            return this.Find<CreateOccurrenceForComponent, OccurrenceCreated>(
                    (req, e) => req.ComponentIds.SequenceEqual(instanceIdsInModel))
                .Any(e => !e.OccurrenceId.IsEmpty());
        }

        /// <summary>
        /// Single throws unless exactly one matching event exists. Unlike the check above, events
        /// with an empty id are not filtered out here.
        /// </summary>
        public PlannedOccurrenceId GetCreatedOccurrenceIdInDb(IEnumerable<string> instanceIdsInModel)
        {
            return this.Find<CreateOccurrenceForComponent, OccurrenceCreated>(
                    (req, e) => req.ComponentIds.SequenceEqual(instanceIdsInModel))
                .Select(e => e.OccurrenceId)
                .Single();
        }

        /// <summary>
        /// A context holding the same results so far; results reported to the copy stay out of this
        /// one (CommandExecutionContextProvider commits the copy once its work is done).
        /// </summary>
        public CommandExecutionContext Clone()
        {
            // Only the list is duplicated; the result objects themselves are shared between both
            // contexts.
            var copy = new CommandExecutionContext();
            foreach (var result in previousResults)
            {
                copy.previousResults.Add(result);
            }
            return copy;
        }

        readonly IList<ICommandResult> previousResults = new List<ICommandResult>();
    }
}
