using System.Collections.Generic;
using Integration.Components.Concepts;
using System;

namespace Infrastructure.Integration.Commands
{
    /// <summary>
    /// Lets command handlers query state during execution, both in the running chain of commands
    /// and in the database.
    /// </summary>
    public interface ICommandExecutionContext
    {
        // resolution of those currently registered (which will be created later in the command execution process)
        IEnumerable<TEvent> Find<TRequest, TEvent>(Func<TRequest, TEvent, bool> condition);

        // resolution of those not in scope of the current chain of commands
        bool SystemHasBeenCreatedInDb(string systemIdInModel);
        /// <summary>
        /// Use this only after SystemHasBeenCreatedInDb has returned true for the same model id.
        /// </summary>
        PlannedSystemId GetCreatedSystemIdInDb(string systemIdInModel);
        /// <summary>
        /// The instances are identified by the whole set of model ids given, not by a single id.
        /// </summary>
        PlannedOccurrenceId GetCreatedOccurrenceIdInDb(IEnumerable<string> instanceIdsInModel);
        /// <summary>
        /// Call this before GetCreatedOccurrenceIdInDb for the same set of instance ids.
        /// </summary>
        bool OccurrenceHasBeenCreatedInDb(IEnumerable<string> instanceIdsInModel);
    }
}
