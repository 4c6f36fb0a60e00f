/*
 * Answers queries from command handlers about the current execution. It finds events that match a
 * request and event condition, and reports which model systems and occurrences already have
 * database ids.
 */
using Integration.Components.Concepts;
using System;
using System.Collections.Generic;

namespace Infrastructure.Integration.Commands
{
    public interface ICommandExecutionContext
    {
        IEnumerable<TEvent> Find<TRequest, TEvent>(Func<TRequest, TEvent, bool> condition);
        bool SystemHasBeenCreatedInDb(string systemIdInModel);
        PlannedSystemId GetCreatedSystemIdInDb(string systemIdInModel);
        /// <summary>
        /// Takes every model instance id of the occurrence, not just one.
        /// </summary>
        PlannedOccurrenceId GetCreatedOccurrenceIdInDb(IEnumerable<string> instanceIdsInModel);
        bool OccurrenceHasBeenCreatedInDb(IEnumerable<string> instanceIdsInModel);
    }
}
